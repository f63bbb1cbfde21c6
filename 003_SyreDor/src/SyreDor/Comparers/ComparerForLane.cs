/*
 * Orders lanes for a ranking, either by their current progress or, when a lap number is passed to
 * the constructor, by that one lap. Both paths first compare status in reverse. They then look at
 * the official time pulse of the lap in question, placing the larger net time first and, on a tie,
 * the larger sequence id first. A missing lap or pulse sorts before a present one, and two missing
 * ones count as equal.
 */
using System;
using System.Collections.Generic;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc;
using DradeZa.Drc.Data;

namespace SyreDor.Comparers
{
    public class ComparerForLane : Comparer<MvvmExtCstCompOneLane>
    {
        /// <summary>
        /// Lap to rank on; -1 selects the current-progress ordering in Compare.
        /// </summary>
        private int m_lap;
        public ComparerForLane(int lap = -1)
        {
            m_lap = lap;
        }

        public override int Compare(MvvmExtCstCompOneLane x, MvvmExtCstCompOneLane y)
        {
            // Any value other than -1, other negatives included, takes the per-lap path.
            if (m_lap != -1)
            {
                return CompareForLap(x, y);
            }
            int ret = 0;
           
            // Status is negated so a higher status id sorts first; for example, 3 against 1 gives
            // CompareTo 1, which is returned as -1.
            ret = x.StatusId.Value.CompareTo(y.StatusId.Value);
            if (ret != 0)
            {
                return -ret;
            }
            // Lap count is not negated, so a lane on lap 2 sorts before one on lap 5.
            ret = x.CurrentLap.Value.CompareTo(y.CurrentLap.Value);
            if (ret != 0)
            {
                return ret;
            }
            // A lane without a current lap sorts before one that has a current lap.
            if (x.CurrentMvvmLap == null && y.CurrentMvvmLap == null)
            {
                return 0;
            }
            else if (x.CurrentMvvmLap == null)
            {
                return -1;
            }
            else if (y.CurrentMvvmLap == null)
            {
                return 1;
            }
            MvvmExtCstPoolEventsOnePulse xt = x.CurrentMvvmLap.OfficialTimePulse;
            MvvmExtCstPoolEventsOnePulse yt = y.CurrentMvvmLap.OfficialTimePulse;

            //test d'égalité
            if (xt == null && yt == null)
            {
                return 0;
            }
            else if (xt == null)
            {
                return -1;
            }
            else if (yt == null)
            {
                return 1;
            }
            // Negated so the larger net time comes first: when x has the larger time, CompareTo
            // gives 1 and -1 is returned, placing x before y.
            ret = xt.NetTime.Value.CompareTo(yt.NetTime.Value);
            if (ret != 0)
            {
                return -ret;
            }
            // equal times: order lanes by pulse sequence
            return -xt.SeqID.Value.CompareTo(yt.SeqID.Value);
        }

      
        public int CompareForLap(MvvmExtCstCompOneLane x, MvvmExtCstCompOneLane y)
        {
            int ret = 0;
            ret = x.StatusId.Value.CompareTo(y.StatusId.Value);
            if (ret != 0)
            {
                return -ret;
            }
            // When GetLap gives null for a lane, that lane sorts first, and two nulls compare
            // equal.
            MvvmExtCstCompOneLap xl = x.GetLap(m_lap);
            MvvmExtCstCompOneLap yl = y.GetLap(m_lap);
            if (xl == null && yl == null)
            {
                return 0;
            }
            else if (xl == null)
            {
                return -1;
            }
            else if (yl == null)
            {
                return 1;
            }
            MvvmExtCstPoolEventsOnePulse xt = xl.OfficialTimePulse;
            MvvmExtCstPoolEventsOnePulse yt = yl.OfficialTimePulse;

            //test d'égalité
            if (xt == null && yt == null)
            {
                return 0;
            }
            else if (xt == null)
            {
                return -1;
            }
            else if (yt == null)
            {
                return 1;
            }
            ret = xt.NetTime.Value.CompareTo(yt.NetTime.Value);
            if (ret != 0)
            {
                return -ret;
            }
            // Ties on net time fall back to sequence id, again with the larger value first.
            return -xt.SeqID.Value.CompareTo(yt.SeqID.Value);
        }
    }
}
