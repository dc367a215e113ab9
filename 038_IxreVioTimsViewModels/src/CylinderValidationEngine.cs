/*
 * Static checks that turn inventory lookups, cylinder ownership, workflow states and cylinder
 * statuses into a pass flag plus a message, with an empty message on success. The list check looks
 * across every result that has locations, while the single-item check looks only at the first
 * result and its first location. The methods share no state, so callers read Item1 for the verdict
 * and Item2 for the text to show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public static class CylinderValidationEngine
    {
        public static Tuple<bool, string> ValidateInventorySearchListResults(List<Inventory> inventoryResults,
            bool requireTagIdItem, bool requireQtyControlledItem)
        {
            var validationResult = true;
            var validationMessage = string.Empty;
            // Results with no locations are dropped before any check, so an item that exists but
            // has no locations counts as "No inventory found".
            var locationInventory = inventoryResults.Where(singleResult => singleResult.Locations.HasData()).ToList();

            if (locationInventory.HasData())
            {
                // This fails only when no kept result is a gas item, so one gas item among others
                // passes. The tag and quantity checks below scan the locations of every kept
                // result, not only the gas ones.
                if (locationInventory.All(item => item.ItemType != ItemType.Gas))
                {
                    validationResult = false;
                    validationMessage = requireTagIdItem ? "No tag ID required gas items found" : "No gas items found";
                }
                else
                {
                    if (requireTagIdItem)
                    {
                        if (locationInventory.SelectMany(location => location.Locations).All(item => !item.IsTagIdRequired))
                        {
                            validationResult = false;
                            validationMessage = "No tag ID required gas items found";
                        }
                    }

                    // This runs only if the tag check passed, so the message names the first rule
                    // that failed.
                    if (validationResult && requireQtyControlledItem)
                    {
                        if (locationInventory.SelectMany(location => location.Locations).All(item => !item.IsQuantityControlled))
                        {
                            validationResult = false;
                            validationMessage = "No quantity controlled items found";
                        }
                    }
                }
            }
            else
            {
                validationResult = false;
                validationMessage = "No inventory found";
            }

            return new Tuple<bool, string>(validationResult, validationMessage);
        }

        public static Tuple<bool, string> ValidateInventorySearchResults(List<Inventory> inventoryResults,
            bool requireTagIdItem, bool requireQtyControlledItem)
        {
            var validationResult = true;
            var validationMessage = string.Empty;

            // Only the first result and its first location are inspected, so a list whose first
            // entry has no locations fails with "Item not found" even if later entries have
            // locations.
            if (inventoryResults.HasData() && inventoryResults.First().Locations.HasData())
            {
                var item = inventoryResults.First();
                var location = item.Locations.First();

                // The checks run in the order gas, then tag ID, then quantity control, and the
                // first one that fails sets the message.
                if (item.ItemType != ItemType.Gas)
                {
                    validationResult = false;
                    validationMessage = requireTagIdItem ? "Item is not a tag ID required gas item" : "Item is not a gas item";
                }
                else if (!location.IsTagIdRequired && requireTagIdItem)
                {
                    validationResult = false;
                    validationMessage = "Item is not a tag ID required gas item";
                }
                else if (requireQtyControlledItem && !location.IsQuantityControlled)
                {
                    validationResult = false;
                    validationMessage = "Item is not a quantity controlled item";
                }
            }
            else
            {
                validationResult = false;
                validationMessage = "Item not found";
            }

            return new Tuple<bool, string>(validationResult, validationMessage);
        }

        public static Tuple<bool, string> ValidateTagId(ApplicationSubModeType modeType, CylinderOwnershipTypes cylinderOwnershipType)
        {
            var passed = true;

            // Check-in needs vendor- or distributor-owned, check-out needs customer-owned, and
            // change-status needs suspect. Any other sub-mode passes whatever the ownership.
            if (modeType == ApplicationSubModeType.CheckIn &&
                cylinderOwnershipType != CylinderOwnershipTypes.VendorOwned &&
                cylinderOwnershipType != CylinderOwnershipTypes.DistributorOwned)
            {
                passed = false;
            }
            else if (modeType == ApplicationSubModeType.CheckOut && cylinderOwnershipType != CylinderOwnershipTypes.CustomerOwned)
            {
                passed = false;
            }
            else if (modeType == ApplicationSubModeType.ChangeStatus && cylinderOwnershipType != CylinderOwnershipTypes.Suspect)
            {
                passed = false;
            }

            // The message is built from the mode's description in lower case, not from the
            // ownership value.
            return new Tuple<bool, string>(passed, passed ? string.Empty : "Cylinder with ownership other than " + modeType.ToDescription().ToLower() + " not allowed");
        }

        /// <summary>
        /// A workflow state passes only when its state code is one of the configured cylinder
        /// workflow states.
        /// </summary>
        public static Tuple<bool, string> ValidateWorkFlowState(MobileCore.Models.CylinderWorkflowState workflowState)
        {
            // States match on trimmed, case-insensitive text. A null state fails, and the message
            // then shows an empty state.
            if (workflowState == null || !StaticConfiguration.Cylinder.CylinderWorkflowStates.Any(state => state.State.StringsNullTrimMatchIgnoreCase(workflowState.State)))
            {
                return new Tuple<bool, string>(false, $"Work flow state {workflowState?.State.NullTrim()} is not on file");
            }

            return new Tuple<bool, string>(true, string.Empty);
        }

        public static Tuple<bool, string> ValidateWorkFlowStateEnabled(CylinderStatusType cylinderStatusType)
        {
            // Only the customer-site status blocks a workflow change, and every other status
            // passes.
            if (cylinderStatusType == CylinderStatusType.CustomerSite)
            {
                return new Tuple<bool, string>(false, "Work flow state cannot be changed for cylinder with cylinder status customer site");
            }

            return new Tuple<bool, string>(true, string.Empty);
        }
    }
}
