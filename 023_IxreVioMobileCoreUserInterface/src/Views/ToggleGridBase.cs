using System.Linq;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A row of options of which one is selected: tapping an option makes its index the
    /// SelectedIndex. The selected option shows white on blue, the others blue on white.
    /// </summary>
    public abstract class ToggleGridBase : Grid
    {
        /// <summary>
        /// Binds two-way by default, so a tap writes the new index back to the view model.
        /// </summary>
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ToggleGridBase), 0, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((ToggleGridBase)bindable)._Update());

        private readonly Label[] mOptionLabels;

        protected ToggleGridBase(params string[] optionTexts)
        {
            ColumnSpacing = 0;
            Padding = new Thickness(1);
            BackgroundColor = AppColors.BlueTims;

            mOptionLabels = optionTexts.Select(text => new Label
            {
                Text = text,
                Style = AppStyles.Size14TextStyle,
                Padding = new Thickness(8, 4),
                HorizontalTextAlignment = TextAlignment.Center
            }).ToArray();

            for (var index = 0; index < mOptionLabels.Length; index++)
            {
                var optionIndex = index;
                var tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (sender, args) => SelectedIndex = optionIndex;
                mOptionLabels[index].GestureRecognizers.Add(tapGestureRecognizer);

                ColumnDefinitions.Add(FormsExtension.AutoColumn());
                this.AddChild(mOptionLabels[index], 0, index);
            }

            _Update();
        }

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        private void _Update()
        {
            for (var index = 0; index < mOptionLabels.Length; index++)
            {
                var isSelected = index == SelectedIndex;
                mOptionLabels[index].BackgroundColor = isSelected ? AppColors.BlueTims : AppColors.White;
                mOptionLabels[index].TextColor = isSelected ? AppColors.White : AppColors.BlueTims;
            }
        }
    }
}
