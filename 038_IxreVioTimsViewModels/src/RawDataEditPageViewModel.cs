/*
 * Backs an editor for a single raw property value. Initialize reads a RawDataModel's Type and
 * RawData, sets the matching type flags and the starting display value, and SaveCommand writes the
 * edited value back into that same model before passing it to Back. Booleans are edited through
 * TrueCommand and FalseCommand, which toggle IsBooleanValueTrue. Strings, integers and decimals
 * are edited through the StringValue text. Any other type is treated as an enum whose names fill
 * EnumTypes and map back to their values through mDictionaryEnumTypes. Initialize must run before
 * PageTitle or SaveCommand is used, since both read mRawDataModel.
 */
using System;
using System.Collections.Generic;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.Tims.ViewModels
{
    public class RawDataEditPageViewModel : BasePageViewModel
    {
        private List<string> mEnumTypes;
        private TimsRelayCommand mFalseCommand;
        private bool mIsBooleanValueTrue;
        private TimsRelayCommand mSaveCommand;
        private string mStringValue;
        private TimsRelayCommand mTrueCommand;
        /// <summary>
        /// Maps each enum name listed in EnumTypes back to its boxed enum value, so saving can turn
        /// the chosen StringValue into a real enum value.
        /// </summary>
        private Dictionary<string, object> mDictionaryEnumTypes;
        private RawDataModel mRawDataModel;

        public RawDataEditPageViewModel()
        {
            EnumTypes = new List<string>();
            mDictionaryEnumTypes = new Dictionary<string, object>();
        }

        public string CurrentValue { get; set; }
        public List<string> EnumTypes
        {
            get => mEnumTypes;
            set => Set(() => EnumTypes, ref mEnumTypes, value);
        }

        public TimsRelayCommand FalseCommand =>
            mFalseCommand ?? (mFalseCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mFalseCommand.Name)))
                {
                    IsBooleanValueTrue = false;
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mFalseCommand.Name));
                }
            }));

        /// <summary>
        /// True for the two kinds that are edited by choosing a value rather than by typing text.
        /// </summary>
        public bool IsBooleanOrEnumType => IsBooleanType || IsEnumType;
        public bool IsBooleanType { get; set; }

        public bool IsBooleanValueTrue
        {
            get => mIsBooleanValueTrue;
            set => Set(() => IsBooleanValueTrue, ref mIsBooleanValueTrue, value);
        }

        public bool IsDecimalType { get; set; }
        public bool IsEnumType { get; set; }
        public bool IsIntegerType { get; set; }
        public bool IsStringType { get; set; }
        public override string PageTitle => mRawDataModel.Title;

        public TimsRelayCommand SaveCommand =>
            mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mSaveCommand.Name)))
                {
                    // For booleans, RawData becomes the boxed IsBooleanValueTrue. For enums, the
                    // dictionary lookup throws KeyNotFoundException when StringValue is not one of
                    // the listed names. Every other type, including int and decimal, is stored as
                    // the StringValue text without being parsed here.
                    mRawDataModel.RawData =
                        IsBooleanType
                            ? (object) IsBooleanValueTrue
                            : IsEnumType
                                ? mRawDataModel.RawData = mDictionaryEnumTypes[StringValue]
                                : mRawDataModel.RawData = StringValue;

                    Back(mRawDataModel);
                }
            }));

        public string StringValue
        {
            get => mStringValue;
            set => Set(() => StringValue, ref mStringValue, value);
        }

        public TimsRelayCommand TrueCommand =>
            mTrueCommand ?? (mTrueCommand = new TimsRelayCommand(async () =>
            {
                if (ActionLockCoordinator.CanActionExecute(BuildActionUri(mTrueCommand.Name)))
                {
                    IsBooleanValueTrue = true;
                    ActionLockCoordinator.UnlockActionWithDelay(BuildActionUri(mTrueCommand.Name));
                }
            }));

        public string Type { get; set; }

        public void Initialize(RawDataModel rawDataModel)
        {
            mRawDataModel = rawDataModel;

            if (rawDataModel.Type == typeof(bool))
            {
                IsBooleanType = true;
                Type = "Boolean";
                // The cast unboxes RawData, so for a bool property RawData must hold a bool and
                // not null.
                IsBooleanValueTrue = (bool) rawDataModel.RawData;
            }
            else if (rawDataModel.Type == typeof(string))
            {
                IsStringType = true;
                Type = "String";
                StringValue = rawDataModel.RawData?.ToString();
            }
            else if (rawDataModel.Type == typeof(int))
            {
                // Integers and decimals also set IsStringType so they share the text editor, with
                // IsIntegerType or IsDecimalType set alongside it.
                IsStringType = true;
                IsIntegerType = true;
                Type = "Integer";
                StringValue = rawDataModel.RawData.ToString();
            }
            else if (rawDataModel.Type == typeof(decimal) || rawDataModel.Type == typeof(decimal?))
            {
                IsStringType = true;
                IsDecimalType = true;
                Type = "Decimal";
                StringValue = rawDataModel.RawData?.ToString();
            }
            else
            {
                IsEnumType = true;
                Type = "Enumeration";

                // Each enum member contributes one name to EnumTypes and one name-to-value entry.
                // For example, an enum with members Full and Empty yields EnumTypes [Full, Empty].
                foreach (var enumType in Enum.GetValues(rawDataModel.Type))
                {
                    EnumTypes.Add(enumType.ToString());
                    mDictionaryEnumTypes.Add(enumType.ToString(), enumType);
                }

                StringValue = rawDataModel.RawData?.ToString();
            }

            CurrentValue = rawDataModel.RawData?.ToString();

            // Gives a blank current value a visible label: null RawData shows NULL, while an empty
            // or whitespace string shows (EMPTY).
            if (string.IsNullOrWhiteSpace(CurrentValue))
                CurrentValue = CurrentValue == null ? "NULL" : "(EMPTY)";
        }
    }
}
