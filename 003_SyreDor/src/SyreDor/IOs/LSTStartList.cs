/*
 * Assigns competitors to lanes of schedule heats from LSTStart.txt, one competitor per row. Each
 * row needs its race and round already present from LSTRace. It creates its heat when missing and
 * writes a competitor id into one slot of one lane. Every heat met is recorded in a touched list,
 * which RemoveUntouchedHeat later uses to drop heats and races the start list never mentioned.
 * ReadFile suspends the schedule connection while reading and restores it afterwards.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTStartList : LSTFileBase
    {

        // constants for the class
        private const string CstMyFileName = "LSTStart.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTStartList;

        private bool DoNotImportHeatsWithX { get; set; } = false;

        /// <summary>
        /// Not cleared by ReadFile, so it accumulates over every read done with the same instance.
        /// </summary>
        private List<MvvmExtCstCompOneHeat> m_ListOfHeatsThatHaveBeenTouched = new List<MvvmExtCstCompOneHeat>();
        public List<MvvmExtCstCompOneHeat> ListOfHeatsThatHaveBeenTouched
        {
            get { return m_ListOfHeatsThatHaveBeenTouched; }
            set { m_ListOfHeatsThatHaveBeenTouched = value; }
        }

        public MvvmExtCstScheduleOneEntryObsMapString MyMvvm { get; set; } = null;

        public LSTStartList( bool doNotImportHeatsWithX )
        {
            DoNotImportHeatsWithX = doNotImportHeatsWithX;
        }

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        public override bool AddOneElem(string[] fields)
        {
            // The fields are race index, round id, heat index, lane number, slot in the lane,
            // competitor id and an optional handicap text.
            if (fields.Count() < 6)
            {
                return false;
            }
            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            string lap = "";
            string strRaceIndex = fields[0];
            string strRoundId = fields[1];
            string strRounIndex = fields[2];
            string strLaneId = fields[3];
            string strCompetitorNumberInHeat = fields[4];
            string strCompId = fields[5];
            if (fields.Count() > 6)
            {
                lap = fields[6];
            }

            int laneId;
            int.TryParse(strLaneId, out laneId);
            int competitorNumberInHeat;
            int.TryParse(strCompetitorNumberInHeat, out competitorNumberInHeat);
            int competitorId;
            int.TryParse(strCompId, out competitorId);
            int rounIndex;
            int.TryParse(strRounIndex, out rounIndex);
            int roundId;
            int.TryParse(strRoundId, out roundId);

            // Used only to check that the lane's visual position falls within the heat's lane
            // results. The lane itself is fetched by its number.
            int iLane = ctx.PoolConfig.GetVisualPositionFromLaneNb(laneId);

            String key = strRaceIndex + "-" + strRoundId;
            // Rows for a race and round absent from the schedule are rejected, so LSTRace.txt must
            // be imported first.
            if (!MyMvvm.ContainsKey(key))
            {
                return false;
            }

            // A missing heat is created with the row's heat index as id and sort order, unless the
            // option is set and the round's map marks that heat "X".
            if (!MyMvvm[key].Heats.ContainsKey(rounIndex.ToString()))
            {
                if (DoNotImportHeatsWithX && ctx.Rounds[(ulong)roundId].TextMap[(ulong)rounIndex].str.Value.Trim() == "X")
                {
                    return false;
                }
                MyMvvm[key].Heats[rounIndex.ToString()].HeatId.Value = rounIndex.ToString();
                MyMvvm[key].Heats[rounIndex.ToString()].SortId.Value = rounIndex;
                MyMvvm[key].Heats[rounIndex.ToString()].ImportedFrom = "LST";
                MyMvvm[key].Heats[rounIndex.ToString()].ReorderLanes();
            }
            RacesStatus heatStatus = MyMvvm[key].Heats[rounIndex.ToString()].ExtHeatStatus.Value;
            MvvmExtCstCompOneHeat heat = MyMvvm[key].Heats[rounIndex.ToString()];
            // Official heats are left as they are and only marked touched, so they survive
            // RemoveUntouchedHeat.
            if (heatStatus != RacesStatus.Official)
            {
                if (heat != null)
                {
                    if (iLane < heat.LaneResults.Count())
                    {
                        // Clear all competitorsIds
                        if (!ListOfHeatsThatHaveBeenTouched.Contains(heat))
                        {
                            foreach (MvvmExtCstCompOneLane curLane in heat.LaneResults)
                            {
                                for (int i = 0; i < curLane.CompetitorId.Count(); i++)
                                {
                                    curLane.CompetitorId[(ulong)i].CompetitorId.Value = 0;
                                }
                            }
                            ListOfHeatsThatHaveBeenTouched.Add(heat);
                        }
                        MvvmExtCstCompOneLane lane = heat.GetLane(laneId);
                        if (lane != null)
                        {
                            lane.Lane.Value = laneId;
                            // For example, row "01;1;0;4;0;123" puts competitor 123 in slot 0 of
                            // lane 4 of heat "0" of race "01-1".
                            lane.CompetitorId[(ulong)competitorNumberInHeat].CompetitorId.Value = competitorId;
                            lane.LHandicap.Value = lap;
                        }
                    }
                }
            }
            else if (!ListOfHeatsThatHaveBeenTouched.Contains(heat))
            {
                ListOfHeatsThatHaveBeenTouched.Add(heat);
            }

            return true;
        }

        public override bool ReadFile(string path, bool isForced)
        {
            string filePath = GetFileName(path);

            if (!File.Exists(filePath))
            {
                return false;
            }

            RaceContext ctx = DRCAccessRace.Instance.RaceContext;

            MyMvvm = ctx.ScheduleEntries;
            // Remembers whether the schedule was connected and reconnects it only in that case.
            bool isConnected = ctx.ScheduleDisconnect();
            FieldSeparator = ";";
            TrimString = " \"";

            ReadLstFile(filePath, IODashBoard);

            if (isConnected)
            {
                ctx.ScheduleConnect();
            }
            MyMvvm.ResetUI();

            return true;
        }

        /// <summary>
        /// Call after ReadFile, which sets MyMvvm and fills the touched list. The ToList snapshots
        /// let heats and races be removed while looping. A race whose heats are all removed is
        /// removed too.
        /// </summary>
        public void RemoveUntouchedHeat()
        {
            foreach (MvvmExtCstScheduleOneEntry oneRace in MyMvvm.ToList())
            {
                foreach (MvvmExtCstCompOneHeat oneHeat in oneRace.Heats.ToList())
                {
                    if (!ListOfHeatsThatHaveBeenTouched.Contains(oneHeat))
                    {
                        oneRace.Heats.Remove(oneHeat);
                    }
                }

                // Remove the race if there is no heat
                if (oneRace.Heats.Count == 0)
                {
                    MyMvvm.Remove(oneRace);
                }
            }
        }
    }
}
