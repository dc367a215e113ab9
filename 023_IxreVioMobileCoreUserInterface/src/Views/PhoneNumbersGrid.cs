/*
 * Shows phone numbers as tappable tiles in a three-column grid, each tile running its view model's
 * call command with its own number. Assigning PhoneNumberViewModels fires a callback that calls
 * Build only when the array has data, so a null or empty array leaves the previously built content
 * in place. Build creates a new grid each time and replaces Content with it. Because Build is
 * public it can also be called directly with any sequence.
 */
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
    public class PhoneNumbersGrid : ContentView
    {
        public PhoneNumberViewModel[] PhoneNumberViewModels
        {
            get
            {
                return (PhoneNumberViewModel[])GetValue(PhoneNumberViewModelsProperty);
            }
            set
            {
                SetValue(PhoneNumberViewModelsProperty, value);
            }
        }

        public static readonly BindableProperty PhoneNumberViewModelsProperty = BindableProperty.Create(
            "PhoneNumberViewModels",
            typeof(PhoneNumberViewModel[]),
            typeof(PhoneNumbersGrid),
            default(PhoneNumberViewModel[]),
            BindingMode.OneWay, 
            default(BindableProperty.ValidateValueDelegate),
            _OnPhoneNumberViewModelsChanged);

        public void Build(IEnumerable<PhoneNumberViewModel> phoneNumbers)
        {
            // Row 0 is a fixed 5-unit spacer, which is why tiles are placed from row 1.
            var mainGrid = new Grid
            {
                ColumnSpacing = 5,
                RowDefinitions = new RowDefinitionCollection
                {
                    new RowDefinition{ Height = new GridLength(5, GridUnitType.Absolute) }
                },
            };

            mainGrid.ColumnDefinitions = new ColumnDefinitionCollection
            {
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                },
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                },
                new ColumnDefinition
                {
                    Width = new GridLength(1, GridUnitType.Star)
                },
            };



            // Adds count / 3 + 1 auto rows: 4 numbers give 2 rows, and 3 numbers also give 2, the
            // second holding no tiles. The sequence is enumerated here and again in the loop
            // below, so both passes must yield the same items.
            for (int i = 0, c = phoneNumbers.Count() / 3 + 1; i < c; i++)
            {
                mainGrid.RowDefinitions.Add(FormsExtension.AutoRow());
            }

            int x = 0;
            foreach (var phoneVM in phoneNumbers)
            {
                // Index x goes to row x / 3 + 1 (past the spacer) and column x % 3; e.g. x = 4
                // lands on row 2, column 1.
                FormsExtension.AddChild(mainGrid, _BuildPhoneButton(phoneVM), x / 3 + 1, x % 3);
                x += 1;
            }

            Content = mainGrid;
        }

        /// <summary>
        /// Each tile is a 2-row by 3-column grid whose Auto middle column holds the icon and
        /// number, centered by the star columns on either side; tapping it passes the phone number
        /// string to MakePhoneCallCommand.
        /// </summary>
        private ClickableGrid _BuildPhoneButton(PhoneNumberViewModel phoneViewModel)
        {
            var clickableGrid = new ClickableGrid
            {
                RowDefinitions = new RowDefinitionCollection
                {
                    FormsExtension.AutoRow(),
                    FormsExtension.AutoRow(),
                },
                ColumnDefinitions = new ColumnDefinitionCollection
                {
                    new ColumnDefinition
                    {
                        Width = GridLength.Star,
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Auto,
                    },
                    new ColumnDefinition
                    {
                        Width = GridLength.Star,
                    },
                },
                ExtendedCommand = phoneViewModel.MakePhoneCallCommand,
                CommandParameter = phoneViewModel.PhoneNumber,
            };

            // Rounded, half-transparent background spanning both rows and all three columns; it
            // and the other children are InputTransparent so taps reach the tile rather than a
            // child.
            clickableGrid.AddChild(new BoxView
            {
                CornerRadius = 10,
                Opacity = .5,
                Color = AppColors.GrayLight,
                InputTransparent = true,
            }, 0, 0, 2, 3);

            // Icon sits in the middle column of row 0 with a 5-unit top margin.
            clickableGrid.AddChild(new SvgImageAdvanced
            {
                InputTransparent = true,
                SvgFileName = "PhoneGreen.svg",
                Margin = new Thickness(0, 5, 0, 0),
                HorizontalOptions = LayoutOptions.Center,
                ImageHeightWidth = AppStyles.DeviceIconSize25,
            }, 0, 1);

            // Number label in row 1 of the middle column, its 5-unit bottom margin matching the
            // icon's top margin.
            clickableGrid.AddChild(new Label
            {
                InputTransparent = true,
                Text = phoneViewModel.PhoneNumber,
                Margin = new Thickness(0, 0, 0, 5),
                Style = AppStyles.Size11TextStyle,
            }, 1, 1);

            return clickableGrid;
        }

        private static void _OnPhoneNumberViewModelsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thisCasted = bindable as PhoneNumbersGrid;
            var phoneNumbers = newValue as PhoneNumberViewModel[];

            if(phoneNumbers.HasData())
            {
                thisCasted.Build(phoneNumbers);
            }
        }
    }
}
