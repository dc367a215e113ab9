/*
 * Builds a validator for an EIS field definition, choosing the engine class by the field's type
 * and copying the matching limits from the definition onto it.
 */
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.ServiceProxies;
using IxreVio.Tims.ServiceProxies.Contracts;
namespace IxreVio.Tims.Managers
{
  [ExportDependency(typeof(IEisManager), DependencyScope.Singleton, true)]
  public class EisManager : IEisManager
  {
    public IEisFieldValidatorEngine CreateValidatorEngine(Models.EisFieldDefinition definition)
    {
      switch (definition.FieldType)
      {
        // Barcode fields are validated like single-line text, with the required flag plus minimum
        // and maximum length.
        case EisFieldType.Barcode:
          return new EisTextFieldValidatorEngine
          {
            Required = definition.IsRequired,
            MinLength = definition.LengthMin,
            MaxLength = definition.LengthMax
          };
        case EisFieldType.SingleLineText:
          return new EisTextFieldValidatorEngine
          {
            Required = definition.IsRequired,
            MinLength = definition.LengthMin,
            MaxLength = definition.LengthMax
          };
        // Number, Percent and Currency each get their own engine class but take the same settings:
        // the required flag, decimal digits and the value range.
        case EisFieldType.Number:
          return new EisNumberFieldValidatorEngine
          {
            Required = definition.IsRequired,
            DecimalDigits = definition.DecimalDigits,
            MaxValue = definition.ValueMax,
            MinValue = definition.ValueMin
          };
        case EisFieldType.Percent:
          return new EisPercentFieldValidatorEngine
          {
            Required = definition.IsRequired,
            DecimalDigits = definition.DecimalDigits,
            MaxValue = definition.ValueMax,
            MinValue = definition.ValueMin
          };
        case EisFieldType.Currency:
          return new EisCurrencyFieldValidatorEngine
          {
            Required = definition.IsRequired,
            DecimalDigits = definition.DecimalDigits,
            MaxValue = definition.ValueMax,
            MinValue = definition.ValueMin
          };
      }
      // Any other field type gets the base engine, which here carries only the required flag and
      // no length or value limits.
      return new EisFieldValidatorEngineBase
      {
        Required = definition.IsRequired
      };
    }
  }
}
