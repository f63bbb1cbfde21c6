/*
 * Holds one competitor's display fields for a lane, each starting as an empty wrapper. It reads
 * and writes the handicap through the lane, falling back to the lane's first competitor entry.
 */
using System;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public class OneCompetitor
    {
        /// <summary>
        /// The lane that LHandicapProp reads and writes; it is set once by the constructor.
        /// </summary>
        private MvvmExtCstCompOneLane MyLane { get; set; }
        public Drc.DataDirectAcces.CustomDataWrapper<string> Name { get; private set; }
        public Drc.DataDirectAcces.CustomDataWrapper<string> Lane { get; private set; }
        public Drc.DataDirectAcces.CustomDataWrapper<string> RelayLane { get; private set; }
        public Drc.DataDirectAcces.CustomDataWrapper<string> Nation { get; private set; }
        public Drc.DataDirectAcces.CustomDataWrapper<Int32> SortId { get; private set; }
        public Drc.DataDirectAcces.CustomDataWrapper<Int32> RelayGroup { get; private set; }
        public Drc.DataDirectAcces.CustomDataWrapper<string> Pos { get; private set; }
        public int id { get; set; }

        public OneCompetitor(MvvmExtCstCompOneLane lane)
        {
            MyLane = lane;
            Name = new Drc.DataDirectAcces.CustomDataWrapper<string>();
            Lane = new Drc.DataDirectAcces.CustomDataWrapper<string>();
            RelayLane = new Drc.DataDirectAcces.CustomDataWrapper<string>();
            Nation = new Drc.DataDirectAcces.CustomDataWrapper<string>();
            SortId = new Drc.DataDirectAcces.CustomDataWrapper<int>();
            RelayGroup = new Drc.DataDirectAcces.CustomDataWrapper<int>();
            Pos = new Drc.DataDirectAcces.CustomDataWrapper<string>();
        }

        /// <summary>
        /// Get returns the lane's handicap, or CompetitorId[0]'s handicap when the lane value is
        /// null or empty, so CompetitorId then needs at least one entry. A non-empty set goes to
        /// the lane. An empty set clears CompetitorId[0] if the lane is already empty; otherwise it
        /// clears the lane, so a later get falls back to CompetitorId[0].
        /// </summary>
        public string LHandicapProp
        {
            get
            {
                if (string.IsNullOrEmpty(MyLane.LHandicap.Value))
                    return MyLane.CompetitorId[0].CompetitorHandicap;
                else
                    return MyLane.LHandicap.Value;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    MyLane.LHandicap.Value = value;
                else if (string.IsNullOrEmpty(MyLane.LHandicap.Value))
                    MyLane.CompetitorId[0].CompetitorHandicap = value;
                else
                    MyLane.LHandicap.Value = value;
            }
        }
    }
}
