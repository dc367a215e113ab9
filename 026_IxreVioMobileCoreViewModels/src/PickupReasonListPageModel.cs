/*
 * Input for PickupReasonListPageViewModel: a list of reasons to show as given or, when that list
 * is null, the current reason to preselect, plus whether choosing a reason is optional.
 */
using System.Collections.Generic;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.ViewModels.Contracts;

namespace IxreVio.MobileCore.ViewModels
{
    public class PickupReasonListPageModel
    {
        public bool IsReasonOptional { get; set; }

        public List<PickupReason> PickupReasons { get; set; }
        public IPickupReasonViewModel PickupReasonViewModel { get; set; }
    }
}
