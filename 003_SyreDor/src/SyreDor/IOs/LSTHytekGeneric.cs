/*
 * Imports a semicolon-separated schedule file, turning each line into a schedule entry keyed by
 * event number and round id. For each line it looks up or creates the matching distance and
 * category in the meet globals, saving those lists as soon as an item is added, and it maps the
 * style letter to a number. ReadFile must set the target schedule collection and reset the line
 * counter before the base reader calls AddOneElem. During the import the schedule is disconnected,
 * and it is reconnected only if it had been connected.
 */
using DradeZa.Drc;
using SyreDor.Class;
using System;
using System.Linq;
using System.IO;
using SyreDor.DataAccess;

namespace SyreDor.IOs
{
    class LSTHytekGeneric : LSTFileBase
    {
        const string CstMyFileName = "Quantum.sch";
        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTRace;

        private DradeZa.Drc.Data.QuantumAQ.MvvmExtCstScheduleOneEntryObsMapString m_MyMvvm;
        /// <summary>
        /// Counts the lines handed to AddOneElem, including rejected ones, and supplies both the
        /// sort id and the generated entry time.
        /// </summary>
        long m_count = 0;

        internal IODH_Hytek Parent { get; private set;}

        public LSTHytekGeneric( Object parent)
        {
            Parent = parent as IODH_Hytek;
        }

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        public override bool AddOneElem(string[] fields)
        {
            // id takes the value before the increment, so the first line gets sort id 0 while
            // m_count is already 1 when the time is built below; each line therefore gets a later
            // time than the one before.
            long id = m_count++;

            if (fields.Count() < 10)
            {
                return false;
            }


            string strievent = fields[0];
            char[] numbers = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
            // Event numbers ending in a digit are zero-padded to three characters and others to
            // four, so "12" becomes "012" and "12A" becomes "012A".
            strievent = strievent.PadLeft(strievent.LastIndexOfAny(numbers) == strievent.Count() - 1 ? 3 : 4, '0');
            string categoryStr = fields[3];
            string StrStyle = fields[7].Trim(new char[] { '"' });
            string StrFS = fields[8].Trim(new char[] { '"' });
            string StrRound = fields[9].Trim(new char[] { '"' });
            Int32.TryParse(fields[4], out int HeightOfLanes);
            Int32.TryParse(fields[5], out int ContinentalStyle);
            Int32.TryParse(fields[6], out int Laplength);
            var gcx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            int roundid = gcx.GetRoundIdFromAbbrev(StrRound);
            int DistanceIndex = -1;
            bool IsRelay = StrFS == "R";
            foreach (var item in gcx.Distances)
            {
                // A distance matches only when both the length and the relay flag agree, where
                // relay means more than one leg.
                bool rly = item.NbOfRelays.Value > 1;
                if ((item.Distance.Value == Laplength) && (rly == IsRelay))
                {
                    DistanceIndex = (int)item.ObjectInfo.Key;
                    break;
                }
            }
            if (DistanceIndex == -1)
            {
                var dist = gcx.Distances.CreateItem((ulong)gcx.Distances.Count);
                dist.Distance.Value = Laplength;
                if (IsRelay)
                {
                    // New relay distances get four legs and a label of four times a quarter of the
                    // length, so 200 gives "4x50"; a zero length is treated as 4 and gives "4x1".
                    int rlen = Laplength != 0 ? Laplength : 4;
                    dist.DistanceStr.Value = "4x"+(rlen/4).ToString();
                    dist.NbOfRelays.Value = 4;
                }
                else
                {
                    dist.NbOfRelays.Value = 1;
                    dist.DistanceStr.Value = Laplength.ToString();
                }
                DistanceIndex = (int)dist.ObjectInfo.Key;
                gcx.Distances.Save();
            }
            int EventType = 0;
            switch (StrStyle)
            {
                case "A":
                    EventType = 0;
                    break;
                case "B":
                    EventType = 1;
                    break;
                case "C":
                    EventType = 2;
                    break;
                case "D":
                    EventType = 3;
                    break;
                case "E":
                    EventType = 4;
                    break;
                default:
                    break;
            }

            // Format the category name
            if ((HeightOfLanes == 0) && (ContinentalStyle != 109))
            {
                // Example with base "W": fields 0 and 12 give "W12-", 13 and 109 give "W13+", 11
                // and 12 give "W11-12"; 0 with 109 leaves the name unchanged.
                categoryStr += ContinentalStyle.ToString() + "-";
            }
            else if ((HeightOfLanes != 0) && (ContinentalStyle == 109))
            {
                categoryStr += HeightOfLanes.ToString()+ "+";
            }
            else if ((HeightOfLanes != 0) && (ContinentalStyle != 109))
            {
                categoryStr += HeightOfLanes.ToString() + "-" + ContinentalStyle.ToString();
            }

            // Only the first category whose abbreviation equals the built name is used; otherwise
            // a new one is created with that name as both abbreviation and full name.
            int CategoryIndex = -1;
            foreach (var item in gcx.Categories.Where( (item) => { return item.CategoryAbbrev.Value == categoryStr;}))
            {
                CategoryIndex = (int)item.ObjectInfo.Key;
                break;
            }
            if (CategoryIndex == -1)
            {
                var cat = gcx.Categories.CreateItem((ulong)gcx.Categories.Count);
                cat.CategoryAbbrev.Value = categoryStr;
                cat.Category.Value = categoryStr;
                CategoryIndex = (int)cat.ObjectInfo.Key;
                gcx.Categories.Save();
            }

            var Item = m_MyMvvm.CreateItem(strievent + "-" + roundid.ToString());
            Item.RaceId.Value = strievent;
            Item.RoundId.Value = roundid;
            Item.DistanceId.Value = DistanceIndex;
            Item.StyleId.Value = EventType;
            Item.SortId.Value = (int)id;
            Item.CategoryId.Value = CategoryIndex;
            Item.Time.Value = new StTime(StPrecision.SECOND, m_count * 1000).ToString("HH:MM:SS");
            if (Parent.Params.AutoSetRTInWater)
            {
                // With the automatic option on, style 1 entries and style 4 relays are flagged to
                // start in the water.
                if (Item.StyleId.Value == 1 || (Item.StyleId.Value == 4 && IsRelay))
                {
                    Item.IsStartInWater = true;
                }
			}

            Item.UpdatePartial();
            return true;
        }

        public override bool ReadFile(string path, bool isForced)
        {
            var file = GetFileName(path);
            if (!File.Exists(file))
            {
                return false;
            }
            LangInterface.UpdateDefaultLists(DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx, true, true, true, true, true);
            var racectx = DRCAccessRace.Instance.RaceContext;
            m_MyMvvm = racectx.ScheduleEntries;
            // ScheduleDisconnect reports whether the schedule was connected, so the import
            // restores that earlier state afterwards.
            bool wasConnected = racectx.ScheduleDisconnect();
            FieldSeparator = ";";
            TrimString = " \"";
            m_count = 0;
            ReadLstFile(file);
            if (wasConnected)
            {
                racectx.ScheduleConnect();
            }
            racectx.ScheduleEntries.ResetUI();
            return true;
        }
    }
}
