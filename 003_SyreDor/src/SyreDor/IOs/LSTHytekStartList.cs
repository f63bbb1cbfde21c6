/*
 * Imports a semicolon-separated start list into existing schedule entries and the competitor list.
 * Lines with a non-empty first field are heat headers that select the race and heat, and the lines
 * after them are competitors placed into that heat's lanes. The header state in m_MyRace and
 * m_MyHeat carries from line to line, so a rejected header makes the following competitors be
 * ignored. Optional masks restrict the import to one race-and-round key and one heat, and every
 * selected heat is recorded in ListOfHeatsThatHaveBeenTouched.
 */
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.Linq;
using SyreDor.DataAccess;
using System.IO;

namespace SyreDor.IOs
{
    class LSTHytekStartList : LSTFileBase
    {
        const string CstMyFileName = "quantum.slx";
        private MvvmExtCstScheduleOneEntry m_MyRace;
        private MvvmExtCstCompOneHeat m_MyHeat;
        List<MvvmExtCstCompOneHeat> m_ListOfHeatsThatHaveBeenTouched = new List<MvvmExtCstCompOneHeat>();
        /// <summary>
        /// -1 means no heat filter, and an empty or unparsable mask also gives -1. Otherwise it is
        /// compared with the heat number from the file minus one.
        /// </summary>
        private int m_heatMask;
        private string m_raceAndRoundIdMask;
        public List<MvvmExtCstCompOneHeat> ListOfHeatsThatHaveBeenTouched
        {
            get{return m_ListOfHeatsThatHaveBeenTouched;}
            set{m_ListOfHeatsThatHaveBeenTouched = value;}
        }
        private MvvmExtCstScheduleOneEntryObsMapString MySchedule =>
            DRCAccessRace.Instance.RaceContext?.ScheduleEntries;

        public LSTHytekStartList(string raceAndRoundIdMask, string heatMask)
        {
            if (!Int32.TryParse(heatMask, out m_heatMask))
            {
                m_heatMask = -1;
            }
            m_raceAndRoundIdMask = raceAndRoundIdMask;
        }
        private MvvmExtCstCompetitorObsMapBin MyCompetitors =>
            DRCAccessCompetitors.Instance.CompetitorsContext?.Competitors;

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        public override bool AddOneElem(string[] fields)
        {
            // Every non-empty line returns true, whether or not the header or competitor was
            // actually applied.
            if (fields.Count() == 0)
            {
                return false;
            }
            else if (fields[0].Length > 0)
            {
                AddOneHeat(fields);
            }
            else
            {
                AddOneCompetitor(fields);
            }
            return true;
        }

