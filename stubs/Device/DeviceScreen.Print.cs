// Stands in for the phone's screen: the page on top drawn as text. Its title, then, numbered, what a finger can
// use (toolbar items, tabs, the flyout menu, entries, buttons, switches, pickers, lists, tappable views) and, plainly,
// the texts and a map's pins; list views show each row as its template's texts; then any open alert, action sheet, prompt or
// Android dialog, and the loading box. A native activity on top (not Forms) shows its views the same way.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Acr.UserDialogs;
using Android.App;
using Android.Widget;
using Xamarin.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Internals;
using Activity = Android.App.Activity;
using Button = Xamarin.Forms.Button;
using Switch = Xamarin.Forms.Switch;
using NativeView = Android.Views.View;

namespace Phone
{
	public partial class DeviceScreen
	{
		const string Indent = "     ";
		readonly List<object> mTargets = new List<object>();
		readonly Dictionary<object, List<Row>> mRows = new Dictionary<object, List<Row>>();
		// A list's rows made from its template, by item, kept while the list lives.
		readonly ConditionalWeakTable<Element, Dictionary<object, object>> mItemContent = new ConditionalWeakTable<Element, Dictionary<object, object>>();
		readonly ConditionalWeakTable<Element, object> mItemSource = new ConditionalWeakTable<Element, object>();

		record Row(int Group, int Index, object Item, object Content);

		record Tab(Page Owner, Page Page);

		string _Render()
		{
			mTargets.Clear();
			mRows.Clear();
			var screen = new StringBuilder();
			lock (mErrors)
			{
				foreach (string error in mErrors)
					screen.AppendLine("!! crash: " + error);
				mErrors.Clear();
			}
			Activity activity = Android.App.Application.CurrentActivity;
			if (activity == null)
				screen.AppendLine("== (no app running) ==");
			else if (activity is FormsAppCompatActivity && _App?.MainPage != null)
				_PrintPages(screen);
			else
			{
				screen.AppendLine("== " + activity.GetType().Name + " ==");
				foreach (NativeView view in activity.Views)
					_WalkNative(screen, view);
			}
			lock (mPopups)
				foreach (object popup in mPopups)
					_PrintPopup(screen, popup);
			if (DialogBoard.LoadingText != null)
				screen.AppendLine("-- loading: " + DialogBoard.LoadingText);
			return screen.ToString();
		}

		void _PrintPages(StringBuilder screen)
		{
			List<Page> pages = _ShownPages(true);
			Page page = pages.Last();
			string title = pages.Select(p => p.Title).LastOrDefault(t => !string.IsNullOrEmpty(t));
			screen.AppendLine("== " + page.GetType().Name + (title == null ? "" : ": " + title) + (page.IsBusy ? " (busy)" : "") + " ==");
			foreach (Page shown in pages)
			{
				if (shown is FlyoutPage flyout)
					_Add(screen, flyout, "menu", flyout.IsPresented ? "open" : "closed");
				if (shown is IPageContainer<Page> container && !(shown is NavigationPage))
					foreach (Page tab in ((IElementController)shown).LogicalChildren.OfType<Page>())
						_Add(screen, new Tab(shown, tab), "tab", tab.Title + (tab == container.CurrentPage ? " (current)" : ""));
				foreach (ToolbarItem item in shown.ToolbarItems)
					_Add(screen, item, "toolbar", item.Text);
			}
			if (NavigationPage.GetHasNavigationBar(page) && NavigationPage.GetTitleView(page) is View titleView)
				_Walk(screen, titleView, false);
			foreach (Element child in _Children(page))
				_Walk(screen, child, false);
		}

