/*
 * Builds the edit form for one order line as a vertical stack of Xamarin.Forms rows: a location
 * and unit row, then the pricing rows, then a quantity section for each ship or return side, with
 * a list of tracking entries under each side. Create drives the build in that order, and
 * subclasses add rows through the virtual hooks. Most controls bind to the order line view model.
 * Quantity entries, the unit picker and the view model's tracking callback all lead back into
 * BuildTrackingInformationViews, which reconciles a side's tracking list against the quantity it
 * needs. Those rebuilds look up the per-side dictionaries that Create fills, so Create must run
 * before any of them fire.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IxreVio.MobileCore.Interfaces.ThreadCoordinator;
using IxreVio.MobileCore.IocService;
using IxreVio.MobileCore.Models;
using IxreVio.MobileCore.Models.Enums;
using IxreVio.MobileCore.Models.Extensions;
using IxreVio.MobileCore.Models.Order;
using IxreVio.MobileCore.UserInterface.Common;
using IxreVio.MobileCore.UserInterface.Helpers;
using IxreVio.MobileCore.UserInterface.Views;
using IxreVio.Tims.Converters;
using IxreVio.Tims.Models;
using IxreVio.Tims.Settings.Contracts;
using IxreVio.Tims.ViewModels;
using Xamarin.Forms;

namespace IxreVio.Tims.Views
{
	/// <summary>
	/// Base edit view for an order line; subclasses supply the view model and extend the layout
	/// through AddViewsBeforeQuantities and AddAdditionalShipReturnSection.
	/// </summary>
	public abstract class OrderLineEditViewBase : StackLayout
	{
		/// <summary>
		/// When a subclass returns true, tracking lists are built even if the view model reports no
		/// tracking information.
		/// </summary>
		public virtual bool HasTrackingInformationOverride => false;
		protected ILocalSettings LocalSettings => mLocalSettings.Value;
		protected IThreadCoordinator ThreadCoordinator => mThreadCoordinator.Value;
		protected IOrderLineViewModel ViewModel { get; set; }

		/// <summary>
		/// Only creates the per-side dictionaries, which stay empty; the visual tree is built later
		/// by Create.
		/// </summary>
		protected OrderLineEditViewBase(IOrderLineViewModel viewModel)
		{
			ViewModel = viewModel;
			Spacing = 10;
			ShipReturnSections = new Dictionary<ShipOrReturn, Grid>();
			mOrderLineQuantityEntries = new Dictionary<ShipOrReturn, Entry>();
			mOrderLineQuantityLabels = new Dictionary<ShipOrReturn, Label>();
			TrackingInformationContentViews = new Dictionary<ShipOrReturn, StackLayout>();
		}

		/// <summary>
		/// Adds a second auto-height row to a quantity section and puts a five-column strip in it
		/// showing backorder type, backorder quantity and ship quantity.
		/// </summary>
		private void _AddBackorderSection(Grid headerView)
		{
			headerView.RowSpacing = 0;
			headerView.RowDefinitions.Add(new RowDefinition
			{
				Height = GridLength.Auto
			});

			var backorderSection = new Grid
			{
				Margin = new Thickness(5, 0, 0, 0),
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto },
					new ColumnDefinition { Width = GridLength.Auto }
				}
			};

			var variableLabel = new Label
			{
				VerticalOptions = LayoutOptions.Start,
				Style = AppStyles.Size15TextStyle,
				Text = "B/O Qty:",
				Margin = new Thickness(5, 0, 0, 0)
			};

			var backorderQty = new Label
			{
				VerticalOptions = LayoutOptions.Start,
				Style = AppStyles.Size15TextStyle
			};

			var shippedVariableLabel = new Label
			{
				VerticalOptions = LayoutOptions.Start,
				Style = AppStyles.Size15TextStyle,
				Text = "Ship Qty:",
				Margin = new Thickness(5, 0, 0, 0)
			};

			var shipQty = new Label
			{
				VerticalOptions = LayoutOptions.Start,
				Style = AppStyles.Size15TextStyle
			};

			var backorderType = new Label
			{
				Style = AppStyles.Size15TextStyle,
				VerticalOptions = LayoutOptions.Start
			};

			// When quantities can be overridden and the line is not inquiry-only, the strip turns
			// orange and becomes tappable.
			if (StaticConfiguration.Order.CanOverrideQuantity && !ViewModel.IsInquiryOnly())
			{
				shippedVariableLabel.TextColor = AppColors.OrangeTims;
				shipQty.TextColor = AppColors.OrangeTims;
				variableLabel.TextColor = AppColors.OrangeTims;
				backorderQty.TextColor = AppColors.OrangeTims;
				backorderType.TextColor = AppColors.OrangeTims;

				var tapGestureRecognizer = new TapGestureRecognizer();
				tapGestureRecognizer.Tapped += (sender, args) =>
				{
					// A tap raises a forced quantity change on the view model; quantity changes
					// made by typing go through _OnEntryUnfocused instead.
					ViewModel.RaiseQuantityChanged(sender, new QuantityChangedEventArgs {IsForced = true});
				};

				backorderSection.GestureRecognizers.Add(tapGestureRecognizer);
			}

			// These paths begin with OrderLineViewModel, so they resolve against whatever binding
			// context the section inherits rather than against ViewModel itself.
			backorderType.SetBinding(Label.TextProperty, "OrderLineViewModel.BackorderType", converter: new BackorderTypeToTextConverter());
			backorderQty.SetBinding(Label.TextProperty, "OrderLineViewModel.QuantityBackordered");
			shipQty.SetBinding(Label.TextProperty, "OrderLineViewModel.QuantityShipped");

			// AddChild takes row then column here, so the five labels fill row 0 from left to
			// right.
			backorderSection.AddChild(backorderType, 0, 0);
			backorderSection.AddChild(variableLabel, 0, 1);
			backorderSection.AddChild(backorderQty, 0, 2);
			backorderSection.AddChild(shippedVariableLabel, 0, 3);
			backorderSection.AddChild(shipQty, 0, 4);
			// The whole strip shows or hides with CanHaveBackorderQuantity, even after it has been
			// added.
			backorderSection.SetBinding(IsVisibleProperty, "OrderLineViewModel.CanHaveBackorderQuantity", BindingMode.OneWay);

			// Placed in the new second row of the header grid, under the title and the entry.
			headerView.AddChild(backorderSection, 1, 0, 1, 3);
		}

		/// <summary>
		/// Creates a blank tracking view model for one side, registers it in the view model's list
		/// and returns it, so that a view can be built for it as a placeholder.
		/// </summary>
		private ITrackingInfoViewModel _AddDefaultTrackingInformationViewModel(ShipOrReturn shipOrReturn)
		{
			var viewModel = OrderLineViewModelFactory.CreateTrackingInformationViewModel(ViewModel.OrderLine, new TrackingInformation());
			viewModel.ShipOrReturn = shipOrReturn;
			ViewModel.AddTrackingInfoViewModel(viewModel);
			return viewModel;
		}

		/// <summary>
		/// Builds the gross-margin row: a grey caption and a numeric entry that is visible and
		/// editable only while the price source is GrossMargin.
		/// </summary>
		private Grid _CreateGrossMarginView()
		{            
			var grossMarginView = new Grid { BindingContext = ViewModel, ColumnSpacing = 0, ColumnDefinitions = new ColumnDefinitionCollection{ new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = GridLength.Auto } } };

			grossMarginView.AddChild(new Label
			{
				Text = "GROSS MARGIN",
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray
			}, 0, 0);

			var grossMarginEntry = new CUEntry
			{
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 125,
				BindingContext = ViewModel,
				CUEntryBehaviorType = CUEntryBehaviorType.Numeric,
				DisallowNegatives = true
			};

			grossMarginView.SetBinding(IsVisibleProperty, new Binding("PriceSourceType", BindingMode.OneWay, new PricingSourceTypeToBooleanConverter()) { ConverterParameter = OrderLinePriceSourceType.GrossMargin });
			grossMarginEntry.SetBinding(Entry.TextProperty, "GrossMargin", BindingMode.TwoWay);
			grossMarginEntry.SetBinding(IsEnabledProperty, new Binding("PriceSourceType", BindingMode.OneWay, new PricingSourceTypeToBooleanConverter()) { ConverterParameter = OrderLinePriceSourceType.GrossMargin });

			// On focus, the current margin fraction is saved as a percentage, so a stored 0.25
			// becomes 25 and can be put back as entry text.
			grossMarginEntry.Focused += (sender, args) =>
			{
				if (args.IsFocused)
					mSavedGrossMargin = ViewModel.OrderLine.GrossMargin.GetValueOrDefault() * 100;
			};

			// On losing focus, a margin of 1 or more (100% or above) or of exactly 0 is replaced
			// with the percentage saved on focus; the total is then recomputed either way.
			grossMarginEntry.Unfocused += (sender, args) =>
			{
				const int hundredPercent = 1;

				if (!args.IsFocused)
				{
					if (ViewModel.OrderLine.GrossMargin >= hundredPercent || ViewModel.OrderLine.GrossMargin == 0)
					{
						ViewModel.GrossMargin = mSavedGrossMargin.ToString();
					}
					ViewModel.UpdateTotalAmount();
				}
			};
			                        
			grossMarginView.AddChild(grossMarginEntry, 0, 2);

			return grossMarginView;
		}

		/// <summary>
		/// Builds the price row. The caption is a tappable prompt that switches the price source
		/// only when more than one pricing option exists and override is allowed; otherwise it is a
		/// plain "PRICE" label.
		/// </summary>
		private Grid _CreatePriceView()
		{
			var priceView = new Grid { BindingContext = ViewModel, ColumnSpacing = 0, ColumnDefinitions = new ColumnDefinitionCollection { new ColumnDefinition { Width = GridLength.Auto }, new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }, new ColumnDefinition { Width = GridLength.Auto } } };

			// Relies on AddViewsBeforeQuantities having registered the pricing options first; with
			// Location alone the count is 1 and the plain caption is used.
			if (ViewModel.PricingOptions != null && ViewModel.PricingOptions.Count > 1 && ViewModel.AllowPriceOverride)
			{
				var priceLabel = new ClickableLabelSimple
				{
					TextColor = AppColors.OrangeTims,
					VerticalOptions = LayoutOptions.Center
				};

				priceView.AddChild(priceLabel, 0, 0);

				priceLabel.SetBinding(Label.TextProperty, "PriceSourceType", BindingMode.OneWay, new PriceSourceTypeToPricePromptConverter());
				priceLabel.SetBinding(ClickableLabelSimple.CommandProperty, path: "ChangePriceSourceCommand", mode: BindingMode.OneWay);
			}
			else
				priceView.AddChild(new Label { Text = "PRICE", VerticalOptions = LayoutOptions.Center, TextColor = AppColors.Gray }, 0, 0);

			// Read before the bindings are set up, so the check at the end sees the stored
			// override and not one the entry has just written.
			var overridePrice = ViewModel.OrderLine.OverridePrice;

			// An editable override entry is offered only when override is allowed, and it is
			// enabled only while the source is Manual; otherwise the price is shown read-only.
			if (ViewModel.AllowPriceOverride)
			{
				var priceEntry = new CUEntry
				{
					VerticalOptions = LayoutOptions.Center,
					WidthRequest = 125,
					BindingContext = ViewModel,
					CUEntryBehaviorType = CUEntryBehaviorType.Numeric,
					DisallowNegatives = true
				};

				priceEntry.SetBinding(Entry.TextProperty, "OverridePrice", BindingMode.TwoWay);
				priceEntry.SetBinding(IsEnabledProperty, new Binding("PriceSourceType", BindingMode.OneWay, new PricingSourceTypeToBooleanConverter()) { ConverterParameter = OrderLinePriceSourceType.Manual });

				priceEntry.Unfocused += (sender, args) =>
				{
					if (!args.IsFocused)
					{
						ViewModel.UpdateTotalAmount();
					}
				};

				priceView.AddChild(priceEntry, 0, 2);
			}
			else
			{
				var priceResultLabel = new Label
				{
					VerticalOptions = LayoutOptions.Center
				};
				priceResultLabel.SetBinding(Label.TextProperty, "OverridePrice", BindingMode.OneWay);

				priceView.AddChild(priceResultLabel, 0, 2);
			}

			// With no stored override, the line starts on the location price source.
			if (overridePrice == null)
			{
				ViewModel.PriceSourceType = OrderLinePriceSourceType.Location; 
			}

			return priceView;
		}

		/// <summary>
		/// Builds one side's quantity grid. The caption is "PER ASSEMBLY QTY" for a component on
		/// the ship side, otherwise the transfer or normal header for that side. The value is an
		/// entry when quantities are editable and a label when they are not.
		/// </summary>
		private Grid _CreateQuantityShipReturnSection(ShipOrReturn shipOrReturn)
		{
			var sectionView = new OrderLineEditGrid();

			// The per-assembly case applies only to the ship side; a component's return side uses
			// the normal return quantity.
			var isComponent = ViewModel.IsComponent && shipOrReturn == ShipOrReturn.Ship;
						
			sectionView.AddChild(new Label { Text = isComponent ? "PER ASSEMBLY QTY" : ViewModel.OrderLine.IsWarehouseTransfer ? CoreConstants.TransferSectionHeaders[shipOrReturn] : CoreConstants.SectionHeaders[shipOrReturn], VerticalOptions = LayoutOptions.Center, TextColor = AppColors.Gray }, 0, 0);

			if (ViewModel.CanEditQuantities)
			{
				if (isComponent)
				{
					// A component's ship entry binds QuantityPerAssembly, but it is still stored
					// under Ship, and its tag still says Ship for the unfocus handling.
					mOrderLineQuantityEntries[ShipOrReturn.Ship] = CreateQuantityEntry(ShipOrReturn.Ship, nameof(ViewModel.QuantityPerAssembly));
					sectionView.AddChild(mOrderLineQuantityEntries[ShipOrReturn.Ship], 0, 2);
				}
				else
				{
					mOrderLineQuantityEntries[shipOrReturn] = CreateQuantityEntry(shipOrReturn, OrderLineConstants.QuantityBindings[shipOrReturn]);
					sectionView.AddChild(mOrderLineQuantityEntries[shipOrReturn], 0, 2);
				}

				// The backorder strip is added only to the ship side of a quantity-controlled line
				// with editable quantities.
				if (shipOrReturn == ShipOrReturn.Ship && ViewModel.IsQuantityControlled)
				{
					_AddBackorderSection(sectionView);
				}
			}
			else
			{
				if (isComponent)
				{
					mOrderLineQuantityLabels[ShipOrReturn.Ship] = CreateQuantityLabel(ViewModel.QuantityPerAssembly);
				}
				else
				{
					// Read-only labels show the returned or ordered quantity as fixed text. A
					// component's label is bound to that side's quantity property instead, so it
					// updates.
					mOrderLineQuantityLabels[shipOrReturn] = CreateQuantityLabel(shipOrReturn == ShipOrReturn.Return ? ViewModel.QuantityReturned : ViewModel.QuantityOrdered, ViewModel.IsComponent ? OrderLineConstants.QuantityBindings[shipOrReturn] : string.Empty);
				}
				                                                                                                              
				// The label for a component was stored under Ship, and a component only gets here
				// on the ship side, so this lookup finds it.
				sectionView.AddChild(mOrderLineQuantityLabels[shipOrReturn], 0, 2);
			}

			return sectionView;
		}

		/// <summary>
		/// Finds the first placeholder on a side, meaning an entry in the Default or Invalid state;
		/// callers use it to avoid adding a second blank entry.
		/// </summary>
		private ITrackingInfoViewModel _GetDefaultOrInvalidTrackingInfoViewModel(ShipOrReturn shipOrReturn)
		{
			return ViewModel.TrackingInformationViewModels.FirstOrDefault(info =>
				info.ShipOrReturn == shipOrReturn && (info.ValidityState == TrackingInfoValidityState.Default || info.ValidityState == TrackingInfoValidityState.Invalid));
		}

		/// <summary>
		/// Sums the typed quantities of SecondaryKeyInvalid entries on one side. Entries whose
		/// quantity is empty after NullTrim are skipped, and text that is not a number makes
		/// Convert.ToDecimal throw.
		/// </summary>
		private decimal _GetTotalTrackingInfoInvalidQuantity(ShipOrReturn shipOrReturn)
		{
			return (from trackingInformationViewModel in ViewModel.TrackingInformationViewModels
					where trackingInformationViewModel.ShipOrReturn == shipOrReturn &&
					trackingInformationViewModel.ValidityState == TrackingInfoValidityState.SecondaryKeyInvalid &&
					!string.IsNullOrEmpty(trackingInformationViewModel.Quantity.NullTrim())
					select Convert.ToDecimal(trackingInformationViewModel.Quantity))
				.Sum();
		}

		/// <summary>
		/// Same sum as above, for IsValid entries. For example, valid entries of "2", "", and "3"
		/// give 5.
		/// </summary>
		private decimal _GetTotalTrackingInfoValidQuantity(ShipOrReturn shipOrReturn)
		{
			return (from trackingInformationViewModel in ViewModel.TrackingInformationViewModels
					where trackingInformationViewModel.ShipOrReturn == shipOrReturn &&
						  trackingInformationViewModel.ValidityState == TrackingInfoValidityState.IsValid &&
						  !string.IsNullOrEmpty(trackingInformationViewModel.Quantity.NullTrim())
					select Convert.ToDecimal(trackingInformationViewModel.Quantity))
				.Sum();
		}

		/// <summary>
		/// Runs when a quantity entry loses focus. The entry's tag, set in CreateQuantityEntry,
		/// tells which side and which property changed.
		/// </summary>
		private void _OnEntryUnfocused(object sender, FocusEventArgs focusEventArgs)
		{
			if (sender is CUEntry editText)
			{
				var entryTag = (EntryTag) editText.Tag;

				// Quantities are refreshed before the validity check, so the check sees the value
				// just typed. An invalid quantity stops all further updates.
				ViewModel.UpdateQuantities();
				if (ViewModel.IsQuantityValid(entryTag.ShipOrReturn))
				{
					ViewModel.QuantityChanged(entryTag.ShipOrReturn, entryTag.BindingName);
					if (ViewModel.HasTrackingInformation && ViewModel.TrackingInformationDependsOnQuantity)
					{
						// Needs a tracking layout for this side; Create adds one only when
						// tracking is shown, and this branch is reached only when
						// HasTrackingInformation is true.
						BuildTrackingInformationViews(entryTag.ShipOrReturn, TrackingInformationContentViews[entryTag.ShipOrReturn], false);
						ViewModel.Validate();
					}
					// Only ship quantities affect the total amount.
					if (entryTag.ShipOrReturn == ShipOrReturn.Ship)
					{
						ViewModel.UpdateTotalAmount();
					}
				}
			}
		}

		/// <summary>
		/// Removes every child view whose tracking view model is in one of the given states, and
		/// also removes that view model from the view model's list. The views are collected first
		/// because Children cannot be changed while it is being enumerated.
		/// </summary>
		private void _TryRemoveTrackingInformation(StackLayout viewStackLayout, TrackingInfoValidityState[] statesToRemove)
		{
			if (viewStackLayout != null && viewStackLayout.Children.Any())
			{
				var toRemove = new List<View>();
				foreach (var child in viewStackLayout.Children)
				{
					if (child.BindingContext is ITrackingInfoViewModel trackingInfo && statesToRemove.Any(state => state == trackingInfo.ValidityState))
					{
						toRemove.Add(child);
					}
				}

				foreach (var remove in toRemove)
				{
					viewStackLayout.Children.Remove(remove);
					ViewModel.TrackingInformationViewModels.Remove(remove.BindingContext as ITrackingInfoViewModel);
				}
			}
		}

		/// <summary>
		/// A unit change can change how much tracking the ship side needs, so its list is rebuilt
		/// and revalidated. The ContainsKey check skips lines whose ship side has no tracking
		/// layout.
		/// </summary>
		private void _UomPickerSelectedIndexChanged(object sender, EventArgs args)
		{
			if (ViewModel.HasTrackingInformation && ViewModel.TrackingInformationDependsOnQuantity && ViewModel.ShipOrReturn.HasFlag(ShipOrReturn.Ship) && TrackingInformationContentViews.ContainsKey(ShipOrReturn.Ship))
			{
				BuildTrackingInformationViews(ShipOrReturn.Ship, TrackingInformationContentViews[ShipOrReturn.Ship], false);
				ViewModel.Validate();
			}
		}

		/// <summary>
		/// Adds the first row: location caption and value, then the unit-of-measure caption and its
		/// value or picker.
		/// </summary>
		public virtual void AddUnitOfMeasureView()
		{
			var uomGrid = new Grid
			{
				ColumnDefinitions = new ColumnDefinitionCollection
				{
					new ColumnDefinition {Width = GridLength.Auto},
					new ColumnDefinition {Width = GridLength.Star},
					new ColumnDefinition {Width = GridLength.Star},
					new ColumnDefinition {Width = GridLength.Auto},
					new ColumnDefinition {Width = GridLength.Auto}
				}
			};
			var isAssembly = ViewModel.OrderLine.AssemblyType == AssemblyType.Kit;
			// The location caption is tappable only for a new line that is not a kit.
			if (ViewModel.OrderLine.OrderLineState == ObjectStateType.New && !isAssembly)
			{
				var clickableLabel = new ClickableLabelSimple
				{
					Text = "LOCATION",
					VerticalOptions = LayoutOptions.Center,
					TextColor = AppColors.OrangeTims
				};
				clickableLabel.SetBinding(ClickableLabelSimple.CommandProperty, path: "TappedCommand");
				uomGrid.AddChild(clickableLabel, 0, 0);
			}
			else
			{
				var label = new Label
				{
					Text = "LOCATION",
					VerticalOptions = LayoutOptions.Center
				};
				uomGrid.AddChild(label, 0, 0);
			}

			var locationValueView = new Label
			{
				VerticalOptions = LayoutOptions.Center
			};
			locationValueView.SetBinding(Label.TextProperty, nameof(ViewModel.Location));

			uomGrid.AddChild(locationValueView, 0, 1);

			uomGrid.AddChild(new Label
			{
				Text = "UOM",
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray
			}, 0, 3);

			// Because && binds tighter than ||, a fixed label is used when there is exactly one
			// unit format, or the line is inquiry-only, or it is a kit. The label shows the unit
			// selected at build time and is not bound.
			if (ViewModel.FormattedUnitsOfMeasure.HasData() && ViewModel.FormattedUnitsOfMeasure.Count == 1 || ViewModel.IsInquiryOnly() || isAssembly)
			{
				var label = new Label
				{
					Text = ViewModel.SelectedUnitOfMeasure,
					VerticalOptions = LayoutOptions.Center
				};

				uomGrid.AddChild(label, 0, 4);
			}
			else
			{
				var pickerview = new PlainBindablePicker
				{
					HorizontalOptions = LayoutOptions.EndAndExpand,
					WidthRequest = 125
				};

				pickerview.SetBinding(Picker.ItemsSourceProperty, path: nameof(ViewModel.FormattedUnitsOfMeasure));
				pickerview.SetBinding(Picker.SelectedItemProperty, path: nameof(ViewModel.SelectedUnitOfMeasure));
				pickerview.SelectedIndexChanged += _UomPickerSelectedIndexChanged;

				uomGrid.AddChild(pickerview, 0, 4);
			}

			// Set after the children are added; they inherit this context, so their bindings
			// resolve against ViewModel.
			uomGrid.BindingContext = ViewModel;
			Children.Add(uomGrid);
		}

		/// <summary>
		/// Builds the whole form in order: unit row, pricing rows, then for Ship and then Return,
		/// the quantity section, the subclass extras and the tracking list. It should run once per
		/// instance, because a second run would add the same TrackingInformationContentViews key
		/// again and Dictionary.Add throws.
		/// </summary>
		public virtual void Create()
		{
			AddUnitOfMeasureView();
			AddViewsBeforeQuantities();

			foreach (var shipOrReturn in new[] { ShipOrReturn.Ship, ShipOrReturn.Return })
			{
				// A side enters this block if either the regular or the cylinder flags include it.
				// The quantity section still needs the regular flag, so a cylinder-only side gets
				// only the subclass section and tracking.
				if (ViewModel.ShipOrReturn.HasFlag(shipOrReturn) || ViewModel.CylinderShipReturn.HasFlag(shipOrReturn))
				{
					if (ViewModel.ShipOrReturn.HasFlag(shipOrReturn))
					{
						ShipReturnSections[shipOrReturn] = _CreateQuantityShipReturnSection(shipOrReturn);
						Children.Add(ShipReturnSections[shipOrReturn]);
					}

					AddAdditionalShipReturnSection(shipOrReturn);

					if (ViewModel.HasTrackingInformation || HasTrackingInformationOverride)
					{
						var trackingInformationLayout = new StackLayout { Orientation = StackOrientation.Vertical };
						BuildTrackingInformationViews(shipOrReturn, trackingInformationLayout, false);
						Children.Add(trackingInformationLayout);
						// Registering the layout here is what lets later rebuilds find this side's
						// list.
						TrackingInformationContentViews.Add(shipOrReturn, trackingInformationLayout);
					}
				}
			}

			if (ViewModel.HasTrackingInformation || HasTrackingInformationOverride)
			{
				// The view model may report tracking updates off the UI thread, so each one is
				// marshalled to the main thread before views are touched.
				ViewModel.TrackingInfoUpdatedAction = (viewModel, updateEventType) =>
				{
					ThreadCoordinator.BeginInvokeOnMainThread(() =>
					{
						OnTrackingInformationUpdated(viewModel, updateEventType);
					});
				};
			}
		}

		/// <summary>
		/// Hook for subclasses to add rows for a side after its quantity section; empty here.
		/// </summary>
		protected virtual void AddAdditionalShipReturnSection(ShipOrReturn shipOrReturn)
		{
		}

		/// <summary>
		/// Registers the pricing options first (Location always, Manual when override is allowed,
		/// GrossMargin when cost is displayed), then adds the gross-margin row above the price row.
		/// The price row's caption depends on the option count, so this order matters.
		/// </summary>
		protected virtual void AddViewsBeforeQuantities()
		{
			ViewModel.AddPricingOption(OrderLinePriceSourceType.Location);
			if (ViewModel.AllowPriceOverride)
			{
				ViewModel.AddPricingOption(OrderLinePriceSourceType.Manual);
			}

			if (StaticConfiguration.Order.DoDisplayCost)
			{
				ViewModel.AddPricingOption(OrderLinePriceSourceType.GrossMargin);
				Children.Add(_CreateGrossMarginView());
			}
			Children.Add(_CreatePriceView());
		}

		/// <summary>
		/// Reconciles one side's tracking list. requiredQuantity is the count still missing plus
		/// what valid entries already cover: with 2 missing and valid entries totalling 3, it is 5.
		/// The normal path rebuilds the list; the verify path only adjusts states and inserts a
		/// placeholder at the top.
		/// </summary>
		protected void BuildTrackingInformationViews(ShipOrReturn shipOrReturn, StackLayout viewStackLayout,
			bool isVerifyAction)
		{
			var resultViews = new List<TrackingInfoEditView>();
			var requiredQuantity = ViewModel.MissingTrackingInformationCount(shipOrReturn) + _GetTotalTrackingInfoValidQuantity(shipOrReturn);
			var missingTrackingInformation = ViewModel.IsMissingTrackingInformation(shipOrReturn);

			if (!isVerifyAction)
			{
				// The normal path starts from the valid entries, sorted by primary identifier.
				resultViews.AddRange(from trackingInformationViewModel in ViewModel.TrackingInformationViewModels
									 where trackingInformationViewModel.ShipOrReturn == shipOrReturn && trackingInformationViewModel.ValidityState == TrackingInfoValidityState.IsValid
									 orderby trackingInformationViewModel.PrimaryIdentifier
									 select TrackingInfoEditViewFactory.CreateTrackingInfoEditView(trackingInformationViewModel, ViewModel));

				if (missingTrackingInformation)
				{
			
					var invalidTrackingInformationViewModels = (from trackingInformationViewModel in ViewModel.TrackingInformationViewModels
																where trackingInformationViewModel.ShipOrReturn == shipOrReturn && trackingInformationViewModel.ValidityState != TrackingInfoValidityState.IsValid
																orderby trackingInformationViewModel.PrimaryIdentifier
																select trackingInformationViewModel).ToList();

					if (invalidTrackingInformationViewModels.Any())
					{
						var invalidQuantity = _GetTotalTrackingInfoInvalidQuantity(shipOrReturn);

						// When the SecondaryKeyInvalid quantity exceeds what is needed (for
						// example 7 against 5), those entries are shown for correction, and all
						// placeholders are dropped from both the layout and the view model.
						if (requiredQuantity < invalidQuantity)
						{
							resultViews.AddRange(from invalidViewModel in invalidTrackingInformationViewModels
													where invalidViewModel.ValidityState == TrackingInfoValidityState.SecondaryKeyInvalid
													select TrackingInfoEditViewFactory.CreateTrackingInfoEditView(invalidViewModel, ViewModel));

							_TryRemoveTrackingInformation(viewStackLayout, new[] { TrackingInfoValidityState.Default, TrackingInfoValidityState.Invalid });
						}
						else
						{
							// Otherwise the views come in this order: placeholders, Invalid
							// entries, then SecondaryKeyInvalid entries sorted by identifier.
							resultViews.AddRange(from invalidViewModel in invalidTrackingInformationViewModels
													where invalidViewModel.ValidityState == TrackingInfoValidityState.Default
													select TrackingInfoEditViewFactory.CreateTrackingInfoEditView(invalidViewModel, ViewModel));

							resultViews.AddRange(from invalidViewModel in invalidTrackingInformationViewModels
													where invalidViewModel.ValidityState == TrackingInfoValidityState.Invalid
													select TrackingInfoEditViewFactory.CreateTrackingInfoEditView(invalidViewModel, ViewModel));

							var invalidViewModels = from trackingInformationViewModel in invalidTrackingInformationViewModels
													where trackingInformationViewModel.ShipOrReturn == shipOrReturn && trackingInformationViewModel.ValidityState == TrackingInfoValidityState.SecondaryKeyInvalid
													orderby trackingInformationViewModel.PrimaryIdentifier
													select trackingInformationViewModel;

							resultViews.AddRange(from invalidViewModel in invalidViewModels
													select TrackingInfoEditViewFactory.CreateTrackingInfoEditView(invalidViewModel, ViewModel));

							// The views above are built before this promotion because the query is
							// deferred and reads states when it is enumerated. After promotion,
							// these entries count toward the valid total.
							foreach (var item in invalidViewModels)
								item.ValidityState = TrackingInfoValidityState.IsValid;

							var validQuantity = _GetTotalTrackingInfoValidQuantity(shipOrReturn);
							// If the valid total still falls short of the need and no placeholder
							// exists, a blank entry is added so more can be entered.
							if (requiredQuantity > validQuantity)
							{
								if (_GetDefaultOrInvalidTrackingInfoViewModel(shipOrReturn) == null)
								{
									var viewModel = _AddDefaultTrackingInformationViewModel(shipOrReturn);
									resultViews.Add(TrackingInfoEditViewFactory.CreateTrackingInfoEditView(viewModel, ViewModel));
								}
							}
						}
					}
					else
					{
						if (_GetDefaultOrInvalidTrackingInfoViewModel(shipOrReturn) == null)
						{
							var viewModel = _AddDefaultTrackingInformationViewModel(shipOrReturn);
							resultViews.Add(TrackingInfoEditViewFactory.CreateTrackingInfoEditView(viewModel, ViewModel));
						}
					}
				}
				else
				{
					// When nothing is missing, placeholders are removed, but SecondaryKeyInvalid
					// entries are kept.
					_TryRemoveTrackingInformation(viewStackLayout, new[] { TrackingInfoValidityState.Default, TrackingInfoValidityState.Invalid });
				}

				// Views hidden by a previous rebuild are dropped first, so the key comparison only
				// sees what is on screen. The cast below requires every child to be a
				// TrackingInfoEditView.
				var invisibleChildren = viewStackLayout.Children.Where(view => !view.IsVisible).ToList();
				viewStackLayout.Children.RemoveRange(invisibleChildren);

				var existingUniqueKeys = viewStackLayout.Children.Select(child => ((TrackingInfoEditView)child).ViewModel.UniqueKey).ToArray();

				//Only rerender if necessary
				if (resultViews.Any(viewModels => existingUniqueKeys.All(existing => existing != viewModels.ViewModel.UniqueKey)) ||
					resultViews.Count != existingUniqueKeys.Length)
				{
					// Old views are hidden rather than removed; the next rebuild clears them. The
					// new views are appended ordered by validity state.
					foreach (var child in viewStackLayout.Children)
						child.IsVisible = false;

					foreach (var trackingInfoEditView in resultViews.OrderBy(view => view.ViewModel.ValidityState))
					{
						viewStackLayout.Children.Add(trackingInfoEditView);
					}
				}
			}
			else if (missingTrackingInformation)
			{
				var invalidTrackingInformationViewModels = from trackingInformationViewModel in ViewModel.TrackingInformationViewModels
														   where trackingInformationViewModel.ShipOrReturn == shipOrReturn && trackingInformationViewModel.ValidityState != TrackingInfoValidityState.IsValid
														   select trackingInformationViewModel;

				// In the verify path, the decision rests on the first non-valid entry in list
				// order.
				if (invalidTrackingInformationViewModels.Any() &&
					invalidTrackingInformationViewModels.First().ValidityState == TrackingInfoValidityState.SecondaryKeyInvalid)
				{
					var totalQuantity = _GetTotalTrackingInfoValidQuantity(shipOrReturn) + _GetTotalTrackingInfoInvalidQuantity(shipOrReturn);

					// If valid plus SecondaryKeyInvalid quantities fit the need (valid 3 plus 2
					// against 5), all SecondaryKeyInvalid entries are accepted. If they exceed it
					// (3 plus 4 against 5), every valid entry is marked SecondaryKeyInvalid
					// instead.
					if (requiredQuantity >= totalQuantity)
					{
						foreach (var invalidViewModel in ViewModel.TrackingInformationViewModels.Where(invalidViewModel => invalidViewModel.ShipOrReturn == shipOrReturn && invalidViewModel.ValidityState == TrackingInfoValidityState.SecondaryKeyInvalid))
						{
							invalidViewModel.ValidityState = TrackingInfoValidityState.IsValid;
						}

						var validQuantity = _GetTotalTrackingInfoValidQuantity(shipOrReturn);
						
						if (requiredQuantity > validQuantity && _GetDefaultOrInvalidTrackingInfoViewModel(shipOrReturn) == null)
						{
							var viewModel = _AddDefaultTrackingInformationViewModel(shipOrReturn);
							viewStackLayout.Children.Insert(0, TrackingInfoEditViewFactory.CreateTrackingInfoEditView(viewModel, ViewModel));
						}
					}
					else
					{
						foreach (var validViewModel in ViewModel.TrackingInformationViewModels.Where(validViewModel => validViewModel.ShipOrReturn == shipOrReturn && validViewModel.ValidityState == TrackingInfoValidityState.IsValid))
						{
							validViewModel.ValidityState = TrackingInfoValidityState.SecondaryKeyInvalid;
						}
					}
				}
				else if (_GetDefaultOrInvalidTrackingInfoViewModel(shipOrReturn) == null)
				{
					var viewModel = _AddDefaultTrackingInformationViewModel(shipOrReturn);
					viewStackLayout.Children.Insert(0, TrackingInfoEditViewFactory.CreateTrackingInfoEditView(viewModel, ViewModel));
				}
			}
			else
			{
				// With nothing missing, every entry that is not valid is removed, including
				// SecondaryKeyInvalid ones.
				_TryRemoveTrackingInformation(viewStackLayout, new[] { TrackingInfoValidityState.SecondaryKeyInvalid, TrackingInfoValidityState.Default, TrackingInfoValidityState.Invalid });
			}
		}

		/// <summary>
		/// A simpler reconciliation: the normal path shows valid entries plus one non-valid entry,
		/// or a new blank one when some are missing. The verify path inserts or removes one entry
		/// at the top.
		/// </summary>
		protected void BuildTrackingInformationViews_OLD(ShipOrReturn shipOrReturn, StackLayout viewStackLayout, bool isVerifyAction)
		{
			var resultViews = new List<TrackingInfoEditView>();

			if (!isVerifyAction)
			{
				resultViews.AddRange(from trackingInformationViewModel in ViewModel.TrackingInformationViewModels
									 where trackingInformationViewModel.ShipOrReturn == shipOrReturn && trackingInformationViewModel.ValidityState == TrackingInfoValidityState.IsValid
										   orderby trackingInformationViewModel.PrimaryIdentifier
										   select TrackingInfoEditViewFactory.CreateTrackingInfoEditView(trackingInformationViewModel, ViewModel));

				if (ViewModel.IsMissingTrackingInformation(shipOrReturn))
				{
					var invalidTrackingInformationViewModel =
						ViewModel.TrackingInformationViewModels.FirstOrDefault(info =>
							info.ShipOrReturn == shipOrReturn && info.ValidityState != TrackingInfoValidityState.IsValid);

					if (invalidTrackingInformationViewModel != null)
					{
						resultViews.Add(
						TrackingInfoEditViewFactory.CreateTrackingInfoEditView(invalidTrackingInformationViewModel, ViewModel));
					}
					else
					{
						var viewModel =
							OrderLineViewModelFactory.CreateTrackingInformationViewModel(ViewModel.OrderLine,
								new TrackingInformation());
						viewModel.ShipOrReturn = shipOrReturn;

						ViewModel.AddTrackingInfoViewModel(viewModel);

						resultViews.Add(TrackingInfoEditViewFactory.CreateTrackingInfoEditView(viewModel, ViewModel));
					}
				}

				var invisibleChildren = viewStackLayout.Children.Where(view => !view.IsVisible).ToList();
				viewStackLayout.Children.RemoveRange(invisibleChildren);

				var existingUniqueKeys = viewStackLayout.Children.Select(child => ((TrackingInfoEditView)child).ViewModel.UniqueKey).ToArray();

				//Only rerender if necessary
				if (resultViews.Any(viewModels => existingUniqueKeys.All(existing => existing != viewModels.ViewModel.UniqueKey)) ||
					resultViews.Count != existingUniqueKeys.Length)
				{
					foreach (var child in viewStackLayout.Children)
						child.IsVisible = false;

					foreach (var trackingInfoEditView in resultViews.OrderBy(view => view.ViewModel.ValidityState))
					{
						viewStackLayout.Children.Add(trackingInfoEditView);
					}
				}
			}
			else
			{
				var insertHeader = false;
				var missingTrackingInformation = ViewModel.IsMissingTrackingInformation(shipOrReturn);

				View toRemove = null;

				// Scans every child, so toRemove ends up as the last non-valid view in the layout.
				foreach (var child in viewStackLayout.Children)
				{
					if (child.BindingContext is ITrackingInfoViewModel trackingInfo && trackingInfo.ValidityState != TrackingInfoValidityState.IsValid)
					{
						insertHeader = true;
						toRemove = child;
					}
				}

				if (missingTrackingInformation && !insertHeader)
				{
					var existingTrackingInfoViewModel =
						ViewModel.TrackingInformationViewModels.FirstOrDefault(info =>
							info.ShipOrReturn == shipOrReturn && info.ValidityState != TrackingInfoValidityState.IsValid);

					if (existingTrackingInfoViewModel != null)
					{
						// Reuses an existing non-valid view model and returns at once, without
						// creating a blank one.
						viewStackLayout.Children.Insert(0,
						TrackingInfoEditViewFactory.CreateTrackingInfoEditView(existingTrackingInfoViewModel, ViewModel));
						return;
					}
					var viewModel =
						OrderLineViewModelFactory.CreateTrackingInformationViewModel(ViewModel.OrderLine,
							new TrackingInformation());
					viewModel.ShipOrReturn = shipOrReturn;
					ViewModel.AddTrackingInfoViewModel(viewModel);

					viewStackLayout.Children.Insert(0, TrackingInfoEditViewFactory.CreateTrackingInfoEditView(viewModel, ViewModel));
				}
				else if (!missingTrackingInformation && insertHeader)
				{
					viewStackLayout.Children.Remove(toRemove);
				}
			}
		}

		/// <summary>
		/// Price per cubic foot of a line priced by volume: it can be typed while the price source
		/// is PerCf, and the line's price is then worked out from it and the volume.
		/// </summary>
		protected View CreatePricePerCfView()
		{
			var pricePerCfView = new OrderLineEditGrid { BindingContext = ViewModel };

			pricePerCfView.AddChild(new Label
			{
				Text = "PRICE PER CF",
				VerticalOptions = LayoutOptions.Center,
				TextColor = AppColors.Gray
			}, 0, 0);

			var pricePerCfEntry = new CUEntry
			{
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 125,
				CUEntryBehaviorType = CUEntryBehaviorType.Currency,
				DisallowNegatives = true
			};

			pricePerCfEntry.SetBinding(Entry.TextProperty, "LineTypeSpecificPrice", BindingMode.TwoWay);
			pricePerCfEntry.SetBinding(IsEnabledProperty, new Binding("PriceSourceType", BindingMode.OneWay, new PricingSourceTypeToBooleanConverter()) { ConverterParameter = OrderLinePriceSourceType.PerCf });
			pricePerCfEntry.Unfocused += (sender, args) => ViewModel.UpdateOverridePrice();

			pricePerCfView.AddChild(pricePerCfEntry, 0, 2);

			return pricePerCfView;
		}

		/// <summary>
		/// Builds a numeric entry two-way bound to the given property, with decimals taken from the
		/// view model. Its tag carries the side and property name that _OnEntryUnfocused reads
		/// back.
		/// </summary>
		protected Entry CreateQuantityEntry(ShipOrReturn shipOrReturn, string binding)
		{
			const int LowestEditableQuantity = 1;

			var entry = new CUEntry
			{
				VerticalOptions = LayoutOptions.Center,
				WidthRequest = 120,
				BindingContext = ViewModel,
				CUEntryBehaviorType = CUEntryBehaviorType.Numeric,
				DisallowNegatives = true,
				DecimalPlaces = ViewModel.DecimalsInQuantity,
				Tag = new EntryTag()
				{
					ShipOrReturn = shipOrReturn,
					BindingName = binding
				}
			};

			// Lines whose assembly type is not Regular cannot go below 1.
			if (ViewModel.OrderLine.AssemblyType != AssemblyType.Regular)
			{
				entry.MinimumValue = LowestEditableQuantity;
			}

			entry.SetBinding(Entry.TextProperty, binding, BindingMode.TwoWay);
			entry.Unfocused += _OnEntryUnfocused;

			return entry;
		}

		protected Label CreateQuantityLabel(string labelText)
		{
			return CreateQuantityLabel(labelText, null);
		}

		/// <summary>
		/// An empty or whitespace binding gives a label with fixed text. Otherwise the text is
		/// bound to that ViewModel property, and labelText is ignored.
		/// </summary>
		protected Label CreateQuantityLabel(string labelText, string binding)
		{
			var label = new Label
			{
				HorizontalOptions = LayoutOptions.End,
				VerticalOptions = LayoutOptions.Center
			};

			if (string.IsNullOrWhiteSpace(binding))
			{
				label.Text = labelText;
			}
			else
			{
				label.SetBinding(Label.TextProperty, binding, BindingMode.TwoWay);
				label.BindingContext = ViewModel;
			}

			return label;
		}

		protected virtual void OnTrackingInformationUpdated(ITrackingInfoViewModel viewModel, TrackingInfoUpdateType updateEventType)
		{
			// Everything rebuilds each list the line has; a line with only Ship or only Return
			// has a tracking list for that side alone.
			if (updateEventType == TrackingInfoUpdateType.Refresh)
			{
				if (TrackingInformationContentViews.ContainsKey(ShipOrReturn.Ship))
					BuildTrackingInformationViews(ShipOrReturn.Ship, TrackingInformationContentViews[ShipOrReturn.Ship], false);
				if (TrackingInformationContentViews.ContainsKey(ShipOrReturn.Return))
					BuildTrackingInformationViews(ShipOrReturn.Return, TrackingInformationContentViews[ShipOrReturn.Return], false);
			}
			else if (updateEventType == TrackingInfoUpdateType.Delete)
			{
				BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], false);
			}
			else if (updateEventType == TrackingInfoUpdateType.Verified)
			{
				// After a verification, the verify path runs only if the side still lacks
				// tracking; otherwise nothing changes.
				if (ViewModel.IsMissingTrackingInformation(viewModel.ShipOrReturn))
				{
					BuildTrackingInformationViews(viewModel.ShipOrReturn, TrackingInformationContentViews[viewModel.ShipOrReturn], true);
				}
			}
		}

		/// <summary>
		/// Each side's quantity grid, keyed by side and filled in Create; subclasses may read it.
		/// </summary>
		protected readonly Dictionary<ShipOrReturn, Grid> ShipReturnSections;
		private readonly LazyDependency<ILocalSettings> mLocalSettings = new LazyDependency<ILocalSettings>();
		/// <summary>
		/// Gross margin as a percentage, captured on entry focus and restored on unfocus when the
		/// new value falls outside the range the handler accepts.
		/// </summary>
		private decimal mSavedGrossMargin;
		/// <summary>
		/// Quantity entries keyed by side, used when quantities are editable; a component's
		/// per-assembly entry is stored under Ship.
		/// </summary>
		private readonly Dictionary<ShipOrReturn, Entry> mOrderLineQuantityEntries;
		private readonly LazyDependency<IThreadCoordinator> mThreadCoordinator = new LazyDependency<IThreadCoordinator>();
		/// <summary>
		/// Read-only quantity labels keyed by side, used when quantities cannot be edited.
		/// </summary>
		private readonly Dictionary<ShipOrReturn, Label> mOrderLineQuantityLabels;
		/// <summary>
		/// Each side's tracking list layout, added by Create only when tracking is shown; every
		/// rebuild looks up its target layout here.
		/// </summary>
		protected readonly Dictionary<ShipOrReturn, StackLayout> TrackingInformationContentViews;
	}
}