        public int AddOneHeat(string[] fields)
        {
            if (fields.Count() < 4)
            {
                return 0;
            }
            string strievent = fields[0];
            string heatid = fields[1];
            string round = fields[2];
            char[] numbers = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            // The padding matches the schedule import, so keys line up, for example "012-2".
            if (strievent.LastIndexOfAny(numbers) == strievent.Count() - 1)
            {
                strievent = strievent.PadLeft(3, '0');
            }
            else
            {
                strievent = strievent.PadLeft(4, '0');
            }
            int roundid = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.GetRoundIdFromAbbrev(round);
            string key = strievent + "-" + roundid.ToString();
            if (!MySchedule.ContainsKey(key))
            {
                // Clearing the race here makes AddOneCompetitor skip the competitor lines under
                // this header.
                m_MyRace = null;
                return 0;
            }
            else if (!String.IsNullOrEmpty(m_raceAndRoundIdMask))
            {
                if (key != m_raceAndRoundIdMask)
                {
                    m_MyRace = null;
                    return 0;
                }
            }
            m_MyRace = MySchedule[key];
            Int32.TryParse(heatid, out int HeatId);
            // A heat field of "3" selects the heat keyed "2".
            HeatId--;
            if (m_heatMask != -1)
            {
                if (m_heatMask != HeatId)
                {
                    m_MyHeat = null;
                    return 0;
                }
            }

            m_MyHeat = m_MyRace.Heats[HeatId.ToString()];

            // Only idle heats have their id and sort order reset and every competitor slot cleared
            // before new assignments; heats in other states keep their current lanes.
            if (m_MyHeat.ExtHeatStatus.Value == RacesStatus.Idle)
            {
                m_MyHeat.HeatId.Value = HeatId.ToString();
                m_MyHeat.SortId.Value = HeatId;
                foreach (var lane in m_MyHeat.LaneResults)
                {
                    for (int i = 0; i < lane.CompetitorId.Count(); i++)
                    {
                        lane.CompetitorId[(ulong)i].CompetitorId.Value = 0;
                    }
                }
                m_MyHeat.ReorderLanes();
            }
            m_MyHeat.ImportedFrom = "HYTEK";
            ListOfHeatsThatHaveBeenTouched.Add(m_MyHeat);
            return 1;
        }
        public int AddOneCompetitor(string[] fields)
        {
            if (fields.Count() < 9)
            {
                return 0;
            }
            if (m_MyRace == null || m_MyHeat == null)
            {
                return 0;
            }
            var gcx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            string strlane = fields[2];
            string strGenderRelay = fields[3];
            string strCompIdent = fields[1];

            Int32.TryParse(strlane, out int NbLane);
            Int32.TryParse(strGenderRelay, out int NbGenderRelay);
            Int32.TryParse(strCompIdent, out int CompID);

            // In a relay, slot 0 with an id below 100000 is shifted up by 100000, so id 42 becomes
            // 100042.
            if (m_MyHeat.LapsInfo.IsRaceRelay && NbGenderRelay == 0 && CompID < 100000)
            {
                CompID += 100000;
            }

            // A lane with no visual position in the pool layout gives a negative value, and the
            // line is dropped.
            int PosInHeat = gcx.PoolConfig.GetVisualPositionFromLaneNb(NbLane);
            if (PosInHeat < 0)
            {
                return 0;
            }

            // Unknown ids are created first, and existing competitors have their category, name
            // and nation overwritten from this line.
            if (!MyCompetitors.ContainsKey((UInt64)CompID))
            {
                MyCompetitors.CreateItem((UInt64)CompID);
            }

            var myComp = MyCompetitors[(UInt64)CompID];
            myComp.CategoryId.Value = m_MyRace.CategoryId.Value;
            myComp.CompetitorId.Value = CompID;

            string lastname = fields[4];
            string firstname = fields[5];
            myComp.Name.Value = lastname + " " + firstname;
            myComp.Nation.Value = fields[6];

            // Lane assignments are skipped for official heats, though the competitor details above
            // are still updated.
            if (m_MyHeat.ExtHeatStatus.Value != RacesStatus.Official)
            {
                if (m_MyHeat != null && PosInHeat < m_MyHeat.LaneResults.Count())
                {
                    // Slots are cleared only for a heat not already in the touched list; the heat
                    // is then added, so it is wiped at most once here.
                    if (!m_ListOfHeatsThatHaveBeenTouched.Contains(m_MyHeat))
                    {
                        foreach (var lane in m_MyHeat.LaneResults)
                        {
                            for (int i = 0; i < lane.CompetitorId.Count(); i++)
                            {
                                lane.CompetitorId[(ulong)i].CompetitorId.Value = 0;
                            }
                        }
                        m_ListOfHeatsThatHaveBeenTouched.Add(m_MyHeat);
                    }
                    var lanecomp = m_MyHeat.GetLane(NbLane);
                    if (lanecomp != null)
                    {
                        lanecomp.Lane.Value = NbLane;
                        // The gender-or-relay field picks the slot within the lane, so different
                        // values fill separate slots of one lane.
                        lanecomp.CompetitorId[(ulong)NbGenderRelay].CompetitorId.Value = CompID;
                        lanecomp.SortId.Value = PosInHeat;
                    }
                }
            }

            return 0;
        }

        public override bool ReadFile(string path, bool isForced)
        {
            var strFile = GetFileName(path);
            if (!File.Exists(strFile))
            {
                return false;
            }

            FieldSeparator = ";";
            TrimString = " \"";
            // The first line is not skipped because it can already be a heat header. The schedule
            // is disconnected while reading, and competitors are saved afterwards.
            m_skip1stLine = false;
            var racectx = DRCAccessRace.Instance.RaceContext;
            bool wasConnected = racectx.ScheduleDisconnect();
            ReadLstFile(strFile, IODashBoard);
            if (wasConnected)
            {
                racectx.ScheduleConnect();
            }
            MyCompetitors.Save();
            return true;
        }
    }
}
