/*
 * Lists an EI screen definition, exposing its title and description through NullTrim. Ordering
 * defers to the base comparison and, only on a tie, compares titles in the current culture.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class EisViewModel : BaseViewModel, IEisViewModel
    {
        public EisViewModel(EiScreenDefinition screenDefinition)
        {
            ScreenDefinition = screenDefinition;
        }

        public string Description
        {
            get
            {
                return ScreenDefinition.ScreenDescription.NullTrim();
            }
        }

        public EiScreenDefinition ScreenDefinition { get; set; }

        public string Title
        {
            get
            {
                return ScreenDefinition.ScreenTitle.NullTrim();
            }
        }

        public override int CompareTo(object obj)
        {
            var results = base.CompareTo(obj);

            if (results == 0)
            {
                // This is reached only when the base comparison ties, and the cast expects obj to
                // be an EisViewModel.
                var otherEis = (EisViewModel)obj;
                results = string.Compare(Title, otherEis.Title, System.StringComparison.CurrentCulture);
            }

            return results;
        }
    }
}
