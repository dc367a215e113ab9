/*
 * Adds typed validation rules, an error list and a Validate call to IValidatable.
 */
using System.Collections.Generic;

namespace IxreVio.MobileCore.ViewModels.Validation
{
    public interface IValidatable<T> : IValidatable
    {
        List<string> Errors { get; set; }

        List<IValidationRule<T>> ValidationRules { get; }

        bool Validate();
    }
}
