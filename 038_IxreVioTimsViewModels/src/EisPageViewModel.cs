using System.Linq;
using Acr.UserDialogs;
using IxreVio.MobileCore.Core;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.ViewModels;
using IxreVio.Tims.Models;
using StringExtensions = IxreVio.MobileCore.Models.Extensions.StringExtensions;

namespace IxreVio.Tims.ViewModels
{
  /// <summary>
  /// Shows the title and description of the screen that EisListPageViewModel loaded into the shared
  /// IEiScreenViewModel.
  /// </summary>
  public class EisPageViewModel : BasePageViewModel
  {
    private readonly LazyDependency<IEiScreenViewModel> mEiScreenViewModel
      = new LazyDependency<IEiScreenViewModel>();

    protected IEiScreenViewModel EiScreenViewModel => mEiScreenViewModel.Value;

    public string Description { get; set; }

    private TimsRelayCommand mSaveCommand;

    /// <summary>
    /// Checks every field with its validator engine, so each shows its own message; the screen
    /// closes only when all of them pass.
    /// </summary>
    public TimsRelayCommand SaveCommand => mSaveCommand ?? (mSaveCommand = new TimsRelayCommand(() =>
    {
      if (EiScreenViewModel.Fields.Select(eisField => eisField.Validate()).ToList().All(valid => valid))
      {
        Back();
      }
    }));

    /// <summary>
    /// Expects ResetScreen to have been called first. If Screen is null, reading ScreenTitle
    /// throws.
    /// </summary>
    public void Initialize()
    {
      PageTitle = EiScreenViewModel.Screen.ScreenTitle;
      Description = EiScreenViewModel.Screen.ScreenDescription;
    }

  }
}
