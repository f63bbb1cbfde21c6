/*
 * Sorts schedule entries by the column held in m_column, in the direction held in m_direction.
 * Compare settles null entries first and passes race ids to CompareWithRaceId. It compares counts
 * and ids as numbers and abbreviations and time as ordinal strings, then negates the result when
 * the direction is not ascending.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DradeZa.Drc.Data.QuantumAQ;

namespace SyreDor.Comparers
{
    /// <summary>
    /// comparer class for usage in TableTimingsSchedule sorting
    /// </summary>
    public class RaceComparer : Comparer<MvvmExtCstScheduleOneEntry>
    {

        /// <summary>
        /// enumeration of columns in table timing schedule
        /// </summary>
        public enum ColumnList : int
        {
            RaceId = 1,
            NbOfHeats = 2,
            Round = 3,
            Distance = 4,
            Category = 5,
            Style = 6,
            Time = 7,
            SortId = 8,
        }

        /// <summary>
        /// used to select raceId, nbOfHeats, category, distance, style round, time or sortId
        /// </summary>
        public ColumnList m_column = ColumnList.RaceId;
        
        
        /// <summary>
        /// sorting direction
        /// </summary>
        public ListSortDirection m_direction;


        /// <summary>
        /// compares entries by race id
        /// </summary>
        public int CompareWithRaceId(MvvmExtCstScheduleOneEntry x, MvvmExtCstScheduleOneEntry y)
        {
            // The integer form of the race id decides first. Only when the integers are equal does
            // the raw race id string decide, by ordinal comparison.
            if (x.RaceIdAsInt > y.RaceIdAsInt)
            {
                return 1;
            }
            if (x.RaceIdAsInt < y.RaceIdAsInt)
            {
                return -1;
            }
            return String.CompareOrdinal(x.RaceId.Value, y.RaceId.Value);
        }

        /// <summary>
        /// entry point for comparer
        /// </summary>
        public override int Compare(MvvmExtCstScheduleOneEntry x, MvvmExtCstScheduleOneEntry y)
        {
            int ret = 0;

            MvvmExtCstScheduleOneEntry xE = x as MvvmExtCstScheduleOneEntry;
            MvvmExtCstScheduleOneEntry yE = y as MvvmExtCstScheduleOneEntry;
            // Null entries sort first, and these returns bypass the direction step, so nulls stay
            // first in both directions.
            if (xE == null && yE == null)
            {
                return 0;
            }
            else if (xE == null)
            {
                return -1;
            }
            else if (yE == null)
            {
                return 1;
            }

            switch (m_column)
            {
                case ColumnList.RaceId:
                    ret = CompareWithRaceId(xE, yE);
                    break;
                case ColumnList.NbOfHeats:
                    // Orders by how many heats each entry holds.
                    ret = xE.Heats.Count.CompareTo(yE.Heats.Count);
                    break;
                case ColumnList.Round:
                    ret = xE.RoundId.Value.CompareTo(yE.RoundId.Value);
                    break;
                case ColumnList.Distance:
                    ret = xE.DistanceValue.Value.CompareTo(yE.DistanceValue.Value);
                    break;
                case ColumnList.Category:
                    ret = String.CompareOrdinal(xE.CategoryAbbrevString.Value, yE.CategoryAbbrevString.Value);
                    break;
                case ColumnList.Style:
                    ret = String.CompareOrdinal(xE.StyleAbbrevString.Value, yE.StyleAbbrevString.Value);
                    break;
                case ColumnList.Time:
                    // Time is compared as text, so it follows clock order only when both strings
                    // share one fixed format; "09:30" sorts before "10:00", but "9:30" sorts after
                    // it.
                    ret = String.CompareOrdinal(xE.Time.Value,yE.Time.Value);
                    break;
                case ColumnList.SortId:
                    ret = xE.SortId.Value.CompareTo(yE.SortId.Value);
                    break;
            }
            // Any direction other than Ascending negates the result. A column value outside the
            // enum leaves ret at 0, so the two entries count as equal.
            if (m_direction == ListSortDirection.Ascending)
            {
                return ret;
            }
            return ret * -1;
        }
  
    }
}