		void _Walk(StringBuilder screen, Element element, bool inTappable)
		{
			// Only IsVisible hides a view here, with no layout consulted, so a view scrolled off
			// the screen or covered by another is still printed, unlike on a phone's display.
			if (element is VisualElement visual && !visual.IsVisible)
				return;
			bool tappable = element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any();
			switch (element)
			{
				case Label label when !tappable:
					if (!inTappable && !string.IsNullOrWhiteSpace(_Text(label)))
						screen.AppendLine(Indent + _Line(_Text(label)));
					return;
				case Entry entry: _Add(screen, entry, "entry", _Field(entry.Text, entry.Placeholder)); return;
				case Editor editor: _Add(screen, editor, "editor", _Field(editor.Text, editor.Placeholder)); return;
				case SearchBar search: _Add(screen, search, "search", _Field(search.Text, search.Placeholder)); return;
				case Button button: _Add(screen, button, "button", button.Text); return;
				case ImageButton button: _Add(screen, button, "image button", _Name(button)); return;
				case Switch toggle: _Add(screen, toggle, "switch", toggle.IsToggled ? "on" : "off"); return;
				case CheckBox box: _Add(screen, box, "checkbox", box.IsChecked ? "checked" : "unchecked"); return;
				case IxreVio.MobileCore.UserInterface.Views.SignaturePadView pad: _Add(screen, pad, "signature pad", pad.GetSignatureDrawPoints().Count == 0 ? "blank" : "signed"); return;
				case Picker picker:
					// Every choice is printed with its index, so pick N i can use it; a closed
					// picker on a phone shows only the selected choice.
					_Add(screen, picker, "picker", picker.Title + ": " + (_Selected(picker) ?? "(none)") + "  [" + string.Join(" | ", picker.Items.Select((t, i) => i + " " + t)) + "]");
					return;
				case DatePicker date: _Add(screen, date, "date", date.Date.ToString("yyyy-MM-dd")); return;
				case TimePicker time: _Add(screen, time, "time", time.Time.ToString(@"hh\:mm")); return;
				case ListView list: _PrintList(screen, list); return;
				case ItemsView items: _PrintList(screen, items); return;
				case Xamarin.Forms.Maps.Map map:
					screen.AppendLine(Indent + "map: " + map.Pins.Count + " pins" + string.Concat(map.Pins.Select(pin => " | " + pin.Label + " (" + pin.Position.Latitude + ", " + pin.Position.Longitude + ")")));
					return;
			}
			if (tappable)
			{
				string texts = string.Join(" ", _Texts(element));
				_Add(screen, element, "tap", texts.Length > 0 ? texts : _Name(element));
			}
			foreach (Element child in _Children(element))
				_Walk(screen, child, inTappable || tappable);
		}

		void _PrintList(StringBuilder screen, Element list)
		{
			var rows = new List<Row>();
			var lines = new List<string>();
			bool grouped = list is ListView groupedList ? groupedList.IsGroupingEnabled : list is GroupableItemsView view && view.IsGrouped;
			IEnumerable source = (list as ListView)?.ItemsSource ?? (list as ItemsView)?.ItemsSource ?? new object[0];
			int group = -1;
			// Every item gets a row line, including rows a phone's list would need scrolling to
			// reach; Android's list views make views only for the rows in sight.
			foreach (object entry in source)
			{
				if (entry == null)
					continue;
				group++;
				if (grouped)
					lines.Add(Indent + "-- " + _Line(_GroupTitle(list, entry)));
				int index = 0;
				foreach (object item in grouped ? (IEnumerable)entry : new[] { entry })
				{
					object content = _Content(list, item);
					rows.Add(new Row(group, index++, item, content));
					IEnumerable<string> texts = content is Cell cell ? _Texts(cell) : _Texts((Element)content);
					lines.Add(Indent + "  " + (rows.Count - 1) + ": " + _Line(string.Join(" | ", texts)));
				}
			}
			mRows[list] = rows;
			_Add(screen, list, "list", rows.Count + " rows");
			lines.ForEach(line => screen.AppendLine(line));
		}

