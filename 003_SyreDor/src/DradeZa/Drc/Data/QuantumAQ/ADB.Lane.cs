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
    public enum CompetitorStatus { OK, DNS, DNF, DSQ,NONE, DCR } // ADB_CompetitorStatus
    /// <summary>
    /// Status ids (StatusId) a lane shows no status text for.
    /// </summary>
    public static class SpecialCompetitorStatus
    {
        public const int Normal = 0;
        public const int DidFinished = 4;
    }
    public enum SpecialLaps { StartingList = 0 }
    public enum RaceMediaEvents { Start, Split, Finish }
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
