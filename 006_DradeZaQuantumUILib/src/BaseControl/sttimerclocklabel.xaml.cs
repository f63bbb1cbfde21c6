/*
 * Shows the time of day as read from the timer device rather than from the PC clock. On Loaded,
 * PrepareTimer sets up rolling time IRollingTime25Now and subscribes to the end-of-period,
 * keep-alive and synchro events. Each end of period then writes the time into lblClock. A finished
 * synchro holds the rolling time and sets it up again, and Unloaded holds it and removes the
 * handlers. A lost keep-alive greys the label and shows dashes.
 */
namespace DradeZa.Quantum.UILib.BaseControl
{
    // DradeZa Namespaces
    using BaseView;
    using Helpers;
    using Quantum.Core;

    //Base Namespaces
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for StTimerClockLabel.xaml
    /// </summary>
    public partial class StTimerClockLabel : UserControl
    {
        /// <summary>
        /// Created only in PrepareTimer, and only when StTimerShell.NewTimer exists; the other
        /// handlers check the same condition before they use it.
        /// </summary>
        private TfRollingTime m_DayTime;

        public StTimerClockLabel()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In design mode the timer setup is skipped, and the label stays as the markup defines
            // it.
            if (DesignModeHelper.IsInDesignModeStatic)
                return;

            PrepareTimer();
        }

        #region Timer

        private void PrepareTimer()
        {
            if (StTimerShell.NewTimer != null)
            {
                m_DayTime = new TfRollingTime(StTimerShell.NewTimer, TfRollTimeID.IRollingTime25Now);
                m_DayTime.NewState(TfRtNewState.RtsFreeRunning, TfInputID.IDHchHSIC);
                m_DayTime.NewRollingTime(TfRtStartMode.RtmQuick,
                                         TfRtCountDirection.RtdUp,
                                         new Drc.StTime(2, "0.0", null),
                                         true,
                                         new Drc.StTime(2, "1.0", null),
                                         2,
                                         new TfOutputID[] { });

                // Each subscription here has a matching removal in UserControl_Unloaded.
                StTimerShell.NewTimer.OnRollingTimeEndPeriodUI += OnRollingTimeEndPeriod;
                GenericView.SynchroTimerView.OnSynchroDone += SynchroTimerView_OnSynchroDone;
                StTimerShell.NewTimer.OnKeepAliveUI += TimerOnKeepAliveUI;
                // The label starts greyed out if the timer isn't alive yet, and TimerOnKeepAliveUI
                // updates it later.
                lblClock.IsEnabled = StTimerShell.NewTimer.IsTimerAlive;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (StTimerShell.NewTimer != null)
            {
                // Holds the rolling time before the handlers are removed.
                m_DayTime.NewState(TfRtNewState.RtsHold, TfInputID.IDHchHSIC);

                StTimerShell.NewTimer.OnRollingTimeEndPeriodUI -= OnRollingTimeEndPeriod;
                StTimerShell.NewTimer.OnKeepAliveUI -= TimerOnKeepAliveUI;
                GenericView.SynchroTimerView.OnSynchroDone -= SynchroTimerView_OnSynchroDone;
            }
        }

        private void SynchroTimerView_OnSynchroDone()
        {
            if (StTimerShell.NewTimer != null)
            {
                // Holds the rolling time, then loads it again with the same settings that
                // PrepareTimer uses.
                m_DayTime.NewState(TfRtNewState.RtsHold, TfInputID.IDHchHSIC);
                m_DayTime.NewRollingTime(TfRtStartMode.RtmQuick,
                                         TfRtCountDirection.RtdUp,
                                         new Drc.StTime(2, "0.0", null),
                                         true,
                                         new Drc.StTime(2, "1.0", null),
                                         2,
                                         new TfOutputID[] { });
            }
        }

        private void OnRollingTimeEndPeriod(object Sender, TfRollingTimeEndPeriodEventArgs EndPeriodInfo)
        {
            // The end-of-period event is raised for any rolling time on the timer, so only
            // IRollingTime25Now updates the label.
            if (EndPeriodInfo.RollingTimeId == TfRollTimeID.IRollingTime25Now)
            {
                var newTime = $"{EndPeriodInfo.RollingTimeValue.As24HoursDay.ToDateTime():HH:mm:ss}";
                // A value that formats to exactly 00:00:00 in 24-hour form is skipped, so the
                // label keeps its previous text.
                if (newTime != "00:00:00")
                    lblClock.Content = newTime;
            }
        }

        private void TimerOnKeepAliveUI(object Sender, TfKeepAliveEventArgs KeepAliveInfo)
        {
            this.lblClock.IsEnabled = KeepAliveInfo.IsAlive;
            // While the timer is down, the label shows dashes instead of an old time.
            if (!KeepAliveInfo.IsAlive)
                lblClock.Content = "--:--.--";
        }

        #endregion
    }
}