		// A row's cell (list view) or view (collection view), made from the item template as the platform does.
		object _Content(Element list, object item)
		{
			Dictionary<object, object> contents = mItemContent.GetValue(list, l => new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
			// A new items source gets new cells, as the platform makes them afresh for it.
			object source = (object)(list as ListView)?.ItemsSource ?? (list as ItemsView)?.ItemsSource ?? (object)list;
			if (!mItemSource.TryGetValue(list, out object shown) || !ReferenceEquals(shown, source))
			{
				contents.Clear();
				mItemSource.AddOrUpdate(list, source);
			}
			if (contents.TryGetValue(item, out object content))
				return content;
			DataTemplate template = (list as ListView)?.ItemTemplate ?? (list as ItemsView)?.ItemTemplate;
			if (template is DataTemplateSelector selector)
				template = selector.SelectTemplate(item, list);
			content = template?.CreateContent() ?? (list is ListView ? new TextCell { Text = item.ToString() } : (object)new Label { Text = item.ToString() });
			var element = (Element)content;
			element.Parent = list;
			element.BindingContext = item;
			return contents[item] = content;
		}

		string _GroupTitle(Element list, object group)
		{
			if (list is ListView listView && listView.GroupHeaderTemplate != null)
				return string.Join(" | ", _Texts((Cell)_Content(new StackLayout { BindingContext = group }, group)));
			if (list is ListView { GroupDisplayBinding: Binding binding })
			{
				var probe = new Label { BindingContext = group };
				probe.SetBinding(Label.TextProperty, new Binding(binding.Path, BindingMode.OneWay, binding.Converter, binding.ConverterParameter, binding.StringFormat));
				return probe.Text;
			}
			return group.ToString();
		}

		void _PrintPopup(StringBuilder screen, object popup)
		{
			switch (popup)
			{
				case AlertArguments alert: screen.AppendLine("-- alert: " + _Line(alert.Title + ": " + alert.Message)); break;
				case ActionSheetArguments sheet: screen.AppendLine("-- action sheet: " + _Line(sheet.Title)); break;
				case PromptArguments prompt: screen.AppendLine("-- prompt: " + _Line(prompt.Title + ": " + prompt.Message) + " " + _Field(prompt.InitialValue, prompt.Placeholder)); break;
				case AlertDialog dialog:
					screen.AppendLine("-- dialog: " + _Line(dialog.Title + (dialog.Message == null ? "" : ": " + dialog.Message)) + (dialog is DatePickerDialog date ? " " + date.Date.ToString("yyyy-MM-dd") : ""));
					if (dialog.View != null)
						_WalkNative(screen, dialog.View);
					break;
				default: screen.AppendLine("-- dialog"); break;
			}
			List<string> options = _Options(popup);
			if (options.Count > 0)
				screen.AppendLine(Indent + "answer: " + string.Join(" | ", options.Select((o, i) => i + 1 + " " + o)));
		}

		// The answers an open popup takes, in order: its items, then its buttons.
		List<string> _Options(object popup)
		{
			switch (popup)
			{
				case AlertArguments alert: return new[] { alert.Accept, alert.Cancel }.Where(o => o != null).ToList();
				case ActionSheetArguments sheet: return new[] { sheet.Destruction }.Concat(sheet.Buttons ?? new string[0]).Append(sheet.Cancel).Where(o => o != null).ToList();
				case PromptArguments prompt: return new List<string> { prompt.Accept, prompt.Cancel };
				case AlertDialog dialog:
					var items = Enumerable.Range(0, dialog.Adapter?.Count ?? 0).Select(i => dialog.Adapter.GetItem(i)?.ToString());
					return items.Concat(_Buttons(dialog).Select(b => b.Text)).ToList();
				default: return new List<string>();
			}
		}

		static IEnumerable<Android.Widget.Button> _Buttons(AlertDialog dialog)
		{
			return new[] { Android.Content.DialogButtonType.Positive, Android.Content.DialogButtonType.Negative, Android.Content.DialogButtonType.Neutral }
				.Select(which => dialog.GetButton((int)which)).Where(b => b != null);
		}

		static NumberPicker _Wheel(NativeView view)
		{
			if (view is NumberPicker wheel)
				return wheel;
			var group = view as Android.Views.ViewGroup;
			return Enumerable.Range(0, group?.ChildCount ?? 0).Select(i => _Wheel(group.GetChildAt(i))).FirstOrDefault(w => w != null);
		}

