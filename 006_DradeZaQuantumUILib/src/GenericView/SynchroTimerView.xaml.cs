/*
 * Synchronizes the shared timer in one of four ways: at once, at a typed time, on the next pulse
 * of a chosen input, or from GPS time plus a UTC offset. Each request goes through the cached
 * Synchro object and subscribes Synchro_OnTimerSynchronized. That handler removes itself, prints
 * the result, stops the armed-button animations and raises the static OnSynchroDone through
 * DrcApp.Task. The pulse and GPS buttons switch between arming and cancelling through one
 * WaitingForPulse flag. Between Loaded and Unloaded, the GPS clock text follows the timer's
 * OnNewGpsTimeUI event.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DradeZa.Drc;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseControl;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.UILib.ExtensionMethod;

namespace DradeZa.Quantum.UILib.GenericView
{
    public partial class SynchroTimerView : StUserControl
    {
        private TfSynchronization m_Synchro;
        /// <summary>
        /// Static and read only in the constructor, so a change shows or hides the GPS part only on
        /// views created afterwards.
        /// </summary>
        private static bool m_GpsSynchroDisplay = true;

        /// <summary>
        /// Created on first access and then cached, so it stays tied to whichever
        /// StTimerShell.NewTimer existed at that moment.
        /// </summary>
        public TfSynchronization Synchro => m_Synchro ?? (m_Synchro = new TfSynchronization(StTimerShell.NewTimer));

        public static bool GpsSynchroDisplay { get => m_GpsSynchroDisplay; set => m_GpsSynchroDisplay = value; }
        /// <summary>
        /// Shared by the pulse and GPS arm buttons: true means a request is armed, and the next
        /// click on either button cancels it.
        /// </summary>
        private bool WaitingForPulse { get; set; }

        public SynchroTimerView()
        {
            Misc.AddToDictionnary("SynchroTimerView", this);
            InitializeComponent();
            // Fills the combo with 1 to 32; the combo index, not the shown number, becomes the
            // input ID.
            for(int i = 1; i < 33; i++) cbxInputNr.Items.Add(i);
            GpsVisibility = GpsSynchroDisplay ? Visibility.Visible : Visibility.Hidden;
        }

        private void SetTextBoxProperties(TextBox ctrl, bool valid, string tip)
        {
            if(valid)
            {
                ctrl.Background = System.Windows.Media.Brushes.White;
                ctrl.ToolTip = null;
            }
            else
            {
                ctrl.Background = System.Windows.Media.Brushes.Red;
                ctrl.ToolTip = tip;
            }
        }

        private delegate void StoryBoardDelegate(bool Start);

        /// <summary>
        /// Starts or stops the armedStory animation on the btnArm part of the pulse button's
        /// template. Begin with isControllable true is what lets the later Stop halt it, and the
        /// template must already be applied for FindName to find the part.
        /// </summary>
        private void TriggerButtonStoryBoard(bool startStoryBoard)
        {
            System.Windows.Media.Animation.Storyboard sB =
                (System.Windows.Media.Animation.Storyboard)SynchrotimerView_PulseArmSynchro_BT.Template.Resources["armedStory"];
            if(startStoryBoard) sB.Begin((Button)SynchrotimerView_PulseArmSynchro_BT.Template.FindName("btnArm", SynchrotimerView_PulseArmSynchro_BT), true);
            else sB.Stop((Button)SynchrotimerView_PulseArmSynchro_BT.Template.FindName("btnArm", SynchrotimerView_PulseArmSynchro_BT));
        }

        private void TriggerButtonStoryBoard2(bool startStoryBoard)
        {
            System.Windows.Media.Animation.Storyboard sB =
                (System.Windows.Media.Animation.Storyboard)SynchrotimerView_GpsArmSynchro_BT.Template.Resources["armedStory"];
            if(startStoryBoard) sB.Begin((Button)SynchrotimerView_GpsArmSynchro_BT.Template.FindName("btnArm", SynchrotimerView_GpsArmSynchro_BT), true);
            else sB.Stop((Button)SynchrotimerView_GpsArmSynchro_BT.Template.FindName("btnArm", SynchrotimerView_GpsArmSynchro_BT));
        }

        /// <summary>
        /// Static, so one subscription hears synchronizations from every instance of this view.
        /// </summary>
        public static event SynchroDoneHandler OnSynchroDone;
        public delegate void SynchroDoneHandler();

        private void Synchro_OnTimerSynchronized(object Sender, TfSynchroEventArgs SynchroInfo)
        {
            // Removing the handler first makes each subscription fire once; every arming call adds
            // it again.
            Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;

            if(!SynchroInfo.GpsSynchro)
            {
                string daytime = SynchroInfo.SynchronizedAt.ToString();
                if(SynchroInfo.SynchronizedBy != TfInputID.iidManual)
                {
                    // Input IDs are zero-based but printed one-based, so ID 4 prints "Pulse on
                    // input: 5". The input that gave the pulse is then enabled again.
                    int _num = (int)SynchroInfo.SynchronizedBy + 1;
                    StTimerShell.NewTimer.EnableDisableOneInput(true, SynchroInfo.SynchronizedBy);
                    StTimerShell.Print.Addline("Pulse on input: " + _num, StPrinter.PrinterColorEnum.Normal, false);
                    StTimerShell.Print.Addline(SynchroInfo.SynchronizedAt.ToString(), StPrinter.PrinterColorEnum.Normal, false);
                }
                StTimerShell.Print.Addline("Timer synchronized at :", StPrinter.PrinterColorEnum.Normal, true);
                StTimerShell.Print.Addline(daytime, StPrinter.PrinterColorEnum.Normal, true);
            }
            else
            {
                StTimerShell.Print.Addline("Gps synchro at : ", StPrinter.PrinterColorEnum.Normal, true);
                StTimerShell.Print.Addline(SynchroInfo.SynchronizedAt.ToString(), StPrinter.PrinterColorEnum.Normal, true);
                TriggerButtonStoryBoard2(false);
            }
            NotifySynchro();
            // Dispatcher.Invoke runs the stop on the thread that owns the view and waits for it
            // before WaitingForPulse is reset.
            Dispatcher.Invoke(DispatcherPriority.Normal, new StoryBoardDelegate(TriggerButtonStoryBoard), false);
            WaitingForPulse = false;
        }

        private void NotifySynchro()
        {
            // OnSynchroDone is raised from the callback that DrcApp.Task runs, not from inside the
            // timer's event.
            DrcApp.Task(OnSynchroDoneTask, 0, 0, null, null, DrcCmd.cmdPaint);
        }

        private void OnSynchroDoneTask(long cmd, long par, object data, object sender)
        {
            if(OnSynchroDone != null) OnSynchroDone();
        }

        private void NewTimer_OnNewGpsTimeUI(object Sender, TfGpsTimeEvtArgs GpsTimeInfo)
        {
            // A zero time is shown as a too-few-satellites message instead of a clock value.
            if(GpsTimeInfo.GpsDayTime.Time != 0)
                GpsTime = String.Format("{0:hh:mm:ss}", GpsTimeInfo.GpsDayTime);
            else
                GpsTime = "Not enough \nsatellites";
        }

        public static readonly DependencyProperty GpsTimeProperty =
            DependencyProperty.Register("GpsTime", typeof(string), typeof(SynchroTimerView));

        public string GpsTime { get => (string)GetValue(GpsTimeProperty); set => SetValue(GpsTimeProperty, value); }

        public static readonly DependencyProperty GpsVisibilityProperty =
            DependencyProperty.Register("GpsVisibility", typeof(System.Windows.Visibility), typeof(SynchroTimerView));

        /// <summary>
        /// Set once in the constructor; Hidden keeps the GPS area's space in the layout.
        /// </summary>
        public System.Windows.Visibility GpsVisibility { get => (System.Windows.Visibility)GetValue(GpsVisibilityProperty); set => SetValue(GpsVisibilityProperty, value); }

        #region Events


        private void btnSynchro_Click(object sender, RoutedEventArgs e)
        {
            // The handler is added before the request starts, so a result reported during the call
            // is not missed.
            Synchro.OnTimerSynchronized += Synchro_OnTimerSynchronized;
            Synchro.ImmediateSynchronizationAtNow();
        }

        private void btnSynchroAt_Click(object sender, RoutedEventArgs e)
        {
            // The button is enabled only while tbTime holds a valid time, as set in
            // tbTime_TextChanged.
            StTime daytime = new StTime(2);
            daytime.FromString(tbTime.Text, "Wrong time format");
            Synchro.OnTimerSynchronized += Synchro_OnTimerSynchronized;
            Synchro.ImmediateSynchronizationAt(daytime);
        }

        /// <summary>
        /// Shared by four time boxes. The null checks cover TextChanged raised while
        /// InitializeComponent has not yet assigned the other named controls. The GPS button needs
        /// a valid signed offset and a valid GPS time, so each of those two boxes also checks the
        /// other.
        /// </summary>
        private void tbTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(sender is TextBox tbox)
            {
                bool valid = false;
                if(tbox == tbTime)
                {
                    valid = tbox.IsValidTime();
                    if(SynchrotimerView_SynchroAt_BT != null)
                        SynchrotimerView_SynchroAt_BT.IsEnabled = valid;
                }
                else if(tbox == tbTimePulse)
                {
                    valid = tbox.IsValidTime();
                    if(SynchrotimerView_PulseArmSynchro_BT != null)
                        SynchrotimerView_PulseArmSynchro_BT.IsEnabled = valid;
                }
                else if((tbox == tbTimePulsex) && (tbTimeGPS != null))
                {
                    valid = tbox.IsValidSignedTime();
                    bool valid2 = tbTimeGPS.IsValidTime();
                    if(SynchrotimerView_GpsArmSynchro_BT != null)
                        SynchrotimerView_GpsArmSynchro_BT.IsEnabled = valid && valid2;
                }
                else if((tbox == tbTimeGPS) && (tbTimePulsex != null))
                {
                    valid = tbox.IsValidTime();
                    bool valid2 = tbTimePulsex.IsValidSignedTime();
                    if(SynchrotimerView_GpsArmSynchro_BT != null)
                        SynchrotimerView_GpsArmSynchro_BT.IsEnabled = valid && valid2;
                }
                SetTextBoxProperties(tbox, valid, "Invalid Time Format (hh:mm:ss)");
            }
        }

        private void btnPulseSynchrox_Click(object sender, RoutedEventArgs e)
        {
            StTime daytime = new StTime(2);
            StTime gpstime = new StTime(2);
            bool isNegative = false;
            string timetext = tbTimePulsex.Text;
            // The first character is always taken as the sign and then removed. For example,
            // -01:00:00 parses as 01:00:00 with Negative set, and +01:00:00 parses as a positive
            // 01:00:00.
            isNegative = timetext[0] == '-';
            timetext = timetext.Remove(0, 1);
            daytime.FromString(timetext, "UTC offset : Wrong time format");
            gpstime.FromString(tbTimeGPS.Text, "GPS time : Wrong time format");
            daytime.Negative = isNegative;

            // Both times are parsed even when this click only cancels. Cancelling unsubscribes
            // before calling CancelSynchronization, so a late result is not handled.
            if(!WaitingForPulse)
            {
                Synchro.OnTimerSynchronized += Synchro_OnTimerSynchronized;
                Synchro.GpsSynchronization(gpstime, daytime);
                WaitingForPulse = true;
            }
            else
            {
                Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;
                Synchro.CancelSynchronization();
                WaitingForPulse = false;
            }
            TriggerButtonStoryBoard2(WaitingForPulse);
        }

        /// <summary>
        /// Arms, or on the next click cancels, a synchronization on the next pulse of the chosen
        /// input: the timer then takes the typed time. Index 0 of the combo is input 1, ID 0.
        /// </summary>
        private void btnPulseSynchro_Click(object sender, RoutedEventArgs e)
        {
            if(!WaitingForPulse)
            {
                // With no input selected, the click does nothing and nothing is armed.
                if(cbxInputNr.SelectedIndex < 0) return;
                StTime daytime = new StTime(2);
                daytime.FromString(tbTimePulse.Text, "Wrong time format");
                Synchro.OnTimerSynchronized += Synchro_OnTimerSynchronized;
                Synchro.PulseSynchronization((TfInputID)cbxInputNr.SelectedIndex, daytime);
                WaitingForPulse = true;
            }
            else
            {
                Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;
                Synchro.CancelSynchronization();
                WaitingForPulse = false;
            }
            TriggerButtonStoryBoard(WaitingForPulse);
        }

        private void StUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            GpsTime = "no GPS\nconnection";
            // Paired with the removal in Unloaded, so the timer stops calling this view once it is
            // unloaded.
            StTimerShell.NewTimer.OnNewGpsTimeUI += NewTimer_OnNewGpsTimeUI;
        }

        private void StUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            StTimerShell.NewTimer.OnNewGpsTimeUI -= NewTimer_OnNewGpsTimeUI;
        }

        #endregion
    }
}
