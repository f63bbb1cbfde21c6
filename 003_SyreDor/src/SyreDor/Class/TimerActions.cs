/*
 * Drives the timing hardware through StTimerShell.NewTimer: it arms the start inputs and sets the
 * ready outputs, runs the rolling time through the RollingTime field, synchronises the two
 * harnesses, masks contact inputs according to the pool configuration and sets the sampling rate.
 * The pool configuration is read again from the current meet context on every access. Running-time
 * state changes are also posted as IO_DATA messages through AQTasksAccess, so other handlers
 * follow the same steps. InitIO resets the ready outputs, arms the start inputs, sets the sampling
 * rate and then powers the harnesses, in that order.
 */
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using SyreDor.DataAccess;
using System.Reflection;

namespace SyreDor.Class
{
  public partial class TimerActions
  {
    #region Members

    /// <summary>
    /// Not cached: each access goes through the current meet globals, so a switch of meet is picked
    /// up at once.
    /// </summary>
    private MvvmExtCstPoolConfig MyPoolConfig { get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig; } }
    /// <summary>
    /// The single rolling-time object that every running-time method below acts on.
    /// </summary>
    private TfRollingTime RollingTime = new TfRollingTime(StTimerShell.NewTimer, 0);

    #endregion Members

    #region principales fonctions

    /// <summary>
    /// Timer callback form of the bool overload: p1 of zero disables the harness IO and any other
    /// value enables it.
    /// </summary>
    private void EnableDisableHarnessIO(long p1, long p2, object data, object sender)
    {
      if (p1 == 0)
        EnableDisableHarnessIO(false);
      else
        EnableDisableHarnessIO(true);
    }

    /// <summary>
    /// Timer callback: a nonzero p1 or p2 selects harness 1 or 2; when both are zero nothing is
    /// done.
    /// </summary>
    private void SynchroHarness(long p1, long p2, object data, object sender)
    {
      bool synch1 = false;
      bool synch2 = false;

      if (p1 != 0) synch1 = true;
      if (p2 != 0) synch2 = true;
      if (synch1 || synch2) SynchronizeHarnesses(synch1, synch2);
    }