		void _WalkNative(StringBuilder screen, NativeView view)
		{
			if (view.Visibility != Android.Views.ViewStates.Visible)
				return;
			switch (view)
			{
				case SignaturePadView pad: _Add(screen, pad, "signature pad", pad.IsBlank ? "blank" : "signed"); break;
				case NumberPicker wheel:
					string[] values = wheel.GetDisplayedValues() ?? new string[0];
					_Add(screen, wheel, "wheel", (wheel.Value < values.Length ? values[wheel.Value] : wheel.Value.ToString()) + "  [" + string.Join(" | ", values.Select((v, i) => i + " " + v)) + "]");
					return;
				case EditText edit: _Add(screen, edit, "entry", _Field(edit.Text, edit.Hint)); return;
				case Android.Widget.Button button: _Add(screen, button, "button", button.Text); return;
				case TextView text when text.Clickable: _Add(screen, text, "tap", text.Text); return;
				case TextView text:
					if (!string.IsNullOrWhiteSpace(text.Text))
						screen.AppendLine(Indent + _Line(text.Text));
					return;
			}
			if (view is Android.Views.ViewGroup group)
				for (int i = 0; i < group.ChildCount; i++)
					_WalkNative(screen, group.GetChildAt(i));
		}

		void _Add(StringBuilder screen, object target, string kind, string text)
		{
			mTargets.Add(target);
			bool disabled = target is VisualElement element && !element.IsEnabled;
			bool focused = target is VisualElement field && field.IsFocused;
			screen.AppendLine(("[" + mTargets.Count + "]").PadRight(Indent.Length) + kind + ": " + _Line(text) + (disabled ? " (disabled)" : "") + (focused ? " (focus)" : ""));
		}

		static IEnumerable<Element> _Children(Element element)
		{
			IEnumerable<Element> children = ((IElementController)element).LogicalChildren;
			return element is Grid ? children.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn) : children;
		}

		IEnumerable<string> _Texts(Cell cell)
		{
			IEnumerable<string> texts = cell switch
			{
				ViewCell view => view.View == null ? new string[0] : _Texts(view.View),
				TextCell text => new[] { text.Text, text.Detail },
				SwitchCell toggle => new[] { toggle.Text, toggle.On ? "on" : "off" },
				EntryCell entry => new[] { entry.Label, entry.Text },
				_ => new string[0]
			};
			return texts.Where(t => !string.IsNullOrWhiteSpace(t));
		}

		IEnumerable<string> _Texts(Element element)
		{
			if (element is VisualElement visual && !visual.IsVisible)
				return new string[0];
			string own = element switch
			{
				Label label => _Text(label),
				Button button => button.Text,
				Entry entry => entry.Text ?? entry.Placeholder,
				Editor editor => editor.Text,
				SearchBar search => search.Text ?? search.Placeholder,
				Switch toggle => toggle.IsToggled ? "on" : "off",
				Picker picker => _Selected(picker) ?? picker.Title,
				_ => null
			};
			IEnumerable<string> mine = string.IsNullOrWhiteSpace(own) ? new string[0] : new[] { own.Trim() };
			return mine.Concat(_Children(element).SelectMany(_Texts));
		}

		static string _Text(Label label) => label.FormattedText?.ToString() ?? label.Text;

		static string _Selected(Picker picker) => picker.SelectedIndex >= 0 && picker.SelectedIndex < picker.Items.Count ? picker.Items[picker.SelectedIndex] : null;

		static string _Field(string text, string placeholder) => string.IsNullOrEmpty(text) ? "(" + placeholder + ")" : text;

		static string _Line(string text) => (text ?? string.Empty).Replace("\r", "").Replace("\n", " / ");

		// What names a view without text: its automation id, else its image's file, else its type.
		static string _Name(Element element)
		{
			if (!string.IsNullOrEmpty(element.AutomationId))
				return element.AutomationId;
			string image = element switch
			{
				Image picture => (picture.Source as FileImageSource)?.File,
				ImageButton button => (button.Source as FileImageSource)?.File,
				_ => element.GetType().GetProperty("SvgFileName")?.GetValue(element) as string
			};
			return image ?? _Children(element).Select(_Name).FirstOrDefault(n => !n.StartsWith("(")) ?? "(" + element.GetType().Name + ")";
		}
	}
}
