using System;
using System.Diagnostics;
using System.Reflection;
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.ViewModels
{
    public partial class SynchroViewModel
    {
        /// <summary>
        /// Synchronisation on the next start pulse: the timer takes the entered time of day at
        /// that pulse (then Synchro_OnTimerSynchronized runs).
        /// </summary>
        private void SyncOnPulse()
        {
            try
            {
                StTime time = new StTime(StPrecision.TwoDecimal);
                time.FromString(SynchroTime.Value);

                Synchro.OnTimerSynchronized -= Synchro_OnTimerSynchronized;
                Synchro.OnTimerSynchronized += Synchro_OnTimerSynchronized;
                // The sync pulse must not be printed as a race pulse; CancelSynchro restores it.
                DirectPrintPulse.Instance.PrintPulseMode = DirectPrintPulse.PrintMode.Off;
                TimerActionAccess.Instance.InitStartInputs();
                Synchro.PulseSynchronization(TfInputID.S1_START, time);

                WaitingForPulse.Value = true;
                WaitingForPulseText.Value = TranslateProvider.GetTranslation("SynchroView_WaitingForPulse_TX", "Waiting for start pulse") + " (" + SynchroTime.Value + ")";
                AQPrinterAccess.Instance.AddLine("Waiting for start pulse to synchronize at " + SynchroTime.Value,
                    DradeZa.Quantum.UILib.BaseControl.StPrinter.PrinterColorEnum.Black, true);
            }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Armed and not armed pulses: a pulse on a start input is shown as the last start time.
        /// </summary>
        private void NewTimer_OnArmedInputUI(object sender, TfInputPulseEventArgs pulseInfo)
        {
            if (pulseInfo.InputID == TfInputID.S1_START || pulseInfo.InputID == TfInputID.S2_START)
                LastStartTime.Value = pulseInfo.DayTimeAtPulse.ToString("hh:mm:ss.dcmd");
        }

        /// <summary>
        /// On the first keep-alive of a connection the harness rolling time is set again, so the
        /// clock and the countdowns follow the timer.
        /// </summary>
        private void NewTimer_OnKeepAliveUI(object sender, TfKeepAliveEventArgs keepAliveInfo)
        {
            if (keepAliveInfo.IsAlive && !m_IsTimerInitialized)
            {
                m_IsTimerInitialized = true;
                NotifySynchro();
            }
            else if (!keepAliveInfo.IsAlive)
            {
                m_IsTimerInitialized = false;
            }
        }

        private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);

            if (WaitingForPulse.Value)
                CancelSynchro();
            RegisterMyDrcMessages(false);
            StTimerShell.NewTimer.OnKeepAliveUI -= NewTimer_OnKeepAliveUI;
            Misc.AddToDictionnary("SynchroViewModel", null);
        }
    }
}
