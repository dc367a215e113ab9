/*
 * Wraps one EIS field definition for data binding, keeping the entered value as a string in
 * FieldData. Typed properties for check boxes, dates and selection lists parse from that string
 * and format back into it. The constructor picks the starting value by field type. Validate runs
 * the field's validator engine over FieldData and publishes the message through ValidationLabel,
 * which also notifies HasValidationMessage. The advice command shows the field's advice in a
 * dialog from a lazily resolved dialog manager.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using IxreVio.MobileCore.Interfaces.Dialog;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;
using IxreVio.Tims.ServiceProxies.Contracts;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;

namespace IxreVio.Tims.ViewModels
{
    public class EisFieldViewModel : ViewModelBase
    {
        private readonly LazyDependency<IDialogManager> mDialogManager = new LazyDependency<IDialogManager>();

        private RelayCommand mAdviceButtonCommand;

        private string mValidationLabel;

        public EisFieldViewModel(EisFieldDefinition eisField, IEisFieldValidatorEngine validatorEngine)
        {
            FieldDefinition = eisField;
            // Starting value: a check box with no default gets "False", a date with no default
            // gets the current time as text, and a single selection box with a default gets the
            // mapped item value, which may be null. Every other case uses the default as given.
            FieldData = eisField.FieldType == EisFieldType.CheckBox && eisField.FieldDefault == null
                ? bool.FalseString
                : (eisField.FieldType == EisFieldType.Date && eisField.FieldDefault == null
                    ? System.DateTime.Now.ToString()
                    : ((eisField.FieldType == EisFieldType.SingleSelectionBox) && (eisField.FieldDefault != null)
                        ? _GetDefaultSingleSelectionBoxValue(eisField)
                        : eisField.FieldDefault));

            Validator = validatorEngine;
        }

        public RelayCommand AdviceButtonCommand
        {
            get
            {
                // The command is built on first access and reused afterwards.
                return mAdviceButtonCommand ?? (mAdviceButtonCommand = new RelayCommand(() =>
                {
                    DialogManager.Show(new DialogMessage
                    {
                        Title = FieldDefinition.AdviceHeader,
                        Message = FieldDefinition.AdviceText,
                        ButtonAcceptText = "OK"
                    });
                }));
            }
        }

        /// <summary>
        /// This is a plain auto-property, so writes through it or through the typed setters raise
        /// no PropertyChanged.
        /// </summary>
        public string FieldData { get; set; }

        public bool FieldDataBoolean
        {
            get
            {
                // Compares case-insensitively against "True", so null or any other text reads as
                // false.
                return string.Equals(FieldData, bool.TrueString, System.StringComparison.CurrentCultureIgnoreCase);
            }

            set
            {
                FieldData = value ? bool.TrueString : bool.FalseString;
            }
        }

        public System.DateTime FieldDataDateTime
        {
            get
            {
                // Null or empty text reads as the current time. Both parsing and the setter's
                // formatting use the current culture. Text that is not a date makes Parse throw a
                // FormatException.
                return string.IsNullOrEmpty(FieldData) ? System.DateTime.Now : System.DateTime.Parse(FieldData);
            }

            set
            {
                FieldData = value.ToString();
            }
        }

        public EisFieldConstraintValueListItem FieldDataListItem
        {
            get
            {
                int listValue;
                // Text that is not a number gives null. A number is matched against Value on the
                // visible, ranked items, and Single throws unless exactly one item matches.
                return int.TryParse(FieldData, out listValue)
                    ? FieldValueList.Single(item => item.Value == listValue)
                    : null;
            }

            set
            {
                FieldData = value.Value.ToString();
            }
        }

        public EisFieldDefinition FieldDefinition { get; set; }

        public EisFieldType FieldType
        {
            get
            {
                return FieldDefinition.FieldType;
            }
        }

        public List<EisFieldConstraintValueListItem> FieldValueList
        {
            get
            {
                // Returns a new list on each read. For a single selection box it holds the
                // non-hidden items ordered by Rank; for any other type, or with no items, it is
                // empty.
                IEnumerable<EisFieldConstraintValueListItem> listItems = Enumerable.Empty<EisFieldConstraintValueListItem>();
                if (FieldType == EisFieldType.SingleSelectionBox && FieldDefinition.SelectionItems != null
                    && FieldDefinition.SelectionItems.Any())
                {
                    List<EisFieldConstraintValueListItem> items = FieldDefinition.SelectionItems
                        .Where(fieldDefinition => !fieldDefinition.IsHidden)
                        .OrderBy(fieldDefinition => fieldDefinition.Rank)
                        .ToList();

                    listItems = !items.Any() ? Enumerable.Empty<EisFieldConstraintValueListItem>() : items;
                }

                return listItems.ToList();
            }
        }

        public bool HasAdvice
        {
            get
            {
                return !string.IsNullOrEmpty(FieldDefinition.AdviceText);
            }
        }

        public bool HasValidationMessage
        {
            get
            {
                return !string.IsNullOrEmpty(ValidationLabel);
            }
        }

        public string Label
        {
            get
            {
                return FieldDefinition.Label;
            }
        }

        public int TabIndex
        {
            get
            {
                return FieldDefinition.TabIndex;
            }
        }

        public string ValidationLabel
        {
            get
            {
                return mValidationLabel;
            }
            set
            {
                Set(ref mValidationLabel, value);
                // HasValidationMessage is derived from ValidationLabel, so it is announced after
                // every set.
                RaisePropertyChanged(() => HasValidationMessage);
            }
        }

        public IEisFieldValidatorEngine Validator { get; set; }

        /// <summary>
        /// With no validator the field counts as valid and ValidationLabel is left as it was.
        /// </summary>
        public bool Validate()
        {
            var valid = true;

            if (Validator != null)
            {
                valid = Validator.Validate(FieldData);
                ValidationLabel = Validator.ValidationMessage;
            }

            return valid;
        }

        protected IDialogManager DialogManager
        {
            get
            {
                return mDialogManager.Value;
            }
        }

        private string _GetDefaultSingleSelectionBoxValue(EisFieldDefinition eisField)
        {
            string selectedValue = null;

            // only set a valid initial selection (within range and not hidden)
            int proposed;
            // FieldDefault is read as a position in SelectionItems, not as an item Value. For
            // example, a default of "1" with items A (Value 10) and B (Value 20) gives "20".
            // Positions are counted over all items, hidden ones included.
            if (int.TryParse(eisField.FieldDefault, NumberStyles.Number, CultureInfo.CurrentCulture.NumberFormat,
                out proposed) && proposed >= 0 && proposed < eisField.SelectionItems.Count
                && !eisField.SelectionItems[proposed].IsHidden)
            {
                selectedValue = eisField.SelectionItems[proposed].Value.ToString();
            }

            return selectedValue;
        }
    }
}
