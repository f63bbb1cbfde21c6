using DradeZa.Drc.Data;

namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Members are ordered from Idle to Official; Unfinished comes after them.
    /// </summary>
    public enum RacesStatus
    {
        Idle,
        WaitingForStart,
        Started,
        Finished,
        Official,
        Unfinished,
        // The states below are for QuantumAQ demo mode only (temporal states switched on and off)
        StartPulseReceived,
        /// <summary>
        /// Temporary demo states that are switched on and off.
        /// </summary>
        ReactionTimeAtStart,
        DeltaRelayTime,
        ButtonTime,
        LapMinusOne,
        EditedTimeChange
    } //ADB_RacesStatus
}
