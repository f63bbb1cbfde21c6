/*
 * Sorts heats for a table by one selectable column and direction, both set through the public
 * fields before sorting. Compare settles null entries first, then computes an ascending result for
 * the chosen column and flips its sign for descending order.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DradeZa.Drc.Data.QuantumAQ;

namespace SyreDor.Comparers
{
    /// <summary>
    /// Comparer used to sort heats in TableRacesSchedule
    /// </summary>
    public class HeatComparer : Comparer<MvvmExtCstCompOneHeat>
    {
        /// <summary>
        /// used to get direction : ascending or descending
        /// </summary>
        public ListSortDirection m_direction;

        /// <summary>
        /// allows selection of column to be sorted : HeatStr, NbSwimmers, Status or SortId
        /// </summary>
        public ColumnList m_column = ColumnList.HeatStr;



        /// <summary>
        /// enumeration of columns in race schedule
        /// </summary>
        public enum ColumnList : int
        {
            HeatStr = 1,
            NbSwimmers = 2,
            Status = 3,
            SortId = 4
        }


   
        /// <summary>
        /// entry point for comparer
        /// </summary>
        public override int Compare(MvvmExtCstCompOneHeat x, MvvmExtCstCompOneHeat y)
        {
            int ret = 0;

            MvvmExtCstCompOneHeat xE = x as MvvmExtCstCompOneHeat;
            MvvmExtCstCompOneHeat yE = y as MvvmExtCstCompOneHeat;
            // Null entries sort before non-null ones and two nulls are equal. These returns bypass
            // the direction step, so nulls stay first in both directions.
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
                case ColumnList.HeatStr:

                    int heatxVal, heatyVal;

                    // Heat labels that both parse as integers compare as numbers, so "2" sorts
                    // before "10". If either label fails to parse, ordinal string comparison is
                    // used, where "10" sorts before "2".
                    var isIntxVal = int.TryParse(xE.HeatStr, out heatxVal);
                    var isInty = int.TryParse(yE.HeatStr, out heatyVal);

                    if (isIntxVal && isInty)
                    {
                        ret = heatxVal.CompareTo(heatyVal);
                    }
                    else
                    {
                        ret = String.CompareOrdinal(xE.HeatStr, yE.HeatStr);
                    }
                    break;
                case ColumnList.NbSwimmers:
                    ret = xE.SwimmersCount.Value.CompareTo(yE.SwimmersCount.Value);
                    break;
                case ColumnList.Status:
                    ret = xE.HeatStatus.Value.CompareTo(yE.HeatStatus.Value);
                    break;

                case ColumnList.SortId:
                    ret = xE.SortId.Value.CompareTo(yE.SortId.Value);
                    break;
            }
            // Any direction other than Ascending negates the result. A column value outside the
            // enum leaves ret at 0, so the two heats count as equal.
            if (m_direction == ListSortDirection.Ascending)
            {
                return ret;
            }
            return ret * -1;
        } 
  
    }
}
