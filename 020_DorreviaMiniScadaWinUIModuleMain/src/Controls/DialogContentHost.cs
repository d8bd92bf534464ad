/*
 * Content control that frames dialog content and tells its template which button set to show.
 * ButtonsType is a dependency property, while OkCancelButtonsVisible and CloseButtonVisible are
 * plain properties computed from it. Its change callback therefore raises PropertyChanged for
 * both, so bindings on them refresh.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Dorrevia.MiniScada.WinUI.Module.Main.Controls
{
    public class DialogContentHost : ContentControl, INotifyPropertyChanged
    {
        public static readonly DependencyProperty ButtonStyleProperty =
            DependencyProperty.Register("ButtonStyle", typeof(Style), typeof(DialogContentHost), new PropertyMetadata(OnButtonStyleChanged));

        /// <summary>
        /// The OkCancel default makes OkCancelButtonsVisible true until another value is set.
        /// </summary>
        public static readonly DependencyProperty ButtonsTypeProperty =
            DependencyProperty.Register("ButtonsType", typeof(DialogContentHostButtonsType), typeof(DialogContentHost), new PropertyMetadata(DialogContentHostButtonsType.OkCancel, OnButtonsTypeChanged));

        public DialogContentHost()
        {
            this.DefaultStyleKey = typeof(DialogContentHost);
        }

        #region ButtonStyle

        private static void OnButtonStyleChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
        }

        public Style ButtonStyle
        {
            get { return (Style)this.GetValue(ButtonStyleProperty); }
            set { this.SetValue(ButtonStyleProperty, value); }
        }

        #endregion

        #region ButtonsType

        private static void OnButtonsTypeChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            DialogContentHost dialogContentHost = o as DialogContentHost;
            // The callback is static, so it forwards to the instance that raises the
            // notifications.
            dialogContentHost.NotifyButtonsTypeChanged();
        }

        public DialogContentHostButtonsType ButtonsType
        {
            get { return (DialogContentHostButtonsType)this.GetValue(ButtonsTypeProperty); }
            set { this.SetValue(ButtonsTypeProperty, value); }
        }

        /// <summary>
        /// OkCancelButtonsVisible.
        /// </summary>
        public bool OkCancelButtonsVisible
        {
            // False for every ButtonsType other than OkCancel, just as CloseButtonVisible is false
            // for everything but Close; at most one of the two is true.
            get { return this.ButtonsType == DialogContentHostButtonsType.OkCancel; }
        }

        public bool CloseButtonVisible
        {
            get { return this.ButtonsType == DialogContentHostButtonsType.Close; }
        }

        private void NotifyButtonsTypeChanged()
        {
            // Both names are raised together because one change can flip either; with no
            // subscribers nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs("OkCancelButtonsVisible"));
                this.PropertyChanged(this, new PropertyChangedEventArgs("CloseButtonVisible"));
            }
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
