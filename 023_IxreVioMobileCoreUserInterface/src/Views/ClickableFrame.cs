/*
 * Makes a Frame tappable. A tap first clears focus from a named view and then runs a parameterless
 * command. The names come from UnfocusViewNames and are resolved at tap time against the frame's
 * Parent, so the views need not exist when the names are assigned. The tap handler is static and
 * reads all state from the sender, so each frame's own property values decide what happens. The
 * constructor also turns the frame's shadow off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Xamarin.Forms;
using GalaSoft.MvvmLight.Command;
using IxreVio.MobileCore.ViewModels;

namespace IxreVio.MobileCore.UserInterface.Views
{
    /// <summary>
    /// A tappable frame
    /// </summary>
    public class ClickableFrame : Frame
    {
        #region Properties

        /// <summary>
        /// Command to execute when this control gets clicked
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command),
                                    typeof(TimsRelayCommand),
                                    typeof(ClickableFrame),
                                    null,
                                    BindingMode.TwoWay, propertyChanged: _CommandChanged);

        /// <summary>
        /// Names of controls to un-focus
        /// </summary>
        public static readonly BindableProperty UnfocusViewNamesProperty =
            BindableProperty.Create(nameof(UnfocusViewNames),
                                    typeof(string[]),
                                    typeof(ClickableFrame),
                                    null,
                                    BindingMode.TwoWay, propertyChanged: _UnfocusViewNamesChanged);

        /// <summary>
        /// Typed as TimsRelayCommand. The tap handler calls CanExecute and Execute with null, so
        /// any parameter the command takes arrives as null.
        /// </summary>
        public TimsRelayCommand Command
        {
            get
            {
                return (TimsRelayCommand)GetValue(CommandProperty);
            }

            set
            {
                SetValue(CommandProperty, value);
            }
        }

        /// <summary>
        /// Declared as IEnumerable but backed by a string[] bindable property. The getter casts to
        /// string[], and the tap handler only uses the value when it is an array of strings.
        /// </summary>
        public IEnumerable UnfocusViewNames
        {
            get
            {
                return (string[])GetValue(UnfocusViewNamesProperty);
            }

            set
            {
                SetValue(UnfocusViewNamesProperty, value);
            }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public ClickableFrame()
            : base()
        {
            HasShadow = false;
            TapGestureRecognizer tapGesture = new TapGestureRecognizer();
            tapGesture.Tapped += _OnItemTapped;
            GestureRecognizers.Add(tapGesture);
        }

        #endregion Constructor

        #region Instance Methods

        /// <summary>
        /// Writes newValue back through the typed setter after it has been stored. Bindables that
        /// are not a ClickableFrame are ignored.
        /// </summary>
        private static void _CommandChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ClickableFrame view = bindable as ClickableFrame;
            if (view != null)
            {
                view.Command = newValue as TimsRelayCommand;
            }
        }

        /// <summary>
        /// Order matters here: unfocusing runs before the command, so a focused view named in the
        /// list has already lost focus when the command executes.
        /// </summary>
        private static void _OnItemTapped(object sender, EventArgs eventArgs)
        {
            ClickableFrame contentView = sender as ClickableFrame;

            if (contentView != null)
            {
                // un-focus other controls.
                string[] unfocusViewNames = contentView.UnfocusViewNames as string[];
                if (unfocusViewNames != null)
                {
                    foreach (var viewName in unfocusViewNames)
                    {
                        // Names are looked up from the frame's Parent, not from the frame itself.
                        // Listed views must therefore be findable by name from that parent.
                        var theView = contentView.Parent.FindByName<View>(viewName);
                        if (theView?.IsFocused == true)
                        {
                            theView.Unfocus();
                            // Only the first focused view in list order is unfocused. Names after
                            // it are not checked.
                            break;
                        }
                    }
                }

                // execute click handler
                if (contentView.Command?.CanExecute(null) == true)
                {
                    contentView.Command.Execute(null);
                }
            }
        }

        /// <summary>
        /// Same pattern as _CommandChanged. A newValue that is not a string[] is written back as
        /// null.
        /// </summary>
        private static void _UnfocusViewNamesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ClickableFrame view = bindable as ClickableFrame;
            if (view != null)
            {
                view.UnfocusViewNames = newValue as string[];
            }
        }

        #endregion Instance Methods
    }
}
