/*
 * Plain data holder with no logic: two binding path strings, prompt and placeholder text, a
 * character limit, and flags for verification timing, one-way binding and validatable-object use.
 */
namespace IxreVio.Tims.ViewModels
{
    public class CylinderFieldTypeModel
    {
        public string DescriptorLabelBinding{ get; set; }
        public bool DoesVerifyOnSearch { get; set; }
        public bool DoesVerifyOnUnfocus { get; set; }
        public bool IsBindingOneWay { get; set; }
        public int MaxCharacters { get; set; }
        public string Placeholder { get; set; }
        public string Prompt { get; set; }
        public string PropertyBinding { get; set; }
        public bool UsesValidatableObject { get; set; }
    }
}
