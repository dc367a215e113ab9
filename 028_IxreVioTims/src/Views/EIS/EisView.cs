/*
 * Builds a scrollable form from the view model's fields. Each field model becomes a typed field
 * view bound to that model, and the views are placed in a one-column grid in tab order. Adjacent
 * entry-style fields are chained so that completing one moves focus to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.Tims.ViewModels;

namespace IxreVio.Tims.Views.EIS
{
	public class EisView : ContentView
	{
		private readonly LazyDependency<IEiScreenViewModel> mEiScreenViewModel =
			new LazyDependency<IEiScreenViewModel>();

		public EisView()
		{
			BindingContext = EiScreenViewModel;
			Content = CreateScreen();
		}

		protected IEiScreenViewModel EiScreenViewModel
		{
			get { return mEiScreenViewModel.Value; }
		}

		public ScrollView CreateScreen()
		{
			ScrollView mainView = new ScrollView();
			mainView.Padding = 0;

			List<EisFieldGenericView> fieldsView = _CreateFields(EiScreenViewModel);
			Grid grid = _BuildPrimaryGrid(fieldsView);

			mainView.Content = grid;

			return mainView;
		}

		private Grid _BuildPrimaryGrid(IReadOnlyCollection<EisFieldGenericView> fieldsViews)
		{
			Grid grid = new Grid {ColumnSpacing = 40, RowSpacing = 5};

			// With no fields, the grid is returned with no column or row definitions.
			if (fieldsViews.Any())
			{
				grid.ColumnDefinitions.Add(new ColumnDefinition());

				// Add the padding rows on top of the field grid
				for (int i = 0; i < fieldsViews.Count + 3; i++)
				{
					grid.RowDefinitions.Add(new RowDefinition {Height = GridLength.Auto});
				}

				// For 4 fields this gives 7 Auto rows followed by one Star row that takes up the
				// remaining height.
				grid.RowDefinitions.Add(new RowDefinition {Height = new GridLength(1, GridUnitType.Star)});

				// Indexes start at 3, matching the three extra Auto rows, and advance by one per
				// view in list order.
				int column = 3;
				foreach (EisFieldGenericView fieldsView in fieldsViews)
				{
					grid.AddChild(fieldsView, column, 0);
					column++;
				}
			}

			return grid;
		}

		private List<EisFieldGenericView> _CreateFields(IEiScreenViewModel screen)
		{
			List<EisFieldGenericView> fieldsView = new List<EisFieldGenericView>();

			// Have to have a single and multi line field on the page in order to properly set the unfocus event and set focus.
			bool needsSingleOrMulti = false;
			bool setupAfterFocus = false;
			// A null screen yields an empty list, and so an empty grid.
			if (screen != null)
			{
				int position = 0;
				// OrderBy is stable, so fields sharing a TabIndex keep their source order.
				// position is each view's index in the returned list.
				foreach (EisFieldViewModel field in screen.Fields.OrderBy(field => field.TabIndex))
				{
					EisFieldGenericView view;
					switch (field.FieldType)
					{
						case EisFieldType.SingleLineText:
							view = new EisSingleLineTextField(field.FieldDefinition.LengthMax);
							needsSingleOrMulti = true;
							break;
						case EisFieldType.MultiLineText:
							view = new EisMultiLineTextField(field.FieldDefinition.LengthMax);
							break;
						case EisFieldType.DisplayText:
							view = new EisDisplayTextField();
							break;
						case EisFieldType.Date:
							view = new EisDateField();
							break;
						case EisFieldType.Number:
							view = new EisNumberField(field.FieldDefinition.DecimalDigits);
							needsSingleOrMulti = true;
							break;
						case EisFieldType.SingleSelectionBox:
							view = new EisSingleSelectionField();
							break;
						case EisFieldType.CheckBox:
							view = new EisCheckboxField();
							break;
						case EisFieldType.Percent:
							view = new EisPercentageField(field.FieldDefinition.DecimalDigits);
							needsSingleOrMulti = true;
							break;
						case EisFieldType.Currency:
							view = new EisCurrencyField(field.FieldDefinition.DecimalDigits);
							needsSingleOrMulti = true;
							break;
						default:
							// Any other field type aborts building the whole screen.
							throw new ArgumentOutOfRangeException();
					}

					view.BindingContext = field;

					fieldsView.Add(view);

					// setupAfterFocus records whether the previous field was single-line, number,
					// percent or currency. When both it and the current field are, completing the
					// previous entry focuses the current one. For example, SingleLine, Number,
					// Date wires only position 0 to position 1.
					if (setupAfterFocus & needsSingleOrMulti)
						_SetupFocusEvent(position, fieldsView);

					setupAfterFocus = needsSingleOrMulti;
					needsSingleOrMulti = false;

					position++;
				}
			}

			return fieldsView;
		}

		// Using the index of the empty Single/MultiLineText, we setup a delay event to focus on the Entry.  Since on android
		// the focus event does not consume the event, we need a 1ms delay in order to cancel the first event.
		private static void _SetupFocusEvent(
			int indexOfEntry,
			IReadOnlyList<EisFieldGenericView> fieldsView)
		{
			// indexOfEntry is at least 1 here, because the caller only gets here after an earlier
			// field set setupAfterFocus.
			fieldsView[indexOfEntry-1].Entry.Completed+= async (sender, args) =>
			{
				await Task.Run(() => Task.Delay(1));
				fieldsView[indexOfEntry].Entry.Focus();
			};
		}
	}
}
