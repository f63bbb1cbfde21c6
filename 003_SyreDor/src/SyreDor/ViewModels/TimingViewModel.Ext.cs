using System;
using System.Diagnostics;
using System.Reflection;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.ViewModels
{
	public partial class TimingViewModel
	{
		/// <summary>
		/// Manual touch on a lane (o is the lane number): an armed, not real touchpad pulse at the
		/// timer's current time on the heat's active side, handled as a real touch.
		/// </summary>
		public void OnManualTouch(object o)
		{
			try
			{
				int lane;
				TimingEvents timingEvent = TimingEventsManager.Instance.OnRaceTimingEvents;
				if (CurrentHeat.Value == null || timingEvent == null || !int.TryParse(o as string, out lane))
					return;

				HASide side = CurrentHeat.Value.ActiveSide.Value;
				MvvmExtCstPoolConfig poolConfig = CurrentHeat.Value.MyPoolConfig;
				TfInputID input = MvvmExtCstPoolConfig.GetInputId(poolConfig.GetHaId(side), poolConfig.GetModuleIdFromLaneNb(lane, side), Contact.TouchPad);
				AQDebugAccess.Instance.TimerLogMessage("Manual touch Lane: {0} Side: {1}", lane, side);
				timingEvent.AddRawPulse(new TfInputPulseEventArgs(input, StTimerShell.NewTimer.GetCurrentDayTime(), false), true);
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
			}
		}

		/// <summary>
		/// A backup button pressed once the race runs: the lane's backup time is computed from its
		/// buttons a moment later.
		/// </summary>
		private void ManageButtonsPulses(MvvmExtCstPoolEventsOnePulse pulse, MvvmExtCstCompOneLane lane)
		{
			lane.LaunchBackupComputationTimer(pulse.SeqID.Value);
		}
	}
}
