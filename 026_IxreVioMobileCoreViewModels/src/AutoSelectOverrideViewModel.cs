/*
 * Wraps one selection override for display, exposing its trimmed code and description and its
 * selected flag to the list page.
 */
using IxreVio.MobileCore.ViewModels.Contracts;
using System;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;

namespace IxreVio.MobileCore.ViewModels
{
    public class AutoSelectOverrideViewModel : BaseViewModel
    {
        public AutoSelectOverrideViewModel(AutoSelectOverride autoSelectOverride)
        {
            AutoSelectOverride = autoSelectOverride;
        }

        public AutoSelectOverride AutoSelectOverride { get; set; }
        public string Code => AutoSelectOverride.Code.NullTrim();
        /// <summary>
        /// With code "A1" and description "Alpha" this gives "A1 - Alpha"; a blank code gives just
        /// the description, or an empty string if the description is null.
        /// </summary>
        public string CodeDescription => !string.IsNullOrWhiteSpace(Code) ? $"{Code} - {Description}" : Description ?? "";
        public string Description => AutoSelectOverride.Description.NullTrim();
        public bool Selected => AutoSelectOverride.IsSelected;

        public override int CompareTo(object obj)
        {
            var result = base.CompareTo(obj);
            // Ties from the base ordering fall back to comparing codes under the current culture.
            if (result == 0)
            {
                var vm = (AutoSelectOverrideViewModel)obj;
                result = string.Compare(Code, vm.Code, StringComparison.CurrentCulture);
            }
            return result;
        }
    }
}