    /// <summary>
    /// Resynchronize two harnesses on the first centisecond
    /// </summary>
    public void SynchronizeHarnesses(bool Ha1, bool Ha2)
    {
      try
      {
        // Both sync outputs are prepared even when only one harness was requested.
        TfOutputID outp1 = GetOutputFor(OutputList.HA1_SyncSignal);
        TfOutputID outp2 = GetOutputFor(OutputList.HA2_SyncSignal);

        //Cancel first stop RT (if enabled to do not generate RT at harness stop)
        SynchronizeHarnessesStop(true, true);

        //Cancel sync pulse in progress
        long st = -1;
        // Worked example of the next steps: 12,345,678 loses 45,678 to become 12,300,000, then
        // 12,299,999, then 12,799,999, which is 499,999 past the last multiple of 100,000.
        st = StTimerShell.NewTimer.GetCurrentDayTime().SignedTime1mus; // get the current time
        st -= (st % 100000); // round to last second
        st--;
        st += 500000; //set time to first 50

        StTime timerToFy = new StTime(2);
        timerToFy.Time = st;
        // Both outputs get the same time object, so their pulses are scheduled for the same
        // instant.
        StTimerShell.NewTimer.PrepareOutput(outp1, timerToFy, 1, new StTime(2, 16777215L), new TfInputID[] { });
        StTimerShell.NewTimer.PrepareOutput(outp2, timerToFy, 1, new StTime(2, 16777215L), new TfInputID[] { });

        // Removing the pending task before adding it again leaves at most one
        // EnableDisableHarnessIO timer queued; it runs with p1 = 1 if either harness was
        // requested, else 0.
        DrcApp.Remove(new StNetTask(EnableDisableHarnessIO));
        DrcApp.Timer(new StNetTask(EnableDisableHarnessIO), (Ha1 || Ha2) ? 1 : 0, 0, null, 1000, 0, DrcCmd.TimerDefault);

      }
      catch (System.Exception ex)
      {
        // Failures are logged with state 0 and not rethrown, so the caller continues.
        Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message.ToString(), System.Diagnostics.EventLogEntryType.Error);
      }
    }

    /// <summary>
    /// Arm start inputs for left stations (no fiber for right stations)
    /// </summary>
    public void ArmStarts()
    {
      // Only stations configured on the left are armed, but the ready outputs are set afterwards
      // in every case.
      if (MyPoolConfig.St1Left.Value)  StTimerShell.NewTimer.ArmDisarmOneInput(true, TfInputID.S1_START);
      if (MyPoolConfig.St2Left.Value)  StTimerShell.NewTimer.ArmDisarmOneInput(true, TfInputID.S2_START);
      SetReady(true);
    }


    /// <summary>
    /// DisArm start inputs
    /// </summary>
    public void DisarmStarts()
    {
      if (MyPoolConfig.St1Left.Value)
      {
        StTimerShell.NewTimer.ArmDisarmOneInput(false, TfInputID.S1_START);

        // Each disarmed station posts its own UnsetReadyForStart message, tagged with its start
        // input.
        IOData io = new IOData(null, IODType.RunningTime, IODSRunningTime.UnsetReadyForStart);
        io.InputId = TfInputID.S1_START;
        AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.TimerDefault,
                                             MethodBase.GetCurrentMethod().Name, this);
      }
      if (MyPoolConfig.St2Left.Value)
      {
        StTimerShell.NewTimer.ArmDisarmOneInput(false, TfInputID.S2_START);

        IOData io = new IOData(null, IODType.RunningTime, IODSRunningTime.UnsetReadyForStart);
        io.InputId = TfInputID.S2_START;
        AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.TimerDefault,
                                             MethodBase.GetCurrentMethod().Name, this);
      }
      // Ready outputs are cleared last, after the inputs are disarmed.
      SetReady(false);
    }

    /// <summary>
    /// Initlialize rolling time
    /// </summary>
    public void InitialiseRunningTime()
    {
      // Any rolling time in progress is aborted before the new one is defined.
      RollingTime.NewState(TfRtNewState.AbortRt, TfInputID.S1_START);
      // Automatic start, counting up from 0.00.
      RollingTime.NewRollingTime(TfRtStartMode.Automatic, TfRtCountDirection.Increasing, new StTime(2, "0.00"), true, new StTime(2, "0.1"), 1);
      AQDebugAccess.Instance.DebugMessage(DebugCategory.RunningTime, "Initializes RT");
      IOData io = new IOData(null, IODType.RunningTime, IODSRunningTime.SetReadyForStart);
      AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.TimerDefault,
                                          MethodBase.GetCurrentMethod().Name, this);
      // Both start inputs are announced as rolling-time start inputs whatever the pool
      // configuration says.
      io = new IOData(null, IODType.RunningTime, IODSRunningTime.SetOneInputForRTStart);
      io.InputId = TfInputID.S1_START;
      AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.TimerDefault,
                                          MethodBase.GetCurrentMethod().Name, this);
      io = new IOData(null, IODType.RunningTime, IODSRunningTime.SetOneInputForRTStart);
      io.InputId = TfInputID.S2_START;
      AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.TimerDefault,
                                          MethodBase.GetCurrentMethod().Name, this);

      // Destinations are set after the messages are posted, once for each start input.
      RollingTime.NewState(TfRtNewState.SetNewDestination, TfInputID.S1_START);
      RollingTime.NewState(TfRtNewState.SetNewDestination, TfInputID.S2_START);
    }

    /// <summary>
    /// Initialize rolling time from previous backup rt value
    /// </summary>
    /// <param name="newStartTime"></param>
    public void RecoverRunningTime(StTime newStartTime)
    {
      // Same abort-then-define order as InitialiseRunningTime, but with a manual start from the
      // saved time and no ready or start-input messages.
      RollingTime.NewState(TfRtNewState.AbortRt, TfInputID.S1_START);
      RollingTime.NewRollingTime(TfRtStartMode.Manual, TfRtCountDirection.Increasing, newStartTime, false, new StTime(2, "0.1"), 1);
    }

    public void InitializeRunningTimeStop(TfInputID tfInput)
    {
      // ReplaceLast swaps the last destination for the given input, and the stop input is then
      // announced to listeners.
      RollingTime.NewDestination(0, TfRtWhenNewDest.ReplaceLast, tfInput);
      IOData io = new IOData(null, IODType.RunningTime, IODSRunningTime.SetOneInputForRTStop);
      io.InputId = tfInput;
      AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.TimerDefault,
                                           MethodBase.GetCurrentMethod().Name, this);
    }

    public void RestartRunningTime(MvvmExtCstCompOneHeat heat, bool fGlobal)
    {
      AQDebugAccess.Instance.DebugMessage(DebugCategory.RunningTime, "---Restart RT---");
      // The restart destination is only sent when a start time exists; the broadcast below does
      // not depend on it.
      if (RollingTime.StartTime != null) RollingTime.NewDestination(1, TfRtWhenNewDest.ForceNow, TfInputID.S1_START);

      // Only a global restart is broadcast, carrying the heat to listeners.
      if (fGlobal)
      {
        IOData io = new IOData(null, IODType.RunningTime, IODSRunningTime.RestartRunningTime);
        io.Heat = heat;
        AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, io, this, DrcCmd.TimerDefault,
                                             MethodBase.GetCurrentMethod().Name, this);
      }
    }

    public void StopRunningTime()
    {
      AQDebugAccess.Instance.DebugMessage(DebugCategory.RunningTime, "---Manual Stop of RT---");
      // Destination 0 with ForceNow applies at once instead of waiting for an input.
      RollingTime.NewDestination(0, TfRtWhenNewDest.ForceNow, TfInputID.S1_START);
    }


    /// <summary>
    /// Cancel all rt stop inputs
    /// </summary>
    public void CancelRunningTimeStop()
    {
      AQDebugAccess.Instance.DebugMessage(DebugCategory.RunningTime, "---Cancel all RT STOP---");
      // Clears every wait input of RT1 in one call, whatever input set it.
      StTimerShell.NewTimer.ClearRtWaitInputs(TfRollTimeID.RT1, TfInputID.ALL, TfRtClearWaitInput.ClearAllWaitInput);
    }

    /// <summary>
    /// Arm or disarm the touchpad of one lane on one side
    /// </summary>
    /// <param name="side"></param>
    /// <param name="lane"></param>
    /// <param name="arm"></param>

    public void ArmTouchPad(HASide side, int lane, bool arm)
    {
      // strSide is used only in the log messages; any side other than Right is logged as "Left".
      string strSide = "Left";
      if (side == HASide.Right) strSide = "Right";

      ModuleID mid = MyPoolConfig.GetModuleIdFromLaneNb(lane, side);
      // A lane with no module on that side is logged and skipped; nothing is armed or disarmed.
      if (mid == ModuleID.None)
      {
        AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerActions, "Lane {1}, Side {0} Unable to arm touchpad Module Id == None", strSide, lane);
        return;
      }
      HAId haId = MyPoolConfig.GetHaId(side);
      if (haId == HAId.None)
      {
        AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerActions, "Lane {1}, Side {0} Unable to arm touchpad Harness Id == None", strSide, lane);
        return;
      }

      // The touchpad input is found from the harness, the module and the contact type together.
      TfInputID TpInput = MvvmExtCstPoolConfig.GetInputId(haId, mid, Contact.TouchPad);
      StTimerShell.NewTimer.ArmDisarmOneInput(arm, TpInput);
      if (arm)
        AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerActions, "Arm TouchPad Lane {1}, Side {0}", strSide, lane);
      else
        AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerActions, "Disarm TouchPad Lane {1}, Side {0}", strSide, lane);
    }

    public void InitTouchPadsForReactionTime(bool enable, HAId harness)
    {
      TfInputID[] tpInputs = MvvmExtCstPoolConfig.GetAllInputIDsForContact(harness, Contact.TouchPad);
      // Enabling switches to the rising edge only with a debounce of 1 in S10000 precision;
      // disabling goes back to both edges with 1000, a debounce 1000 times longer.
      if (enable)
      {
        StTimerShell.NewTimer.SetActiveSlopeSeveralInputs(TfInputSlopeMode.Rising, tpInputs);
        StTimerShell.NewTimer.SetDebouncingTimeSeveralInputs(new StTime(StPrecision.S10000, 1), tpInputs);
      }
      else
      {
        StTimerShell.NewTimer.SetActiveSlopeSeveralInputs(TfInputSlopeMode.BothSlopes, tpInputs);
        StTimerShell.NewTimer.SetDebouncingTimeSeveralInputs(new StTime(StPrecision.S10000, 1000), tpInputs);
      }
    }

    public void EnableAllContactAccordingToPoolConfig(MvvmExtCstPoolConfig pcfg)
    {
      //"Reset" all enable/disable mask
      StTimerShell.NewTimer.EnableDisableAllInputs(true);
      StTimerShell.NewTimer.EnableDisableAllTsInputs(true);

      //Disable according to pool config
      HASide side = pcfg.GetHaSide(HAId.HA1);
      // This method only disables contacts; a contact the side has is left as the reset enabled
      // it.
      if (!pcfg.IsTP(side)) EnableTP(false, HAId.HA1);
      if (!pcfg.IsPF(side)) EnablePF(false, HAId.HA1);
      if (!pcfg.IsB1(side)) EnableB1(false, HAId.HA1);
      if (!pcfg.IsB2(side)) EnableB2(false, HAId.HA1);
      if (!pcfg.IsB3(side)) EnableB3(false, HAId.HA1);

      side = pcfg.GetHaSide(HAId.HA2);
      if (!pcfg.IsTP(side)) EnableTP(false, HAId.HA2);
      if (!pcfg.IsPF(side)) EnablePF(false, HAId.HA2);
      if (!pcfg.IsB1(side)) EnableB1(false, HAId.HA2);
      if (!pcfg.IsB2(side)) EnableB2(false, HAId.HA2);
      if (!pcfg.IsB3(side)) EnableB3(false, HAId.HA2);
    }

    /// <summary>
    /// Enable or disable ALL contacts touchpads
    /// </summary>
    public void EnableTP(bool enable, HAId harness)
    {
      // Touchpads use plain inputs, while the platform and B1 to B3 methods below use timestamp
      // inputs.
      TfInputID[] InputTp = MvvmExtCstPoolConfig.GetAllInputIDsForContact(harness, Contact.TouchPad);
      StTimerShell.NewTimer.EnableDisableSeveralInputs(enable, InputTp);
    }


    public void EnablePF(bool enable, HAId harness)
    {
      TfTsInputID[] Input = MvvmExtCstPoolConfig.GetAllTsInputIDsForContact(harness, Contact.Platform);
      StTimerShell.NewTimer.EnableDisableSeveralTsInputs(enable, Input);
    }

    public void EnableB1(bool enable, HAId harness)
    {
      TfTsInputID[] Input = MvvmExtCstPoolConfig.GetAllTsInputIDsForContact(harness, Contact.B1);
      StTimerShell.NewTimer.EnableDisableSeveralTsInputs(enable, Input);
    }

    public void EnableB2(bool enable, HAId harness)
    {
      TfTsInputID[] Input = MvvmExtCstPoolConfig.GetAllTsInputIDsForContact(harness, Contact.B2);
      StTimerShell.NewTimer.EnableDisableSeveralTsInputs(enable, Input);
    }

    public void EnableB3(bool enable, HAId harness)
    {
      TfTsInputID[] Input = MvvmExtCstPoolConfig.GetAllTsInputIDsForContact(harness, Contact.B3);
      StTimerShell.NewTimer.EnableDisableSeveralTsInputs(enable, Input);
    }

    //"Reset" all enable/disable masks and opens harness power
    public void InitIO()
    {
      // With no live timer nothing is sent, and the log line below is not written.
      if (!StTimerShell.NewTimer.IsTimerAlive) return;

      AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerActions, "INIT IO");
      // state records how far the method got (0, 10 or 20) and is logged with any exception,
      // showing which step failed.
      int state = 0;
      try
      {
        //Synchronise generic output for ready to start station 1
        if (MyPoolConfig.St1Left.Value)
        {
          TfOutputID outp = GetOutputFor(OutputList.READY_Start1);
          StTimerShell.NewTimer.ResetOneOutput(outp);
        }

        state = 10;
        //Synchronise generic output for ready to start station 2
        if (MyPoolConfig.St2Left.Value)
        {
          TfOutputID outp = GetOutputFor(OutputList.READY_Start2);
          StTimerShell.NewTimer.ResetOneOutput(outp);
        }

        state = 20;

        //Arm station 1/2 (depends on Pool config)
        InitStartInputs();
        SetSamplingRate();

        //Init HA PowerState / HA SyncSignal
        EnableHarness(MyPoolConfig.Ha1Left.Value || MyPoolConfig.Ha1Right.Value,
                      MyPoolConfig.Ha2Left.Value || MyPoolConfig.Ha2Right.Value);
      }
      catch (System.Exception ex)
      {
        Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, state, ex.Message.ToString(), System.Diagnostics.EventLogEntryType.Error);
      }
    }

    public TfOutputID GetOutputFor(OutputList outp)
    {
      // Casting through byte keeps only the low 8 bits, so OutputList values must match TfOutputID
      // values below 256.
      return (TfOutputID)(byte)outp;
    }

    /// <summary>
    /// Set polarity of start out signal depending on s1d/s2d input level
    /// Polarité de la sortie Start : si au moins un start inverse alors la sortie doit être inversée, sinon pas d'inversion
    /// </summary>
    public void SetStartOutPolarity()
    {
      // inv stays 1 unless both start levels read 0; for example levels 1 and 0 keep it 1.
      int inv = 1;
      int in1 = StTimerShell.NewTimer.GetLevelOneInput(TfInputID.S1_START);
      int in2 = StTimerShell.NewTimer.GetLevelOneInput(TfInputID.S2_START);

      if (in1 == 0 && in2 == 0) inv = 0;
      StTimerShell.NewTimer.SetOneGenericOutput(inv, (TfGenOutputID)8);
    }

    public void SetSamplingRate()
    {
      int Multiple, Prediv;

      int ClockFreq = MyPoolConfig.SamplingRate.Value;

      string[] commandArgs = StApp.ExpandCommandLineArgs();

      // The switch matches case-insensitively and anywhere inside an argument, and overrides the
      // pool configuration.
      if (commandArgs.Any(p => p.ToLower().Contains("-sr1000")))
      {
        ClockFreq = 1;
      }

      // Only a rate value of 1 selects the faster setting; every other value, including 0 or an
      // unknown one, falls back to the 100 Hz setting.
      if (ClockFreq == 1)
      {
        Multiple = 1; //1000 Hz
        Prediv = 1; //1000 Hz
      }
      else
      {
        Multiple = 0; //100 Hz
        Prediv = 0; //100 Hz
      }

      // Both values go to generic outputs 9 and 10, and the two always hold the same value.
      StTimerShell.NewTimer.SetOneGenericOutput(Multiple, (TfGenOutputID)9);
      StTimerShell.NewTimer.SetOneGenericOutput(Prediv, (TfGenOutputID)10);
    }

    public TfInputID[] GetInputIds(HAId haid)
    {
      List<TfInputID> inputs = new List<TfInputID>();
      TfInputID idStart, idEnd;

      if (haid == HAId.HA1)
      {
        idStart = TfInputID.S1_START;
        idEnd = TfInputID.S1_FIN8;
      }
      else
      {
        idStart = TfInputID.S1_START;
        idEnd = TfInputID.S1_FIN8;
      }

      // Every enum value from start to end inclusive is added, so the result depends on the
      // declared order of TfInputID.
      for (TfInputID id = idStart; id <= idEnd; id++)
      {
        inputs.Add(id);
      }

      return inputs.ToArray();
    }

    public TfTsInputID[] GetTsInputIds(HAId haid, Contact contact)
    {
      List<TfTsInputID> inputs = new List<TfTsInputID>();
      // A contact matching none of the four branches keeps both bounds at None, so the loop adds
      // None once and a one-element array is returned.
      TfTsInputID tsStart = TfTsInputID.None, tsEnd = TfTsInputID.None;

      if (contact == Contact.Platform)
      {
        if (haid == HAId.HA1)
        {
          tsStart = TfTsInputID.S1_Platform1;
          tsEnd = TfTsInputID.S1_Platform12;
        }
        else
        {
          tsStart = TfTsInputID.S2_Platform1;
          tsEnd = TfTsInputID.S2_Platform12;
        }
      }
      else if (contact == Contact.B1)
      {
        if (haid == HAId.HA1)
        {
          tsStart = TfTsInputID.S1_B1_1;
          tsEnd = TfTsInputID.S1_B1_12;
        }
        else
        {
          tsStart = TfTsInputID.S2_B1_1;
          tsEnd = TfTsInputID.S2_B1_12;
        }
      }
      else if (contact == Contact.B2)
      {
        if (haid == HAId.HA1)
        {
          tsStart = TfTsInputID.S1_B2_1;
          tsEnd = TfTsInputID.S1_B2_12;
        }
        else
        {
          tsStart = TfTsInputID.S2_B2_1;
          tsEnd = TfTsInputID.S2_B2_12;
        }
      }
      else if (contact == Contact.B3)
      {
        if (haid == HAId.HA1)
        {
          tsStart = TfTsInputID.S1_B3_1;
          tsEnd = TfTsInputID.S1_B3_12;
        }
        else
        {
          tsStart = TfTsInputID.S2_B3_1;
          tsEnd = TfTsInputID.S2_B3_12;
        }
      }

      // Incrementing the enum walks the declared order, for example from Platform1 up to
      // Platform12 when those members are contiguous.
      for (TfTsInputID id = tsStart; id <= tsEnd; id++)
      {
        inputs.Add(id);
      }

      return inputs.ToArray();
    }

    /// <summary>
    /// Only stations configured on the left are touched; true prepares the ready output from time 0
    /// and false resets it.
    /// </summary>
    public void SetReady(bool state)
    {
      //Commande READY_Start1 (S1 prêt à recevoir des signaux de départ) ...
      if (MyPoolConfig.St1Left.Value)
      {
        TfOutputID outp = GetOutputFor(OutputList.READY_Start1);
        if (state)
        {
          StTimerShell.NewTimer.PrepareOutput(outp, new StTime(2, 0), 0, new StTime(2, 16777215L), new TfInputID[] { });
        }
        else
        {
          StTimerShell.NewTimer.ResetOneOutput(outp);
        }
      }

      if (MyPoolConfig.St2Left.Value)
      {
        TfOutputID outp = GetOutputFor(OutputList.READY_Start2);
        if (state)
        {
          StTimerShell.NewTimer.PrepareOutput(outp, new StTime(2, 0), 0, new StTime(2, 16777215L), new TfInputID[] { });
        }
        else
        {
          StTimerShell.NewTimer.ResetOneOutput(outp);
        }
      }
    }

    #endregion Public

    #region Private

    private int GetPolarityFor(OutputList outp)
    {
      switch (outp)
      {
        // Power, ready and start-pulse outputs map to 0 and both sync signals to 1; any other
        // value also gives 0.
        case OutputList.HA1_Power: return 0;
        case OutputList.HA1_SyncSignal: return 1;
        case OutputList.HA2_Power: return 0;
        case OutputList.HA2_SyncSignal: return 1;
        case OutputList.READY_Start1:
        case OutputList.READY_Start2: return 0;
        case OutputList.SYNCPULSE_OnStartOut: return 0;
        default:
          return 0;
      }
    }

    #endregion Private
  }
}
