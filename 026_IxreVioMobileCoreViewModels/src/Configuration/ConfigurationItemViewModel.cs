/*
 * Holds one row of the configuration list: a fixed Title, a Description shown as the value, and an
 * optional Message with the full text. ShowHideDetailsCommand swaps Description and Message and
 * flips ArrowRotation between 90 and 270 to expand or collapse the row. The page sets BackingType,
 * ChangeValueAction and IsEditableValue to steer what selecting the row does.
 */
using IxreVio.MobileCore.Models.Extensions;
using System;
using System.Linq;

namespace IxreVio.MobileCore.ViewModels.Configuration
{
    /// <summary>
    /// Since a design goal is to fit the constraints of the static data models, the interface objects are converted into a generic object structure 
    /// That just attempts to report the name and value of each configuration item.
    /// </summary>
    public class ConfigurationItemViewModel : BaseViewModel
    {
        private int mArrowRotation;
        private string mDescription;
        private string mMessage;
        private TimsRelayCommand mShowHideDetailsCommand;

        private readonly string[] mFilterFields;

        public ConfigurationItemViewModel(string title, string description)
        {
            Title = title;
            Description = description;

            // 90 is the collapsed state, in which Description holds the short text.
            ArrowRotation = 90;

            // Captured once, so Filter keeps matching the original title and description even
            // after a swap or a new Description.
            mFilterFields = new[] { Title, Description };
        }

        public ConfigurationItemViewModel(string title, string description, string message) : this(title, description)
        {
            Message = message;
        }

        public ConfigurationItemViewModel(string title, string description, Action changeValueAction) : this(title, description)
        {
            ChangeValueAction = changeValueAction;
        }

        public int ArrowRotation
        {
            get => mArrowRotation;
            set => Set(() => ArrowRotation, ref mArrowRotation, value);
        }

        public Type BackingType { get; set; }

        public bool CanBeChanged { get; set; }

        public bool CanBeFurtherEvaluated { get; set; }

        public Action ChangeValueAction { get; set; }

        public string Description
        {
            get => mDescription;
            set => Set(() => Description, ref mDescription, value);
        }

        public Guid Id { get; set; }

        public bool IsEditableValue { get; set; }

        /// <summary>
        /// These are typically for any "v" messages stored for emailing out reports
        /// </summary>
        public bool IsExpandable => Title.StartsWith("/v");

        /// <summary>
        /// A row can be tapped if it is editable, is a stored "/v" log, or carries a change action.
        /// </summary>
        public bool IsSelectable => IsEditableValue || Title.StartsWith("/v") || ChangeValueAction != null;

        public string Message
        {
            get => mMessage;
            set => Set(() => Message, ref mMessage, value);
        }

        /// <summary>
        /// Created on first access and reused, and it can always execute.
        /// </summary>
        public TimsRelayCommand ShowHideDetailsCommand => mShowHideDetailsCommand ??  
                (mShowHideDetailsCommand = new TimsRelayCommand(() =>
                {
                    string messageSwap = Description;

                    // 270 goes back to 90 and any other value becomes 270, while the two texts
                    // trade places.
                    ArrowRotation = ArrowRotation == 270 ? 90 : 270;

                    Description = Message;
                    Message = messageSwap;
                }, () =>
                {
                    return true;
                }, "DefaultTimsRelayCommandName"));

        public string Title { get; }

        /// <summary>
        /// Title breaks ties from the base comparison using the current culture. On a tie, obj must
        /// be a ConfigurationItemViewModel or the cast throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            int returnValue = base.CompareTo(obj);

            if (returnValue == 0)
            {
                ConfigurationItemViewModel toTest = (ConfigurationItemViewModel)obj;
                returnValue = string.Compare(Title, toTest.Title, StringComparison.CurrentCulture);
            }

            return returnValue;
        }

        public bool Filter(string filterText)
        {
            return mFilterFields.Any(field => field.Contains(filterText, StringComparison.CurrentCultureIgnoreCase));
        }
    }
}
