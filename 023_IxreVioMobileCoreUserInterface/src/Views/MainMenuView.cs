using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.SvgImageService;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Contracts.DataContracts;
using IxreVio.MobileCore.UserInterface.Helpers;
using Xamarin.Forms;

namespace IxreVio.MobileCore.UserInterface.Views
{
	public class MainMenuView : ClickableView<StackLayout>
	{
		public MainMenuView(MainMenuViewModel model) :
			this(model, false)
		{
		}

		/// <summary>
		/// Vertical tiles put one icon and one caption side by side and leave Image unset and
		/// Labels empty; horizontal tiles stack the icon above the captions.
		/// </summary>
		public MainMenuView(MainMenuViewModel model, bool isVerticalLayout)
		{
			Labels = new List<Label>();
			DisplayIndex = model.DisplayIndex;

			if (isVerticalLayout)
			{
				HorizontalOptions = LayoutOptions.StartAndExpand;
				InnerViewColumn = 0;
				InnerViewRow = 0;
				InnerViewColumnSpan = 3;
				InnerViewRowSpan = 3;
				ViewContent = _BuildVerticalLayout(model);
			}
			else
			{
				AnimateHeight = 100;
				AnimateWidth = 100;
				VerticalOptions = LayoutOptions.Center;
				HorizontalOptions = LayoutOptions.Center;
				ViewContent = _BuildHorizontalLayout(model);
			}

			//Bind the command property
			SetBinding(ExtendedCommandProperty, new Binding(model.Command));
			// The binding above uses model.Command as a path on this view's BindingContext, so the
			// command comes from there rather than from the model object.
			CommandParameter = model.CommandParameter;
		}

		/// <summary>
		/// Gets or sets the display index.
		/// </summary>
		/// <value>The display index.</value>
		public int DisplayIndex { get; set; }

		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		/// <value>The image.</value>
		public SvgImageAdvanced Image { get; set; }

		/// <summary>
		/// Gets or sets the labels.
		/// </summary>
		/// <value>The labels.</value>
		public List<Label> Labels { get; set; }

		/// <summary>
		/// Builds the horizontal layout.
		/// </summary>
		/// <returns>The horizontal layout.</returns>
		/// <param name="model">Model.</param>
		private StackLayout _BuildHorizontalLayout(MainMenuViewModel model)
		{
			var stackLayout = new StackLayout { Orientation = StackOrientation.Vertical };
			Image = new SvgImageAdvanced { SvgFileName = model.ImageSource, HeightRequest = 60, WidthRequest = 60, HorizontalOptions = LayoutOptions.Center };

			// Add the main icon
			stackLayout.Children.Add(Image);

			// Add the labels
			if (model.LabelList != null && model.LabelList.Any())
			{
				// A non-empty LabelList wins over model.Label; each caption gets its own row, with
				// no spacing between rows.
				var grid = new Grid { RowSpacing = 0, RowDefinitions = new RowDefinitionCollection() };
				var index = 0;

				foreach (string labelText in model.LabelList)
				{
					// A row is added before each label so index always points at an existing row;
					// list captions stay white whatever LabelColor returns.
					grid.RowDefinitions.Add(new RowDefinition());
					var label = new Label { HorizontalOptions = LayoutOptions.Center, Style = AppStyles.Size16TextStyle, TextColor = AppColors.White, Text = labelText };
					Labels.Add(label);
					FormsExtension.AddChild(grid, label, index, 0, 1);
					index += 1;
				}

				stackLayout.Children.Add(grid);
			}
			else
			{
				// Only this single caption uses the overridable LabelColor.
				stackLayout.Children.Add(new Label { HorizontalOptions = LayoutOptions.Center, Style = AppStyles.Size17TextStyle, TextColor = LabelColor, Text = model.Label });
			}

			return stackLayout;
		}

		/// <summary>
		/// Builds the vertical lay out.
		/// </summary>
		/// <returns>The vertical lay out.</returns>
		/// <param name="model">Model.</param>
		private StackLayout _BuildVerticalLayout(MainMenuViewModel model)
		{
			var contentView = new StackLayout { Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Start };
			contentView.Children.Add(new SvgImageAdvanced { SvgFileName = model.ImageSource, HeightRequest = 40, WidthRequest = 40 });
			contentView.Children.Add(new Label { Style = AppStyles.Size17TextStyle, TextColor = LabelColor, Text = model.Label, VerticalOptions = LayoutOptions.Center });
			return contentView;
		}

		/// <summary>
		/// Gets the color of the label.
		/// </summary>
		/// <value>The color of the label.</value>
		protected virtual Color LabelColor { get { return AppColors.White; } }
	}
}
