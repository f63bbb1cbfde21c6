/*
 * Pairs a set of lanes with a Mode that chooses heat rank or summary rank for podium placing.
 */
using System.Collections.Generic;

namespace SyreDor.ViewModels
{
    public class PodiumInfo
    {
        public IEnumerable<DradeZa.Drc.Data.QuantumAQ.MvvmExtCstCompOneLane> lanes { get; set; }

        public enum mode
        {
            UseHeatRank,
            UseSummaryRank,
        }
        public mode Mode { get; set; }
    }
}
