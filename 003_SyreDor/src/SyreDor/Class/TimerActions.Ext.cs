using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.Class
{
  public partial class TimerActions
  {
    /// <summary>
    /// First set-up once the timer answers: touchpads in their normal (both slopes) mode, then
    /// the usual IO initialisation.
    /// </summary>
    public void InitIOFirstTime()
    {
      InitTouchPadsForReactionTime(false, HAId.HA1);
      InitTouchPadsForReactionTime(false, HAId.HA2);
      InitIO();
    }

    /// <summary>
    /// Enables the start inputs of the stations present in the pool configuration and sets the
    /// start out polarity from their level.
    /// </summary>
    public void InitStartInputs()
    {
      StTimerShell.NewTimer.EnableDisableOneInput(MyPoolConfig.St1Left.Value, TfInputID.S1_START);
      StTimerShell.NewTimer.EnableDisableOneInput(MyPoolConfig.St2Left.Value, TfInputID.S2_START);
      SetStartOutPolarity();
    }

    /// <summary>
    /// Disarms both start inputs after (or instead of) a synchronisation on a start pulse.
    /// </summary>
    public void DisarmStartsForSynchronization()
    {
      StTimerShell.NewTimer.ArmDisarmOneInput(false, TfInputID.S1_START);
      StTimerShell.NewTimer.ArmDisarmOneInput(false, TfInputID.S2_START);
    }

    public void EnableHarness(bool enable)
    {
      EnableHarness(enable, enable);
    }

    /// <summary>
    /// Switches the power of each harness, then resynchronises them; harness IO follows once
    /// the sync pulse is out.
    /// </summary>
    public void EnableHarness(bool ha1, bool ha2)
    {
      SetHarnessPower(OutputList.HA1_Power, ha1);
      SetHarnessPower(OutputList.HA2_Power, ha2);
      SynchronizeHarnesses(ha1, ha2);
    }

    private void SetHarnessPower(OutputList outp, bool on)
    {
      TfOutputID output = GetOutputFor(outp);
      if (on)
        StTimerShell.NewTimer.PrepareOutput(output, new StTime(2, 0), GetPolarityFor(outp), new StTime(2, 16777215L), new TfInputID[] { });
      else
        StTimerShell.NewTimer.ResetOneOutput(output);
    }

    private void EnableDisableHarnessIO(bool enable)
    {
      StTimerShell.NewTimer.EnableDisableHarnessStatus(enable);
    }

    /// <summary>
    /// Clears the running time stop inputs of the touchpads of the given harnesses, so their
    /// power-up pulses cannot stop the running time.
    /// </summary>
    public void SynchronizeHarnessesStop(bool ha1, bool ha2)
    {
      if (ha1) ClearRtStops(HAId.HA1);
      if (ha2) ClearRtStops(HAId.HA2);
    }

    private void ClearRtStops(HAId harness)
    {
      foreach (TfInputID input in MvvmExtCstPoolConfig.GetAllInputIDsForContact(harness, Contact.TouchPad))
        StTimerShell.NewTimer.ClearRtWaitInputs(TfRollTimeID.RT1, input, TfRtClearWaitInput.ClearAllWaitInput);
    }
  }
}
