namespace Dorrevia.MiniScada.WinUI
{
    using System;
    using System.Windows;

    /// <summary>
    /// The splash screen: a picture alone, shown while the core data loads. It raises
    /// ApplicationStart once the picture is on screen.
    /// </summary>
    public partial class SplashScreenPictureOnly : Window
    {
        public SplashScreenPictureOnly()
        {
            this.InitializeComponent();
        }

        public event EventHandler ApplicationStart;

        protected override void OnContentRendered(EventArgs e)
        {
            base.OnContentRendered(e);

            EventHandler handler = this.ApplicationStart;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
