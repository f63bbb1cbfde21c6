/*
 * Backs the timer synchronization screen. Outside the designer, the constructor creates the bound
 * wrappers and four pulse-delay entries. It also starts a rolling time on the harness id and
 * subscribes to timer and DRC events. Every end period of that rolling time calls
 * OnRollingTimeEndPeriod, which refreshes the external-clock text and the pulse-out countdown,
 * then either finishes a pending pulse out or recomputes every entry in Delays. ButtonsCommand
 * dispatches command strings to synchronize, send a pulse out, or cancel either one. When the
 * timer reports synchronization, the handler unsubscribes itself, prints the result, schedules the
 * READY outputs to be re-prepared two seconds later and queues a restart of the rolling time.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.Reflection;
using System.Management;
using System.Text.RegularExpressions;
using System.Windows;
using System.ComponentModel;
using System.Diagnostics;

using Microsoft.Win32;

using DradeZa.Drc;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework;
using DradeZa.Quantum.Core;
using DradeZa.Drc.DataDirectAcces;
using Newtonsoft.Json;
using DradeZa.Quantum.UILib.BaseView;

using SyreDor.DataAccess;
using SyreDor.Class;


namespace SyreDor.ViewModels
{
    public partial class SynchroViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Rolling time on TfrtHarness. Its end-period events drive the countdown and the Delays
        /// refresh, and it is restarted after each synchronization.
        /// </summary>
        private TfRollingTime m_DayTime;
        /// <summary>
        /// Created on first access through the Synchro property.
        /// </summary>
        private TfSynchronization m_Synchro;
        /// <summary>
        /// Non-null exactly while messages and timer events are registered; RegisterMyDrcMessages
        /// uses it as its registered flag.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;
        private bool m_IsTimerInitialized;

        public CustomDataWrapper<bool> RadioManualPcTime { get; set; }
        public CustomDataWrapper<bool> RadioManual { get; set; }
        public CustomDataWrapper<bool> RadioStartPulse { get; set; }
        public CustomDataWrapper<bool> ShowDayTime { get; set; }
        public CustomDataWrapper<bool> ShowCountDown { get; set; }
        public CustomDataWrapper<string> ExternalClockStatus { get; set; }
        public CustomDataWrapper<bool> ShowExternalClockStatus { get; set; }
        public CustomDataWrapper<string> SynchroTime { get;  set; }
        public CustomDataWrapper<int> Delay { get;  set; }
        public CustomDataWrapper<string> LastStartTime { get;  set; }
        /// <summary>
        /// Target pulse for SendPulseOut. Its PulseTime is the moment both the countdown and the
        /// prepared outputs are measured against.
        /// </summary>
        public CustomDataWrapper<NextPulseElem> StartOutTime { get;  set; }
        public CustomDataWrapper<string> PulseOutCountDown { get;  set; }
        /// <summary>
        /// Entries are recomputed on each end period, but only while no pulse out is pending.
        /// </summary>
        public ObservableCollection<NextPulseElem> Delays { get; set; }
        public CustomDataWrapper<bool> WaitingForPulse { get;  set; }
        public CustomDataWrapper<string> WaitingForPulseText { get;  set; }
        /// <summary>
        /// Set at the end of SendPulseOut. It is cleared when the countdown reaches 00:00:00 or
        /// when CancelPulseOut runs.
        /// </summary>
        public CustomDataWrapper<bool> WaitingForPulseOut { get; set; }
        #region Router Event Handling
        /// <summary>
        /// A repeated call for the state already in place returns at once, so registering twice or
        /// unregistering twice has no effect.
        /// </summary>
        public void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null) return;
            if (!fRegister && m_MyDrcMessageList == null) return;

            if (m_MyDrcMessageList == null)
                m_MyDrcMessageList = new AQDrcMessageList();

            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);

            // We need also to have the list of the handler we register 
            if (fRegister)
            {

                // Removing before adding keeps each handler attached once even if this block runs
                // again. The armed and not-armed input events share one handler.
                StTimerShell.NewTimer.OnArmedInputUI -= NewTimer_OnArmedInputUI;
                StTimerShell.NewTimer.OnArmedInputUI += NewTimer_OnArmedInputUI;
                StTimerShell.NewTimer.OnNotArmedInputUI -= NewTimer_OnArmedInputUI;
                StTimerShell.NewTimer.OnNotArmedInputUI += NewTimer_OnArmedInputUI;

                StTimerShell.NewTimer.OnRollingTimeEndPeriodUI -= OnRollingTimeEndPeriod;
                StTimerShell.NewTimer.OnRollingTimeEndPeriodUI += OnRollingTimeEndPeriod;
                
            }
            else
            {
                StTimerShell.NewTimer.OnArmedInputUI -= NewTimer_OnArmedInputUI;
                StTimerShell.NewTimer.OnNotArmedInputUI -= NewTimer_OnArmedInputUI;

                StTimerShell.NewTimer.OnRollingTimeEndPeriodUI -= OnRollingTimeEndPeriod;
            }

            // Clearing the list marks the view model as unregistered, so a later
            // RegisterMyDrcMessages(true) goes through.
            if (!fRegister)
                m_MyDrcMessageList = null;
        }
        public SynchroViewModel()
        {
            // In the designer none of the wrappers are created, so the bound properties stay null.
            if (!DesignModeHelper.IsInDesignModeStatic)
            {
                this.ExtendedConstructor();
            }
        }


        private void ExtendedConstructor()
        {
            this.RadioManualPcTime = new CustomDataWrapper<bool> { Value = false };
            this.RadioManual = new CustomDataWrapper<bool> { Value = false };
            // Pulse mode is the default, so DoSynchro takes its last branch until another radio
            // button is chosen.
            this.RadioStartPulse= new CustomDataWrapper<bool> { Value = true };
            this.ExternalClockStatus = new CustomDataWrapper<string>();
            this.ShowExternalClockStatus= new CustomDataWrapper<bool> ();
            this.ShowDayTime = new CustomDataWrapper<bool> { Value = false };
            this.ShowCountDown = new CustomDataWrapper<bool> { Value = false };
            this.Delay = new CustomDataWrapper<int> ();
            this.SynchroTime = new CustomDataWrapper<string> { Value = "" };
            this.LastStartTime = new CustomDataWrapper<string> { Value = "" };
            this.StartOutTime = new CustomDataWrapper<NextPulseElem>() { Value = new NextPulseElem() };
            this.PulseOutCountDown = new CustomDataWrapper<string>() { Value = "" };
            this.WaitingForPulseOut = new CustomDataWrapper<bool>() { Value = false };
            this.WaitingForPulse = new CustomDataWrapper<bool> { Value = false }; 
            this.WaitingForPulseText = new CustomDataWrapper<string>();


            ButtonsCommand = new StCommand
            {
                ExecuteDelegate = OnButtons,
                CanExecuteDelegate = CanOnButtons,
            };

           

            Delays = new ObservableCollection<NextPulseElem>();
            // Delay and Modulo use the same unit as NextPulseElem's arithmetic. For "1:00", the
            // target is the first 30000 boundary more than 60000 ahead.
            Delays.Add(new NextPulseElem() { DeltaString = "30s", Delay = 30*1000,Modulo=30*1000 });
            Delays.Add(new NextPulseElem() { DeltaString = "1:00", Delay = 60 * 1000,Modulo=30*1000 });
            Delays.Add(new NextPulseElem() { DeltaString = "2:00", Delay = 120 * 1000,Modulo=60*1000 });
            Delays.Add(new NextPulseElem() { DeltaString = "4:00", Delay = 240 * 1000,Modulo=60*1000 });

            // The rolling time is stopped first, then given its counting parameters.
            // OnSynchroDoneTask repeats this same sequence after every synchronization.
            m_DayTime = new TfRollingTime(StTimerShell.NewTimer, TfRollTimeID.TfrtHarness);
            m_DayTime.NewState(TfRtNewState.TfrtStoppedAllWays);

            m_DayTime.NewRollingTime(TfRtStartMode.TfrtStartContinue,
                                        TfRtCountDirection.TfrtCountUp,
                                        new StTime(StPrecision.TwoDecimal, "0.0"), // the 54 round it to 1/10 sec
                                        true,
                                        new StTime(StPrecision.TwoDecimal, "1.0"),
                                        2,
                                        new TfOutputID[0]); // clear prepared outputs

            // Whether the clock-status text is shown comes from the connection parameters; the
            // text itself is updated on each end period.
            ShowExternalClockStatus.Value = DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ShowExternalClockStatus;

            // All three radio buttons share one handler, which only reacts to changes of their
            // Value.
            RadioManualPcTime.PropertyChanged += (s, a) => OnHandleRadioButtonChange(a);
            RadioManual.PropertyChanged += (s, a) => OnHandleRadioButtonChange(a);
            RadioStartPulse.PropertyChanged += (s, a) => OnHandleRadioButtonChange(a);



            // We'll not get message on end of Page !!!
            // so register for Drc Message
            RegisterMyDrcMessages(true);
            // To allow multi view to be coordinated !!!
            DradeZa.Quantum.UILib.BaseView.Misc.AddToDictionnary("SynchroViewModel", this);

            // Collapse the printer part
            DradeZa.Quantum.UILib.BaseView.StTimerShell.Shell.ExpandPrinter(false);

            StTimerShell.NewTimer.OnKeepAliveUI += NewTimer_OnKeepAliveUI;
        }

        /// <summary>
        /// Lazy creation makes every subscribe, unsubscribe and cancel call act on the same
        /// TfSynchronization instance.
        /// </summary>
        public TfSynchronization Synchro
        {
            get
            {
                return m_Synchro ?? ( m_Synchro = new TfSynchronization(StTimerShell.NewTimer));
            }
        }


        /// <summary>
        /// The clock status is updated on every rolling time's end period, before the id filter. A
        /// status outside the three listed cases leaves the previous text.
        /// </summary>
        private void OnRollingTimeEndPeriod(object sender,
                                                     TfRollingTimeEndPeriodEventArgs endPeriodInfo)
        {
            try
            {
                

               switch( StTimerShell.NewTimer.ExternalClockStatus) 
                {
                    case TfExternalClockStatus.TfecsDisconnted:
                        ExternalClockStatus.Value = "External clock: Disconnected";
                        break;
                    case TfExternalClockStatus.TfecsConnected:
                        ExternalClockStatus.Value = "External clock: Connected";
                        break;
                    case TfExternalClockStatus.TfecsNearLimit:
                        ExternalClockStatus.Value = "External clock: Connected, but near limit";
                        break;
                }


                // Everything below runs only for the harness rolling time created in the
                // constructor.
                if (endPeriodInfo.RollingTimeId != TfRollTimeID.TfrtHarness)
                    return;
                
                if (StartOutTime.Value != null && StartOutTime.Value.PulseTime!=null)
                {
                    // For example, a PulseTime of 10:00:00 with a rolling value of 09:59:45 gives
                    // "00:00:15". A past target is shown as 00:00:00.
                    StTime countDown = StartOutTime.Value.PulseTime - endPeriodInfo.RollingTimeValue;
                   if(!countDown.Negative)
                   {
                       PulseOutCountDown.Value = String.Format("{0:HH:mm:ss}", countDown.As24HoursDay.ToDateTime());
                   }
                   else
                   {
                       PulseOutCountDown.Value = "00:00:00";
                   }
                }

                // While a pulse out is pending, the method waits until the countdown text reads
                // exactly "00:00:00". It then clears both flags and prints the send time. Delays
                // are not recomputed during the wait, so their PulseTime values stay fixed.
                if (WaitingForPulseOut.Value)
                {
                    if (PulseOutCountDown.Value != "00:00:00")
                        return;
                    WaitingForPulseOut.Value = false;
                    ShowCountDown.Value = false;
                    AQPrinterAccess.Instance.AddLine("Sync pulse sent at " + StartOutTime.Value.PulseTime.ToString("HH:MM:SS"),
                                                     DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black, true);
                    
                }
                else
                {
                    foreach (var o in Delays)
                    {
                        o.AppUpdateInfo(endPeriodInfo.RollingTimeValue);
                    }

                }

        
            }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }

        }

        /// <summary>
        /// Unsubscribing first makes this handler fire once per DoSynchro; SynchroAtPcTime and
        /// SynchroManual subscribe it again each time.
        /// </summary>
        private void Synchro_OnTimerSynchronized(object sender, TfSynchroEventArgs synchroInfo)
        {
            try
            {
                Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;


                string syncTime = synchroInfo.SynchronizedAt.ToString("hh:mm:ss.dcmd");
                if (synchroInfo.SynchronizedBy != TfInputID.TfiInputNone)
                {
                    // The input id enum is printed one-based, so an id with value 0 is shown as
                    // input 1.
                    int inputId = (int)(synchroInfo.SynchronizedBy);
                    inputId++;

                    StTimerShell.NewTimer.EnableDisableOneInput(true, synchroInfo.SynchronizedBy);
                    AQPrinterAccess.Instance.AddLine("Pulse on input: " + inputId.ToString(),
                        DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black, false);
                    AQPrinterAccess.Instance.AddLine(synchroInfo.SynchronizedAt.ToString(),
                        DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black,false);

                }
                AQPrinterAccess.Instance.AddLine("Timer synchronized at :",
                    DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black, true);
                AQPrinterAccess.Instance.AddLine(syncTime,
                    DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black,true);
            
                LastStartTime.Value =syncTime;
                // The steps run in this order: disarm the starts, schedule the READY outputs to be
                // re-prepared, queue the rolling time restart, then synchronize the harnesses.
                TimerActionAccess.Instance.DisarmStartsForSynchronization();

                SetReadyAgain();
                NotifySynchro();

                TimerActionAccess.Instance.SynchronizeHarnesses(true,true);

                WaitingForPulse.Value = false;

            }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }




        }

        /// <summary>
        /// Removing any pending ReinitTime before adding the new timer leaves a single re-prepare
        /// after repeated synchronizations.
        /// </summary>
        private void SetReadyAgain()
        {

            DrcApp.Remove(ReinitTime);
            // delay it for 2 secs, to remove any issue
            DrcApp.Timer(ReinitTime, 0, 0, null, 2000);
        }
        /// <summary>
        /// Enables both READY outputs and prepares them with identical arguments. This runs from
        /// the DrcApp timer set in SetReadyAgain.
        /// </summary>
        private void ReinitTime(long cmd, long param, object data, object sender)
        {
                StTimerShell.NewTimer.EnableDisableOneOutput(true, TimerActionAccess.Instance.GetOutputFor(OutputList.READY_Start1));
                StTimerShell.NewTimer.EnableDisableOneOutput(true, TimerActionAccess.Instance.GetOutputFor(OutputList.READY_Start2));
                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.READY_Start1),
                    new StTime(StPrecision.Second, 0), 0, new StTime(StPrecision.TwoDecimal, 0xffffff),new TfInputID[0]);
                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.READY_Start2),
                    new StTime(StPrecision.Second, 0), 0, new StTime(StPrecision.TwoDecimal, 0xffffff), new TfInputID[0]);

        }

        /// <summary>
        /// ShowDayTime follows RadioManualPcTime. Changes of other properties on the wrappers are
        /// ignored.
        /// </summary>
        private void OnHandleRadioButtonChange(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
            {
                return;
            }

            if (RadioManualPcTime.Value)
            {
                ShowDayTime.Value = true;
                return;
            }
            ShowDayTime.Value = false;
        }
        #endregion
        //******* Command Handling
        public StCommand ButtonsCommand { get; private set; }
        /// <summary>
        /// The buttons are always enabled.
        /// </summary>
        private bool CanOnButtons(object o)
        {
            return true;
        }
        /// <summary>
        /// The command comes from the bound parameter. A null or unknown string is only logged.
        /// </summary>
        private void OnButtons(object o)
        {
            string command = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodInfo.GetCurrentMethod().Name, command);

            switch (command)
            {
                case ("DoSynchro"): DoSynchro(); break;
                case ("CancelSynchro"): CancelSynchro(); break;
                case ("SendPulseOut"): SendPulseOut();break;
                case ("CancelPulseOut"): CancelPulseOut(); break;
            }


        }

        /// <summary>
        /// Accepts HH:MM:SS with hours 00 to 23 and minutes and seconds 00 to 59. The first pattern
        /// covers hours such as 23 and 03, the second covers 00 to 19. For example, "23:59:59" and
        /// "18:30:00" pass and "24:00:00" fails. An empty string returns false, and a null string
        /// throws when Length is read.
        /// </summary>
        public static bool IsValidTime(string text)
        {
            if (text.Length <= 0)
                return false;
            Regex regex = new Regex(@"^[0-2]{1,1}[0-3]{1,1}:[0-5]{1,1}[0-9]{1,1}:[0-5]{1,1}[0-9]{1,1}$");
            Regex regex2 = new Regex(@"^[0-1]{1,1}[0-9]{1,1}:[0-5]{1,1}[0-9]{1,1}:[0-5]{1,1}[0-9]{1,1}$");
            return regex.IsMatch(text) || regex2.IsMatch(text);

        }
        

        /// <summary>
        /// The pulse time is copied from StartOutTime.Value.PulseTime into a TwoDecimal StTime. The
        /// same start time and the same Second-precision value of 100 are then prepared on all
        /// seven outputs.
        /// </summary>
        private void SendPulseOut()
        {
            try
            {
                if (null == StartOutTime.Value)
                    return;
                ShowCountDown.Value = true;
                StTime countDown = new StTime(StPrecision.TwoDecimal){Time = StartOutTime.Value.PulseTime.SignedTime1mus};
                TimerActionAccess.Instance.InitStartInputs();
                AQPrinterAccess.Instance.AddLine("Next Sync pulse at " + countDown.ToString("HH:MM:SS"),
                    DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black, true);

                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.SYNCPULSE_OnStartOut),
                    countDown, 0, new StTime(StPrecision.Second, 100),new TfInputID[0]);
                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.BANANE_OUT1),
                    countDown, 0, new StTime(StPrecision.Second, 100),new TfInputID[0]);
                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.BANANE_OUT2),
                    countDown, 0, new StTime(StPrecision.Second, 100),new TfInputID[0]);
                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.BANANE_OUT3),
                    countDown, 0, new StTime(StPrecision.Second, 100),new TfInputID[0]);
                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.BANANE_OUT4),
                    countDown, 0, new StTime(StPrecision.Second, 100), new TfInputID[0]);

                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.SYNCPULSE_Crossed1),
                    countDown, 0, new StTime(StPrecision.Second, 100), new TfInputID[0]);
                StTimerShell.NewTimer.PrepareOutput(TimerActionAccess.Instance.GetOutputFor(OutputList.SYNCPULSE_Crossed2),
                    countDown, 0, new StTime(StPrecision.Second, 100), new TfInputID[0]);
                

                // The flag is set after all outputs are prepared, so OnRollingTimeEndPeriod only
                // starts watching for the pulse once it is armed.
                WaitingForPulseOut.Value = true;
             }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
            

        }

        /// <summary>
        /// Disabling and re-enabling READY_Start2 and each pulse output resets them. The countdown
        /// display and the pending flag are then cleared.
        /// </summary>
        private void CancelPulseOut()
        {

            try
            {


                AQPrinterAccess.Instance.AddLine("Send sync pulse canceled! ",
                                                 DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black, true);

                StTimerShell.NewTimer.EnableDisableOneOutput(false,
                                                          TimerActionAccess.Instance.GetOutputFor(
                                                              OutputList.READY_Start2));
                StTimerShell.NewTimer.EnableDisableOneOutput(true,
                                                          TimerActionAccess.Instance.GetOutputFor(
                                                              OutputList.READY_Start2));
                // The outputs armed in SendPulseOut are reset the same way.
                foreach (var output in new[] { OutputList.SYNCPULSE_OnStartOut, OutputList.BANANE_OUT1, OutputList.BANANE_OUT2,
                                               OutputList.BANANE_OUT3, OutputList.BANANE_OUT4,
                                               OutputList.SYNCPULSE_Crossed1, OutputList.SYNCPULSE_Crossed2 })
                {
                    StTimerShell.NewTimer.EnableDisableOneOutput(false, TimerActionAccess.Instance.GetOutputFor(output));
                    StTimerShell.NewTimer.EnableDisableOneOutput(true, TimerActionAccess.Instance.GetOutputFor(output));
                }
                ShowCountDown.Value = false;
                WaitingForPulseOut.Value = false;
            }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// The manual time takes priority over PC time; with neither selected, synchronization
        /// waits on a pulse.
        /// </summary>
        private void DoSynchro()
        {
           if( RadioManual.Value )
               SynchroManual();
           else if( RadioManualPcTime.Value)
               SynchroAtPcTime();
            else
               SyncOnPulse();
        }

        /// <summary>
        /// Unsubscribing after cancelling keeps a late synchronized event from printing or
        /// re-preparing outputs. The print mode is also set back to Default.
        /// </summary>
        private void CancelSynchro()
        {
            try
            {

                AQPrinterAccess.Instance.AddLine("Synchronisation cancelled",
                    DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black, true);
                Synchro.CancelSynchronization();
                Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;
                TimerActionAccess.Instance.DisarmStartsForSynchronization();

                WaitingForPulse.Value = false;
                LastStartTime.Value = "";

                DirectPrintPulse.Instance.PrintPulseMode = DirectPrintPulse.PrintMode.Default;
            }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }

        }

        /// <summary>
        /// Remove-then-add leaves one subscription even after repeated clicks. The handler removes
        /// itself when it fires.
        /// </summary>
        private void SynchroAtPcTime()
        {
            Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;
            Synchro.OnTimerSynchronized += Synchro_OnTimerSynchronized;
            Synchro.ImmediateSynchronizationAtNow();
        }

        /// <summary>
        /// SynchroTime holds the text entered by the user; it is parsed into a TwoDecimal time
        /// before synchronization is requested.
        /// </summary>
        private void SynchroManual()     
        {
            StTime time = new StTime(StPrecision.TwoDecimal);
            time.FromString (SynchroTime.Value);


            Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;
            Synchro.OnTimerSynchronized += Synchro_OnTimerSynchronized;
            Synchro.ImmediateSynchronizationAt(time);
        }



        /// <summary>
        /// OnSynchroDoneTask runs through DrcApp.Task rather than being called directly from the
        /// synchronized handler.
        /// </summary>
        private void NotifySynchro()
        {
            DrcApp.Task(OnSynchroDoneTask, 0, 0, null, null);
        }
        
        
        /// <summary>
        /// Stops the harness rolling time for one way, then gives it the same counting parameters
        /// as in the constructor, so the countdown and Delays follow the new time base.
        /// </summary>
        private void OnSynchroDoneTask(long cmd, long par, object data, object sender)
        {     // Well signal time counter we have a new startPeriod

            m_DayTime.NewState( TfRtNewState.TfrtStoppedForOneWay);
            m_DayTime.NewRollingTime( TfRtStartMode.TfrtStartContinue,
                TfRtCountDirection.TfrtCountUp,
                new StTime(StPrecision.TwoDecimal,"0.0"), // the 54 round it to 1/10 sec
                true,
                new StTime(StPrecision.TwoDecimal,"1.0"),
                2,
                new TfOutputID[0]); // clear prepared outputs

        }

    }
}
