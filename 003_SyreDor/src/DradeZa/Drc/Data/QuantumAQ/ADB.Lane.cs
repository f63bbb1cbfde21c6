namespace DradeZa.Drc.Data.QuantumAQ
{
    /// <summary>
    /// Unknown comes last, so a default value means WaitingStart.
    /// </summary>
    public enum LaneStatus
    {
        WaitingStart,
        WaitingSplit,
        WaitingFinish,
        Finished,
        FinishedSplit,
        Unknown
    } //ADB_LaneStatus
    /// <summary>
    /// NONE is last; a default status is OK, not NONE.
    /// </summary>
    public enum CompetitorStatus { OK, DNS, DNF, DSQ,NONE } // ADB_CompetitorStatus
    /// <summary>
    /// FinalRankWithDSQs sorts by rank with disqualified entries included.
    /// </summary>
    public enum LaneSort
    {
        ByPos,
        ByLane,
        ByRank,
        FinalRankWithDSQs
    } //ADB_LaneSort
}
