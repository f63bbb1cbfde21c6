using System.Reflection;
using System.Threading;
using SyreDor.Class;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.DataAccess
{
    /// <summary>
    /// Levels read on a contact input: 1 is an open contact (touchpad at rest, station not ready).
    /// </summary>
    public static class InputContactStatusEnum
    {
        public const int ON = 0;
        public const int OFF = 1;
    }

    /// <summary>
    /// Cmd of QUANTUM_HARNESS_STATUS_UPDATED: module statuses, or the current input contacts.
    /// </summary>
    public enum HaStatusType
    {
        Module = 0,
        Current = 1
    }

    partial class InputContactStatusManager
    {
        /// <summary>
        /// Poll task: reads the touchpad input of every module of both harnesses and the six
        /// ready inputs (inputs 2 to 7), then tells the views.
        /// </summary>
        private void OnRefreshInputContactStatus(long cmd, long param, object data, object sender)
        {
            if (mutex == null || !StTimerShell.NewTimer.IsTimerAlive)
                return;

            int[] ha1 = new int[HA1InputContactStatusList.Count];
            int[] ha2 = new int[HA2InputContactStatusList.Count];
            int[] ready = new int[ReadyStatusList.Count];
            for (int index = 0; index < ha1.Length; index++)
            {
                ha1[index] = StTimerShell.NewTimer.GetLevelOneInput(MvvmExtCstPoolConfig.GetInputId(HAId.HA1, (ModuleID)index, Contact.TouchPad));
                ha2[index] = StTimerShell.NewTimer.GetLevelOneInput(MvvmExtCstPoolConfig.GetInputId(HAId.HA2, (ModuleID)index, Contact.TouchPad));
            }
            for (int index = 0; index < ready.Length; index++)
                ready[index] = StTimerShell.NewTimer.GetLevelOneInput((TfInputID)(2 + index));

            if (!mutex.WaitOne(50))
                return;
            for (int index = 0; index < ha1.Length; index++)
            {
                HA1InputContactStatusList[index] = ha1[index];
                HA2InputContactStatusList[index] = ha2[index];
            }
            for (int index = 0; index < ready.Length; index++)
                ReadyStatusList[index] = ready[index];
            mutex.ReleaseMutex();

            AQTasksAccess.Instance.AQPostMessage(DRCMsg.QUANTUM_HARNESS_STATUS_UPDATED.ToString(), (long)HaStatusType.Current, 0, null, null,
                                                 DrcCmd.QUANTUM_HARNESS_STATUS, MethodBase.GetCurrentMethod().Name, this, DebugCategory.InputContactsStatus);
        }
    }
}
