/*
 * Search bar that can shrink its font to fit a long placeholder while the box is empty, and go
 * back to the base 18 size once text is typed. Turning AutoSizePlaceholderText on hooks the
 * text-changed handler that drives SetFontSize.
 */
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.Models.Extensions;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
  public class NavBarSearchBar : SearchBar
  {
    bool mAutoSizePlaceholderText;
    double mAdditionalSizeOffset;

    public NavBarSearchBar()
    {
      PlaceholderColor = AppColors.GrayLight;
      // On iOS, every size set by SetFontSize is 1 smaller.
      mAdditionalSizeOffset = Device.RuntimePlatform == Device.iOS ? 1 : 0;
    }

    public bool AutoSizePlaceholderText
    {
      get
      {
        return mAutoSizePlaceholderText;
      }
      set
      {
        mAutoSizePlaceholderText = value;

        if (mAutoSizePlaceholderText)
        {
          TextChanged += _NavBarSearchBar_TextChanged;
        }
        else
        {
          TextChanged -= _NavBarSearchBar_TextChanged;
        }
      }
    }

    public void SetFontSize()
    {
      double? size = null;
      int placeholerTextLength = Placeholder.NullTrim().Length;

      // Longer placeholders get smaller sizes. For example, 40 characters falls in the 50 band,
      // base 13, so 12 on iOS. Above 70, size stays null and FontSize is left as it is.
      if (placeholerTextLength <= 30)
      {
        size = AppStyles.GetDeviceTextSize(18);
      }
      else if (placeholerTextLength <= 34)
      {
        size = AppStyles.GetDeviceTextSize(17);
      }
      else if (placeholerTextLength <= 50)
      {
        size = AppStyles.GetDeviceTextSize(13);
      }
      else if (placeholerTextLength <= 60)
      {
        size = AppStyles.GetDeviceTextSize(12);
      }
      else if (placeholerTextLength <= 70)
      {
        size = AppStyles.GetDeviceTextSize(12);
      }

      // The comparison uses the size before the iOS offset is taken off.
      if (size != null && size != FontSize)
      {
        FontSize = size.Value - mAdditionalSizeOffset;
      }
    }

    private void _NavBarSearchBar_TextChanged(object sender, TextChangedEventArgs eventArgs)
    {
      // Empty text shows the placeholder, so it is resized; typed text always goes back to size
      // 18, with no iOS offset.
      if (string.IsNullOrEmpty(eventArgs.NewTextValue))
      {
        SetFontSize();
      }
      else
      {
        if (FontSize != AppStyles.GetDeviceTextSize(18))
          FontSize = AppStyles.GetDeviceTextSize(18);
      }
    }
  }
}
