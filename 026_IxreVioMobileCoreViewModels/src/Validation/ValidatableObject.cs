/*
 * Wraps a value of type T together with a list of validation rules, and keeps Errors and IsValid
 * in step with it. Each assignment to Value clears the external-validation flag and reruns
 * Validate. Validate accepts the value outright when it was validated externally; otherwise it
 * collects the message of each failing rule, plus "Not validated" when external validation is
 * required. Setting ShouldValidate to false resets to a valid state with no errors, and OnValidate
 * is called after every Validate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    public class ValidatableObject<T> : ObservableObject, IValidatable<T>
    {
        #region Fields
        private bool mIsValid;
        private bool mShouldValidate;
        private bool mValidatedExternally;
        private T mValue;
        #endregion
        
        #region Constructor
        public ValidatableObject()
        {
            mIsValid = true;
            Errors = new List<string>();
            ValidationRules = new List<IValidationRule<T>>();
            // The field is set directly, so no validation runs during construction and IsValid
            // starts out true.
            mShouldValidate = true;
        }
        #endregion Constructor
        
        #region Properties
        public List<string> Errors
        {
            get;
            set;
        }
        
        public bool IsValid
        {
            get
            {
                return mIsValid;
            }
            
            set
            {
                Set(() => IsValid, ref mIsValid, value);
            }
        }
        
        public Action OnValidate
        {
            get;
            set;
        }
        
        public bool RequiresExternalValidation
        {
            get;
            set;
        }
        
        public bool ShouldValidate
        {
            get { return mShouldValidate; }
            set
            {
                mShouldValidate = value;
                if (mShouldValidate)
                {
                    Validate();
                    return;
                }
                // Turning validation off discards any errors and reports the value valid; turning
                // it back on revalidates immediately.
                Errors = new List<string>();
                IsValid = true;
                // Errors has a plain auto-property setter, so its change is raised explicitly.
                RaisePropertyChanged(() => Errors);
            }
        }

        public bool ValidatedExternally
        {
            get
            {
                return mValidatedExternally;
            }

            // Assigning true marks the value as externally validated; assigning false or a
            // change to Value clears the flag again.
            set
            {
                mValidatedExternally = value;
                Validate();
            }
        }
        
        public List<IValidationRule<T>> ValidationRules { get; }
        
        public T Value
        {
            get { return mValue; }
            set
            {
                // Validate runs even when the assigned value equals the current one.
                Set(() => Value, ref mValue, value);
                // The field is reset directly, bypassing the ValidatedExternally setter, so
                // Validate runs once rather than twice.
                mValidatedExternally = false;
                Validate();
            }
        }
        #endregion

        public override string ToString()
        {
            return $"{Value}";
        }

        #region Methods
        public virtual bool Validate()
        {
            if (ShouldValidate)
            {
                if (ValidatedExternally)
                {
                    Errors = new List<string>();
                    IsValid = true;
                }
                else
                {
                    var errors =
                        ValidationRules.Where(validationRule => !validationRule.Check(Value))
                            .Select(validationRule => validationRule.ValidationMessage)
                            .ToList();
                    // Inside this branch ValidatedExternally is already false, so the extra error
                    // depends on RequiresExternalValidation alone. Example: a value that passes
                    // every rule, with RequiresExternalValidation true, still ends with Errors =
                    // ["Not validated"] and IsValid false.
                    if (RequiresExternalValidation && !ValidatedExternally)
                    {
                        errors.Add("Not validated");
                    }

                    // A fresh list is assigned rather than the old one mutated, so bindings see a
                    // new Errors instance.
                    Errors = errors.ToList();
                    IsValid = Errors.Count == 0;
                }
                RaisePropertyChanged(() => Errors);
            }
            // OnValidate is called even while ShouldValidate is false, in which case IsValid is
            // returned unchanged.
            OnValidate?.Invoke();
            return IsValid;
        }
        #endregion methods
    }
}
