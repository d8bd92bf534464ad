/*
 * Base window for modal dialogs. It takes its title from an attached DialogInfo and closes itself
 * when the data context's DialogResult changes or when Escape is pressed. Once the native window
 * exists it strips the minimize and maximize buttons, and after the first render it moves focus to
 * a chosen element. The DialogResult link runs through a value observer bound to
 * DataContext.DialogResult, so replacing the data context later still drives closing.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interop;
using Dorrevia.Framework.Wpf;
using Dorrevia.MiniScada.WinUI.Common.Interfaces;
using Infragistics.Windows.Ribbon;


namespace Dorrevia.MiniScada.WinUI.Module.Main.Controls
{
    /// <summary>
    /// Dialog.
    /// </summary>
    public class Dialog : XamRibbonWindow, IWindow
    {
        #region Fields

        /// <summary>
        /// Title source: the constructor binds Title one way to its DialogTitle, so a dialog
        /// without a DialogInfo gets no title from that binding.
        /// </summary>
        public static readonly DependencyProperty DialogInfoProperty =
            DependencyProperty.Register("DialogInfo", typeof(DialogInfo), typeof(Dialog), new PropertyMetadata(null));

        public static readonly DependencyProperty DefaultFocusedElementProperty =
            DependencyProperty.Register("DefaultFocusedElement", typeof(UIElement), typeof(Dialog), new PropertyMetadata(null));

        /// <summary>
        /// Watches DataContext.DialogResult through a binding, which keeps working after the data
        /// context is replaced; its ValueChanged event feeds the window's own DialogResult.
        /// </summary>
        private readonly BindableValueObserver<bool?> _dialogResultObserver;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="Dialog"/> class.
        /// </summary>
        public Dialog()
        {
            this.DefaultStyleKey = typeof(Dialog);

            this.SetBinding(TitleProperty, new Binding("DialogInfo.DialogTitle") { Source = this, Mode = BindingMode.OneWay });

            this._dialogResultObserver = new BindableValueObserver<bool?>();
            this._dialogResultObserver.SetValueBinding(new Binding("DataContext.DialogResult") { Source = this });
            this._dialogResultObserver.ValueChanged += new EventHandler(this.ViewModel_DialogResultChanged);

            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            this.ContentRendered += new EventHandler(this.Dialog_ContentRendered);
        }

        public DialogInfo DialogInfo
        {
            get { return (DialogInfo)this.GetValue(DialogInfoProperty); }
            set { this.SetValue(DialogInfoProperty, value); }
        }

        public UIElement DefaultFocusedElement
        {
            get { return (UIElement)this.GetValue(DefaultFocusedElementProperty); }
            set { this.SetValue(DefaultFocusedElementProperty, value); }
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // The window handle exists only from this point on, which is why the style change
            // happens here and not in the constructor.
            IntPtr handle = new WindowInteropHelper(this).Handle;
            int inBits = UnsafeNativeMethods.GetWindowLong(handle, UnsafeNativeMethods.GWL_STYLE);
            // Clears only the maximize and minimize box bits and keeps every other style bit as it
            // was read.
            int orBits = inBits & ~((int)UnsafeNativeMethods.WindowStyles.WS_MAXIMIZEBOX) & ~((int)UnsafeNativeMethods.WindowStyles.WS_MINIMIZEBOX);
            int result = UnsafeNativeMethods.SetWindowLong(handle, UnsafeNativeMethods.GWL_STYLE, orBits);
            if (result == 0)
            {
                // The parameterless Win32Exception picks up the last Win32 error code.
                throw new Win32Exception();
            }
        }

        protected virtual void FocusDefaultElement()
        {
            if (this.DefaultFocusedElement != null)
            {
                this.DefaultFocusedElement.Focus();
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);

            if (e != null && e.Key == Key.Escape)
            {
                // Handled in the tunneling preview so child controls don't also act on Escape;
                // setting DialogResult to false closes a dialog shown with ShowDialog.
                e.Handled = true;
                this.DialogResult = false;
            }
        }

        private void Dialog_ContentRendered(object sender, EventArgs e)
        {
            // Unsubscribes first, so focus is set after the first render only and not on every
            // later one.
            this.ContentRendered -= new EventHandler(this.Dialog_ContentRendered);
            this.FocusDefaultElement();
        }

        private void ViewModel_DialogResultChanged(object sender, EventArgs e)
        {
            // Copies the observed value into Window.DialogResult, so a view model ends the dialog
            // by setting its own DialogResult.
            this.DialogResult = this._dialogResultObserver.Value;
        }
        #region Implementation of IWindow

        /// <summary>
        /// Window
        /// </summary>
        public Window Window
        {
            get { return this; }
        }

        /// <summary>
        /// Close
        /// </summary>
        void IWindow.Close()
        {
            this.Close();
        }

        #endregion
    }
}
