namespace DradeZa.Quantum.UILib.BaseControl
{
    // DradeZa Namespaces
    using Drc;
    using Wpf.Framework;
    using Wpf.Framework.BusinessObjects;
    using Quantum.Core;

    //Base Namespaces
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Helpers;

    /// <summary>
    /// Interaction logic for ClockLabel.xaml
    /// </summary>
    public partial class StClockLabel : UserControl
    {
        /// <summary>
        /// Local PC clock, refreshed every second; it does not depend on the timing hardware.
        /// </summary>
        public StClockLabel()
        {
            InitializeComponent();

            // skip the UI init when we are in design mode
            if (DesignModeHelper.IsInDesignModeStatic)
                return;

            // DispatcherTimer ticks on the UI thread, so the label can be set directly in
            // Watch_Second.
            DispatcherTimer timer = new DispatcherTimer();

            // Add the method Watch_Second to the timer tick event.
            timer.Tick += new EventHandler(this.Watch_Second);

            timer.Interval = new TimeSpan(0, 0, 1);

            // Start the timer.
            timer.Start();
        }

        private void Watch_Second(object sender, EventArgs e)
        {
            var digitalTime = new StTime();
            digitalTime.Now();
            lblClock.Content = digitalTime.ToString("hh:mm:ss");
        }
    }
}
