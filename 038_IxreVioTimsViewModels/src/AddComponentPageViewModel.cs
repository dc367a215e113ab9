using IxreVio.MobileCore.Models.Enums;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    /// <summary>
    /// Finds the item for a new component of an assembly (kit) line; the new line is tied to the
    /// assembly.
    /// </summary>
    public class AddComponentPageViewModel : OrderLineItemSearchPageViewModel
    {
        private OrderLine mAssemblyLine;

        /// <summary>
        /// The line may be the assembly itself or one of its components.
        /// </summary>
        public void Initialize(OrderLine assemblyLine)
        {
            mAssemblyLine = assemblyLine;

            Initialize(CurrentOrder.Instance);

            PageTitle = "Add Component";
            ShowBothSearchModes = false;
        }

        protected override void PrepareLine(OrderLine line)
        {
            line.AssemblyType = AssemblyType.Component;
            line.ComponentTieLine = mAssemblyLine.AssemblyType == AssemblyType.Component ? mAssemblyLine.ComponentTieLine : mAssemblyLine.LineNumber;
        }
    }
}
