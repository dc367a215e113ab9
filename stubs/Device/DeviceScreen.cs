// Stands in for the phone: it starts the activity that the app's Droid assembly marks MainLauncher, as Android's
// launcher does, installs the headless platform services when Forms.Init asks for them, keeps the renderers that the
// app registers attached to the elements on screen, sends pages Appearing/Disappearing as the platform would, and
// takes a person's input (tap, type, pick, toggle, item, scan, back, answer, wait). After each command it lets the
// app's work settle and returns the screen as text (see DeviceScreen.Print.cs). One device per process: Android and
// Xamarin.Forms keep their state in statics.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Android.Widget;
using ScanditBarcodePicker.Android;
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
		public const string DefaultApp = "IxreVio.Tims.Droid";

		// Commands come at a person's pace: no two within this time.
		static readonly TimeSpan Pace = TimeSpan.FromMilliseconds(550);
		static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(300);

		readonly MainThread mMain = new MainThread();
		readonly HttpWatch mHttp = new HttpWatch();
		readonly List<object> mPopups = new List<object>();
		readonly List<string> mErrors = new List<string>();
		readonly Dictionary<VisualElement, IVisualElementRenderer> mRenderers = new Dictionary<VisualElement, IVisualElementRenderer>();
		List<Page> mAppeared = new List<Page>();
		VisualElement mFocused;
		DateTime mLastCommand;

		class DeviceException : Exception
		{
			public DeviceException(string message) : base(message)
			{
			}
		}

		#region Start and commands

		// Turns the phone on and starts the app: dataDir becomes HOME, its Documents folder the app's data folder.
		public string Start(string dataDir = "device-data", string appPath = null)
		{
			dataDir = Path.GetFullPath(dataDir);
			Directory.CreateDirectory(Path.Combine(dataDir, "Documents"));
			Environment.SetEnvironmentVariable("HOME", dataDir);
			Assembly app = appPath == null ? Assembly.Load(DefaultApp) : Assembly.LoadFrom(Path.GetFullPath(appPath));
			Type[] types;
			try { types = app.GetTypes(); }
			catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
			Type launcher = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
				?? throw new InvalidOperationException("No activity with MainLauncher = true in " + app.GetName().Name);

			DiagnosticListener.AllListeners.Subscribe(mHttp);
			mMain.Crashed += _Crash;
			mMain.Invoke(() =>
			{
				Forms.PlatformInitializer = context => HeadlessPlatform.Install(mMain, app);
				MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => _Open(args));
				MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => _Open(args));
				MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => _Open(args));
				return 0;
			});
			try
			{
				mMain.Invoke(() =>
				{
					Android.App.Application.Context.StartActivity(launcher);
					return 0;
				});
			}
			catch (Exception e)
			{
				_Crash(e);
			}
			_Settle(Quiet, TimeSpan.FromSeconds(30));
			return _Screen();
		}

		// Runs one command line and returns the screen after it; a command the device can't carry out is told
		// on a first line starting with "??".
		public string Execute(string command)
		{
			string[] parts = command.Trim().Split(' ', 2);
			string verb = parts[0].ToLowerInvariant(), rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
			TimeSpan since = DateTime.UtcNow - mLastCommand;
			if (since < Pace)
				Thread.Sleep(Pace - since);
			string message = null;
			try
			{
				message = mMain.Invoke(() => _Run(verb, rest));
			}
			catch (DeviceException e)
			{
				message = e.Message;
			}
			catch (Exception e)
			{
				_Crash(e);
			}
			mLastCommand = DateTime.UtcNow;
			if (verb == "wait")
				_Settle(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(int.TryParse(rest, out int seconds) ? seconds : 30));
			else
				_Settle(Quiet, TimeSpan.FromSeconds(10));
			return (message == null ? "" : "?? " + message + Environment.NewLine) + _Screen();
		}

		string _Screen()
		{
			try
			{
				return mMain.Invoke(_Render);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("[device] " + e);
				return "!! the device could not draw the screen: " + e.Message + Environment.NewLine;
			}
		}

		string _Run(string verb, string rest)
		{
			string[] args = rest.Split(' ', 2);
			string text = args.Length > 1 ? args[1] : string.Empty;
			switch (verb)
			{
				case "tap": return _Tap(_Target(args[0]));
				case "type": return _Type(_Target(args[0]), text);
				case "pick": return _Pick(_Target(args[0]), text);
				case "toggle": return _Toggle(_Target(args[0]));
				case "item": return _Item(_Target(args[0]), text);
				case "scan": return _Scan(rest);
				case "back": return _Back();
				case "answer": return _Answer(rest);
				case "wait": return null;
				default: return "unknown command: " + verb + " (tap N, type N text, pick N i, toggle N, item N i [k], scan CODE, back, answer TEXT, wait, quit)";
			}
		}

		object _Target(string number)
		{
			if (!int.TryParse(number, out int n) || n < 1 || n > mTargets.Count)
				throw new DeviceException("no element " + number + " on the screen");
			if (mTargets[n - 1] is VisualElement element && !element.IsEnabled)
				throw new DeviceException(number + " is disabled");
			return mTargets[n - 1];
		}

		string _Tap(object target)
		{
			switch (target)
			{
				case ToolbarItem item when !item.IsEnabled: return "that is disabled";
				case ToolbarItem item: ((IMenuItemController)item).Activate(); break;
				case Button button: button.SendClicked(); break;
				case ImageButton button: button.SendClicked(); break;
				case Switch _:
				case CheckBox _: return _Toggle(target);
				case FlyoutPage flyout: flyout.IsPresented = !flyout.IsPresented; break;
				case Tab tab when tab.Owner is TabbedPage tabbed: tabbed.CurrentPage = tab.Page; break;
				case Tab tab when tab.Owner is CarouselPage carousel: carousel.CurrentPage = (ContentPage)tab.Page; break;
				case ListView _:
				case ItemsView _: return "a list: tap a row with item N i";
				case View view when view.GestureRecognizers.OfType<TapGestureRecognizer>().Any():
					foreach (TapGestureRecognizer tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
						tap.SendTapped(view);
					break;
				case VisualElement field: field.Focus(); break;
				case SignaturePadView pad: pad.LoadPoints(new[] { new Android.Graphics.PointF(10, 40), new Android.Graphics.PointF(60, 10), new Android.Graphics.PointF(120, 45) }); break;
				case NativeView view: if (!view.CallOnClick()) return "nothing happens"; break;
				default: return "that can't be tapped";
			}
			return null;
		}

		// Typing is a tap into the field, the text in place of what it held, then the keyboard's Enter.
		string _Type(object target, string text)
		{
			switch (target)
			{
				case Entry entry: entry.Focus(); entry.Text = text; entry.SendCompleted(); break;
				case Editor editor: editor.Focus(); editor.Text = text; editor.SendCompleted(); break;
				case SearchBar search: search.Focus(); search.Text = text; search.OnSearchButtonPressed(); break;
				case DatePicker date: date.Date = DateTime.Parse(text, CultureInfo.InvariantCulture); break;
				case TimePicker time: time.Time = TimeSpan.Parse(text, CultureInfo.InvariantCulture); break;
				case Picker _: return _Pick(target, text);
				case EditText edit: edit.Text = text; break;
				default: return "that takes no text";
			}
			return null;
		}

		string _Pick(object target, string choice)
		{
			switch (target)
			{
				case Picker picker:
					int index = int.TryParse(choice, out int i) ? i : picker.Items.IndexOf(choice);
					if (index < 0 || index >= picker.Items.Count)
						return "no choice " + choice + " in the picker";
					// A picker whose renderer has its own dialog is picked through it, as a person would.
					if (mRenderers.TryGetValue(picker, out IVisualElementRenderer renderer) && renderer is IPickerRenderer opener)
					{
						opener.OnClick();
						var dialog = Dialog.Showing.LastOrDefault() as AlertDialog;
						if (dialog != null && _Wheel(dialog.View) is NumberPicker shown)
						{
							shown.Value = index;
							dialog.GetButton((int)Android.Content.DialogButtonType.Positive).CallOnClick();
							return null;
						}
					}
					picker.SelectedIndex = index;
					return null;
				case NumberPicker wheel when int.TryParse(choice, out int value):
					wheel.Value = value;
					return null;
				default: return "that is no picker";
			}
		}

		string _Toggle(object target)
		{
			switch (target)
			{
				case Switch toggle: toggle.IsToggled = !toggle.IsToggled; return null;
				case CheckBox box: box.IsChecked = !box.IsChecked; return null;
				default: return "that is no switch";
			}
		}

		string _Item(object target, string index)
		{
			if (!mRows.TryGetValue(target, out List<Row> rows))
				return "that is no list";
			string[] numbers = index.Split(' ');
			if (!int.TryParse(numbers[0], out int i) || i < 0 || i >= rows.Count)
				return "no row " + index + " in the list";
			Row row = rows[i];
			// A finger on a row whose view takes taps (e.g. a ListViewGrid) reaches that view, not the list; a second
			// number picks another of the row's views that take taps (its own button), in reading order.
			int nth = numbers.Length > 1 && int.TryParse(numbers[1], out int n) ? n : 0;
			if (target is ListView && _Tapped((row.Content as ViewCell)?.View, nth))
				return null;
			switch (target)
			{
				case ListView list when list.IsGroupingEnabled: list.NotifyRowTapped(row.Group, row.Index, (Cell)row.Content); break;
				case ListView list: list.NotifyRowTapped(row.Index, (Cell)row.Content); break;
				case SelectableItemsView items when items.SelectionMode != SelectionMode.None: items.SelectedItem = row.Item; break;
				default: _Tapped((View)row.Content, nth); break;
			}
			return null;
		}

		// The outermost view of the row that takes taps gets the finger.
		static bool _Tapped(View row, int nth = 0)
		{
			var views = new List<Element> { row };
			for (int i = 0; i < views.Count && views[i] != null; i++)
			{
				if (views[i] is View view && view.IsVisible && view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() is var taps && taps.Count > 0 && nth-- == 0)
				{
					foreach (TapGestureRecognizer tap in taps)
						tap.SendTapped(view);
					return true;
				}
				views.AddRange(_Children(views[i]));
			}
			return false;
		}

		// A code before the camera goes to the scanning picker; with none scanning, the external (keyboard) scanner
		// types it into the focused field and presses Enter, which is what the app's Bluetooth-scanner path awaits.
		string _Scan(string code)
		{
			if (BarcodePicker.Feed(code))
				return null;
			if (!mTargets.Contains(mFocused))
				return "nothing took the scan: no camera scanner is scanning and no field has the focus";
			return _Type(mFocused, code);
		}

		string _Back()
		{
			object popup = _TopPopup();
			Activity activity = Android.App.Application.CurrentActivity;
			switch (popup)
			{
				case AlertArguments alert: _Close(alert, () => alert.SetResult(false)); return null;
				case ActionSheetArguments sheet: _Close(sheet, () => sheet.SetResult(null)); return null;
				case PromptArguments prompt: _Close(prompt, () => prompt.SetResult(null)); return null;
				case AlertDialog dialog when !dialog.Cancelable: return "the dialog stays until it is answered";
				case Dialog dialog: dialog.Cancel(); return null;
			}
			if (activity == null)
				return "no app is running";
			if (activity is FormsAppCompatActivity)
			{
				Page top = _App.MainPage?.Navigation.ModalStack.LastOrDefault();
				FlyoutPage flyout = _ShownPages(true).OfType<FlyoutPage>().LastOrDefault(f => f.IsPresented);
				if (flyout != null)
				{
					flyout.IsPresented = false;
					return null;
				}
				if (top != null)
				{
					top.SendBackButtonPressed();
					return null;
				}
			}
			activity.OnBackPressed();
			return null;
		}

		string _Answer(string text)
		{
			object popup = _TopPopup();
			if (popup == null)
				return "nothing to answer";
			List<string> options = _Options(popup);
			int chosen = options.FindIndex(o => string.Equals(o, text, StringComparison.OrdinalIgnoreCase));
			if (chosen < 0 && !(popup is PromptArguments) && int.TryParse(text, out int number) && number >= 1 && number <= options.Count)
				chosen = number - 1;
			switch (popup)
			{
				case PromptArguments prompt:
					_Close(prompt, () => prompt.SetResult(chosen == 1 ? null : chosen == 0 ? prompt.InitialValue ?? string.Empty : text));
					return null;
				case DatePickerDialog date when DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day):
					date.UpdateDate(day.Year, day.Month - 1, day.Day);
					date.GetButton((int)Android.Content.DialogButtonType.Positive).CallOnClick();
					return null;
				case AlertDialog dialog when _Wheel(dialog.View) is NumberPicker wheel && Array.IndexOf(wheel.GetDisplayedValues() ?? new string[0], text) >= 0:
					wheel.Value = Array.IndexOf(wheel.GetDisplayedValues(), text);
					dialog.GetButton((int)Android.Content.DialogButtonType.Positive)?.CallOnClick();
					return null;
			}
			if (chosen < 0)
				return "no answer " + text + " (answer with: " + string.Join(", ", options) + ")";
			switch (popup)
			{
				case AlertArguments alert: _Close(alert, () => alert.SetResult(alert.Accept != null && chosen == 0)); break;
				case ActionSheetArguments sheet: _Close(sheet, () => sheet.SetResult(options[chosen])); break;
				case AlertDialog dialog:
					int items = dialog.Adapter?.Count ?? 0;
					if (chosen < items)
						dialog.ClickItem(chosen);
					else
						_Buttons(dialog).ElementAt(chosen - items).CallOnClick();
					break;
			}
			return null;
		}

		#endregion

		#region Platform

		Xamarin.Forms.Application _App => FormsAppCompatActivity.CurrentApplication;

		void _Open(object popup)
		{
			lock (mPopups)
				mPopups.Add(popup);
		}

		void _Close(object popup, Action answer)
		{
			lock (mPopups)
				mPopups.Remove(popup);
			answer();
		}

		object _TopPopup()
		{
			lock (mPopups)
				return mPopups.LastOrDefault();
		}

		void _Crash(Exception e)
		{
			Console.Error.WriteLine("[device] unhandled: " + e);
			lock (mErrors)
				mErrors.Add(e.GetType().Name + ": " + e.Message);
		}

		// Lets the app finish what it is doing: the main thread is quiet, no HTTP request is out, no loading box is
		// up (unless a dialog waits for an answer), and the platform has nothing left to do for the screen.
		void _Settle(TimeSpan quiet, TimeSpan max)
		{
			DateTime end = DateTime.UtcNow + max;
			while (DateTime.UtcNow < end)
			{
				Thread.Sleep(10);
				if (!mMain.IsQuiet(quiet) || !mHttp.IsQuiet(quiet))
					continue;
				if (DialogBoard.LoadingText != null && _TopPopup() == null && Dialog.Showing.Count == 0)
					continue;
				bool changed;
				try { changed = mMain.Invoke(_Sync); }
				catch (Exception e) { _Crash(e); return; }
				if (!changed)
					return;
			}
		}

		// What the platform does between frames: Android's dialogs listed, pages sent Appearing/Disappearing as they
		// come and go, each new page laid out on the screen, and renderers made for the app's elements.
		bool _Sync()
		{
			bool changed = false;
			lock (mPopups)
			{
				changed |= mPopups.RemoveAll(p => p is Dialog d && !d.IsShowing) > 0;
				foreach (Dialog dialog in Dialog.Showing.Where(d => !mPopups.Contains(d)).ToList())
				{
					mPopups.Add(dialog);
					changed = true;
				}
			}
			Activity host = Android.App.Application.Activities.LastOrDefault(a => a is FormsAppCompatActivity);
			if (_App?.MainPage == null || host == null)
				return changed;
			if (Android.App.Application.CurrentActivity == host)
			{
				List<Page> shown = _ShownPages(false);
				foreach (Page page in mAppeared.Except(shown).Reverse().ToList())
					page.SendDisappearing();
				foreach (Page page in shown.Except(mAppeared).ToList())
				{
					if (page.Width <= 0)
						page.Layout(new Rectangle(Point.Zero, HeadlessPlatform.Screen));
					page.SendAppearing();
				}
				changed |= !shown.SequenceEqual(mAppeared);
				mAppeared = shown;
			}

			var live = new HashSet<VisualElement>();
			foreach (Page page in _LivePages(_App.MainPage).Concat(_App.MainPage.Navigation.ModalStack.SelectMany(_LivePages)))
			{
				live.Add(page);
				_Collect(page, live);
			}
			foreach (VisualElement element in live.Where(e => !mRenderers.ContainsKey(e)).ToList())
			{
				// What a renderer's arrival tells the element; a page then sends the alerts it held back.
				element.IsPlatformEnabled = true;
				element.FocusChangeRequested += (sender, args) => args.Result = _Focus(element, args.Focus);
				IVisualElementRenderer renderer = element is Page ? null : Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, host);
				mRenderers[element] = renderer;
				renderer?.SetElement(element);
				changed |= renderer != null;
			}
			foreach (VisualElement gone in mRenderers.Keys.Where(e => !live.Contains(e)).ToList())
			{
				(mRenderers[gone] as IDisposable)?.Dispose();
				mRenderers.Remove(gone);
			}
			return changed;
		}

		bool _Focus(VisualElement element, bool focus)
		{
			if (focus && mFocused != null && mFocused != element)
				mFocused.SetValue(VisualElement.IsFocusedPropertyKey, false);
			element.SetValue(VisualElement.IsFocusedPropertyKey, focus);
			mFocused = focus ? element : mFocused == element ? null : mFocused;
			return true;
		}

		// The pages on screen, outermost first: the top modal page or the main page, then the page each container
		// shows. For Appearing, a flyout page shows both its flyout and its detail.
		List<Page> _ShownPages(bool display)
		{
			var pages = new List<Page>();
			var next = new Queue<Page>(new[] { _App.MainPage.Navigation.ModalStack.LastOrDefault() ?? _App.MainPage });
			while (next.Count > 0)
			{
				Page page = next.Dequeue();
				if (page == null)
					continue;
				pages.Add(page);
				if (page is FlyoutPage flyout)
				{
					if (!display || flyout.IsPresented)
						next.Enqueue(flyout.Flyout);
					if (!display || !flyout.IsPresented)
						next.Enqueue(flyout.Detail);
				}
				else if (page is IPageContainer<Page> container)
					next.Enqueue(container.CurrentPage);
			}
			return pages;
		}

		// Every page the platform keeps (and so keeps renderers for): the navigation stacks, flyouts, tabs.
		static IEnumerable<Page> _LivePages(Page page)
		{
			IEnumerable<Page> inner = page is NavigationPage navigation ? navigation.Navigation.NavigationStack
				: page is FlyoutPage flyout ? new[] { flyout.Flyout, flyout.Detail }
				: ((IElementController)page).LogicalChildren.OfType<Page>();
			return new[] { page }.Concat(inner.Where(p => p != null).SelectMany(_LivePages));
		}

		void _Collect(Element element, HashSet<VisualElement> live)
		{
			if (element == null)
				return;
			if (element is VisualElement visual && !(element is Page))
				live.Add(visual);
			foreach (Element child in ((IElementController)element).LogicalChildren.Where(c => !(c is Page)))
				_Collect(child, live);
			if (mItemContent.TryGetValue(element, out Dictionary<object, object> contents))
				foreach (object content in contents.Values)
					_Collect(content is ViewCell cell ? cell.View : content as Element, live);
		}

		#endregion

		// Counts the HTTP requests out (HttpClient reports each on its diagnostic listener).
		sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
		{
			int mInFlight;
			long mLast;

			// No request out, and none came back (its answer still on its way to the main thread) for the given time.
			public bool IsQuiet(TimeSpan quiet) => Volatile.Read(ref mInFlight) == 0 && DateTime.UtcNow.Ticks - Interlocked.Read(ref mLast) >= quiet.Ticks;

			public void OnNext(DiagnosticListener listener)
			{
				if (listener.Name == "HttpHandlerDiagnosticListener")
					listener.Subscribe(this, name => name.StartsWith("System.Net.Http.HttpRequestOut"));
			}

			public void OnNext(KeyValuePair<string, object> value)
			{
				if (value.Key.EndsWith(".Start"))
					Interlocked.Increment(ref mInFlight);
				else if (value.Key.EndsWith(".Stop"))
					Interlocked.Decrement(ref mInFlight);
				Interlocked.Exchange(ref mLast, DateTime.UtcNow.Ticks);
			}

			public void OnCompleted()
			{
			}

			public void OnError(Exception error)
			{
			}
		}
	}
}
