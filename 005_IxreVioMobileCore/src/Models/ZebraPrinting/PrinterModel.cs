/*
 * Describes a printer model: its resolution, row widths, optional maximum label width and printer
 * type. ToString joins model name and description with " - " and puts an asterisk in front of the
 * default model, so a default model "M1" described as "Portable" shows as "*M1 - Portable".
 */
namespace IxreVio.MobileCore.Models.ZebraPrinting
{
    public class PrinterModel
    {
        #region Property Definitions
        public string Description { get; set; }
        public int DotsPerMillimeter { get; set; }
        public int DotsPerRow { get; set; }
        public bool IsDefault { get; set; }
        public int LabelDotsPerRow { get; set; }
        public double? MaxLabelWidthMillimeter { get; set; }
        public string ModelName { get; set; }
        public PrinterType PrinterType { get; set; }
        #endregion

        #region Methods
        public override string ToString()
        {
            return (IsDefault ? "*" : string.Empty) + ModelName + ' ' + '-' + ' ' + Description;
        }
        #endregion
    }
}
