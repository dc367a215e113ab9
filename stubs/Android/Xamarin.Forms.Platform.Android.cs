// Stands in for Xamarin.Forms' Android platform: Forms.Init, [assembly: ExportRenderer], FormsAppCompatActivity,
// the renderer base classes the code derives from, and Color.ToAndroid. Forms.Init runs PlatformInitializer (the
// device stand-in's headless platform services), then registers the renderers and [assembly: Dependency] classes as
// on a phone. LoadApplication keeps the app in FormsAppCompatActivity.CurrentApplication for a host to show.
using System;
using System.ComponentModel;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
	public static class Forms
	{
		public static Action<Context> PlatformInitializer { get; set; }

		public static bool IsInitialized { get; private set; }

		public static void Init(Context activity, Bundle bundle)
		{
			// Xamarin.Forms has no PlatformInitializer: its own Init installs the Android platform
			// services, while this stub leaves that to the hook and skips registration when none
			// were installed.
			PlatformInitializer?.Invoke(activity);
			// Registering reads the assemblies from the platform services, which the initializer installs.
			if (Device.PlatformServices != null)
				Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
			IsInitialized = true;
		}
	}

	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class ExportRendererAttribute : HandlerAttribute
	{
		public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
		{
		}
	}
}

namespace Xamarin.Forms.Platform.Android
{
	public class FormsAppCompatActivity : global::Android.App.Activity
	{
		bool mStarted;

		public static Application CurrentApplication { get; private set; }

		protected void LoadApplication(Application application)
		{
			// Xamarin.Forms' LoadApplication also builds the platform view for MainPage and sets
			// it as the activity's content view; this stub only records the application.
			Application.SetCurrentApplication(application);
			CurrentApplication = application;
		}

		protected internal override void OnStart()
		{
			base.OnStart();
			if (mStarted || CurrentApplication == null)
				return;
			mStarted = true;
			CurrentApplication.SendStart();
		}

		// Back goes to the app's pages first; only when none takes it does the activity close.
		public override void OnBackPressed()
		{
			if (CurrentApplication?.MainPage?.SendBackButtonPressed() != true)
				base.OnBackPressed();
		}
	}

	public static class ColorExtensions
	{
		public static global::Android.Graphics.Color ToAndroid(this Color color)
		{
			return new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
		}
	}

	public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
	{
		public ElementChangedEventArgs(TElement oldElement, TElement newElement)
		{
			OldElement = oldElement;
			NewElement = newElement;
		}

		public TElement OldElement { get; }

		public TElement NewElement { get; }
	}

	public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
	{
		public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
		{
		}
	}

	// What a host uses to attach an element to the renderer the registrar made for it.
	public interface IVisualElementRenderer : IRegisterable
	{
		VisualElement Element { get; }

		void SetElement(VisualElement element);
	}

	public abstract class VisualElementRenderer<TElement> : global::Android.Views.ViewGroup, IVisualElementRenderer where TElement : VisualElement
	{
		protected VisualElementRenderer(Context context) : base(context)
		{
		}

		public TElement Element { get; private set; }

		VisualElement IVisualElementRenderer.Element => Element;

		protected bool AutoPackage { get; set; } = true;

		void IVisualElementRenderer.SetElement(VisualElement element)
		{
			SetElement((TElement)element);
		}

		public void SetElement(TElement element)
		{
			TElement oldElement = Element;
			if (oldElement != null)
			{
				oldElement.PropertyChanged -= OnElementPropertyChanged;
				oldElement.FocusChangeRequested -= OnFocusChangeRequested;
			}
			Element = element;
			if (element != null)
			{
				element.PropertyChanged += OnElementPropertyChanged;
				element.FocusChangeRequested += OnFocusChangeRequested;
			}
			OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, element));
		}

		protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
		{
		}

		protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		protected virtual void OnFocusChangeRequested(object sender, VisualElement.FocusRequestArgs e)
		{
		}
	}

	public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
		where TView : View where TNativeView : global::Android.Views.View
	{
		protected ViewRenderer(Context context) : base(context)
		{
		}

		public TNativeView Control { get; private set; }

		protected virtual TNativeView CreateNativeControl()
		{
			return default;
		}

		// The stock renderers make their native view when the first element arrives.
		protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
		{
			if (e.NewElement != null && Control == null && CreateNativeControl() is TNativeView control)
				SetNativeControl(control);
		}

		protected void SetNativeControl(TNativeView control)
		{
			if (Control != null)
				RemoveView(Control);
			Control = control;
			AddView(control);
		}

		// As on Android, the native view goes with its renderer.
		protected override void Dispose(bool disposing)
		{
			if (disposing)
				Control?.Dispose();
			base.Dispose(disposing);
		}
	}

	public class EntryRenderer : ViewRenderer<Entry, FormsEditText>
	{
		public EntryRenderer(Context context) : base(context)
		{
		}

		protected override FormsEditText CreateNativeControl()
		{
			return new FormsEditText(Context);
		}
	}

	public class FormsEditText : global::Android.Widget.EditText
	{
		public FormsEditText(Context context) : base(context)
		{
		}
	}

	public class SearchBarRenderer : ViewRenderer<SearchBar, global::Android.Widget.SearchView>
	{
		public SearchBarRenderer(Context context) : base(context)
		{
		}

		protected override global::Android.Widget.SearchView CreateNativeControl()
		{
			return new global::Android.Widget.SearchView(Context);
		}
	}

	public class SwitchRenderer : ViewRenderer<Switch, global::Android.Widget.Switch>
	{
		public SwitchRenderer(Context context) : base(context)
		{
		}

		protected override global::Android.Widget.Switch CreateNativeControl()
		{
			return new global::Android.Widget.Switch(Context);
		}
	}

	public class ImageRenderer : ViewRenderer<Image, global::Android.Widget.ImageView>
	{
		public ImageRenderer(Context context) : base(context)
		{
		}

		protected override global::Android.Widget.ImageView CreateNativeControl()
		{
			return new global::Android.Widget.ImageView(Context);
		}
	}

	/// <summary>
	/// This stub makes no native control and does not implement IPickerRenderer, so it opens no
	/// dialog; Xamarin.Forms' PickerRenderer does both.
	/// </summary>
	public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
	{
		public PickerRenderer(Context context) : base(context)
		{
		}
	}

	public interface IPickerRenderer
	{
		void OnClick();
	}

	// A tap on the field opens its renderer's picker.
	public class PickerEditText : global::Android.Widget.EditText
	{
		public PickerEditText(Context context, IPickerRenderer pickerRenderer) : base(context)
		{
			Clickable = true;
			Click += (sender, args) => pickerRenderer.OnClick();
		}
	}

	/// <summary>
	/// Xamarin.Forms' ScrollViewRenderer is a scrolling native view that renders the ScrollView's
	/// content; this stub only records the element.
	/// </summary>
	public class ScrollViewRenderer : global::Android.Views.ViewGroup, IVisualElementRenderer
	{
		public ScrollViewRenderer(Context context) : base(context)
		{
		}

		public VisualElement Element { get; private set; }

		public void SetElement(VisualElement element)
		{
			VisualElement oldElement = Element;
			Element = element;
			OnElementChanged(new VisualElementChangedEventArgs(oldElement, element));
		}

		protected virtual void OnElementChanged(VisualElementChangedEventArgs e)
		{
		}
	}
}
