/*
 * Holds one EI screen definition and builds one field view model per field definition, pairing
 * each with a validator engine created by the EIS manager. ScreenTitle and ScreenDescription read
 * Screen directly, so ResetScreen must run before either is read.
 */
using System.Collections.Generic;
using System.Linq;

using IxreVio.MobileCore.MessengerService.Contracts;
using IxreVio.Tims.Managers.Contracts;
using IxreVio.Tims.Models;

namespace IxreVio.Tims.ViewModels
{
    public class EiScreenViewModel : IEiScreenViewModel
    {
        private readonly IEisManager mEisManager;

        public EiScreenViewModel(IMessengerService messenger, IEisManager eisManager)
        {
            mEisManager = eisManager;
        }

        public List<EisFieldViewModel> Fields { get; set; }

        public EiScreenDefinition Screen { get; set; }

        public string ScreenDescription
        {
            get
            {
                return Screen.ScreenDescription;
            }
        }

        public string ScreenTitle
        {
            get
            {
                return Screen.ScreenTitle;
            }
        }

        public void ResetScreen(EiScreenDefinition eiScreen)
        {
            Screen = eiScreen;
            // Replaces Fields outright, so field models and any data entered on an earlier screen
            // are dropped; fields keep the order of ScreenFieldDefinitions, and each gets its own
            // validator engine.
            Fields = eiScreen.ScreenFieldDefinitions.Select(fieldDef => new EisFieldViewModel(fieldDef, mEisManager.CreateValidatorEngine(fieldDef)))
                .ToList();
        }
    }
}
