/*
 * List page that shows the printers from a PickingTicketPrinterInfo and preselects the one
 * matching its SelectedPrinter by number. It filters by name or number and, when a printer is
 * chosen, returns its Printer to the previous page through Back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.PickingTicket;

namespace IxreVio.MobileCore.ViewModels.PickingTicket
{
    public class PrinterListPageViewModel : BaseListPageViewModel<PrinterViewModel>
    {
        public override string SearchBarPlaceholderText => "Filter printers";

        public PrinterListPageViewModel(PickingTicketPrinterInfo pickingTicketPrinterInfo)
        {
            Initialize(pickingTicketPrinterInfo);
        }

        //##############################################################################################################
        // Public Methods
        //##############################################################################################################
        public void Initialize(PickingTicketPrinterInfo pickingTicketPrinterInfo)
        {
            // Items are added to whatever ListItems already holds. A null info or a null Printers
            // list leaves no new items, and FinalizeListItems still runs.
            PageTitle = "Printers";

            if (pickingTicketPrinterInfo?.Printers != null)
            {
                foreach (var printer in pickingTicketPrinterInfo.Printers)
                {
                    ListItems.Add(new PrinterViewModel(printer));
                }
            }

            if (pickingTicketPrinterInfo?.SelectedPrinter != null)
            {
                // Both sides come from PrinterNumber.ToString(), so the match is on printer
                // number. When none matches, FirstOrDefault gives null, and that is what
                // SetSelectedViewModel receives.
                SetSelectedViewModel(ListItems.FirstOrDefault(
                    printerViewModel => string.Equals(printerViewModel.Number, pickingTicketPrinterInfo.SelectedPrinter.PrinterNumber.ToString(),
                        StringComparison.CurrentCultureIgnoreCase)));
            }

            FinalizeListItems();
        }

        //##############################################################################################################
        // Protected Methods
        //##############################################################################################################
        protected override List<PrinterViewModel> GetFilteredListItems()
        {
            // Number is the printer number as text, so filtering on '12' also keeps printers 120
            // and 312.
            return ListItems.Where(printer => printer.Name.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase) ||
                                              printer.Number.Contains(FilterText, StringComparison.CurrentCultureIgnoreCase)).ToList();
        }

        protected override void ItemSelectedAction()
        {
            if (ActionLockCoordinator.CanActionExecute(BuildActionUri()))
            {
                // Passes the Printer model, not its view model, back as the result, once the
                // action lock allows it.
                Back(SelectedViewModel.Printer);
            }
        }
    }
}
