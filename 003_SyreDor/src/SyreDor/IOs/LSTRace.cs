/*
 * Builds race schedule entries, each holding its heats, from LSTRace.txt. Rows are added to the
 * current race context's schedule without clearing it, keyed "race index-round id", the same key
 * LSTStartList looks up. Category abbreviations and each round's heat map come from the current
 * meet, so categories and rounds should be loaded first.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTRace : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTRace.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTRace;

        public MvvmExtCstScheduleOneEntryObsMapString MyMvvm { get; set; } = null;

        /// <summary>
        /// Gives each row its position in the file as SortId. ReadFile resets it to 0 before each
        /// read.
        /// </summary>
        int m_CurrentSortId = 0;

        private bool DoNotImportHeatsWithX { get; set; } = false;

        public LSTRace(bool doNotImportHeatsWithX = false)
        {
            DoNotImportHeatsWithX = doNotImportHeatsWithX;
        }
        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }


        public override bool AddOneElem(string[] fields)
        {
            // 01;1;1;4;5;"FINA";"8.08.2019";"10:27"
            if (fields.Count() < 8)
            {
                return false;
            }
            string strIndex = fields[0];
            string strRoundId = fields[1];
            string strHeatCnt = fields[2];
            string strDistId = fields[3];
            string strStyleId = fields[4];
            string strCategoryAbreviated = fields[5].Trim('"');
            string strDate = fields[6].Trim('"');
            string strTime = fields[7].Trim('"');

            int distId;
            int.TryParse(strDistId, out distId);
            int styleId;
            int.TryParse(strStyleId, out styleId);
            int roundId;
            int.TryParse(strRoundId, out roundId);
            int heatCnt;
            int.TryParse(strHeatCnt, out heatCnt);
            // For the sample row the key is "01-1". RaceId keeps the unparsed text "01", while the
            // numeric fields hold parsed values, or 0 when a value is unreadable.
            MvvmExtCstScheduleOneEntry raceElemt = MyMvvm.CreateItem(strIndex + "-" + strRoundId);

            raceElemt.RaceId.Value = strIndex;
            raceElemt.RoundId.Value = roundId;
            raceElemt.DistanceId.Value = distId;
            raceElemt.StyleId.Value = styleId;
            raceElemt.SortId.Value = m_CurrentSortId++;
            // An empty date or time leaves the existing value in place.
            if (strDate != "")
            {
                raceElemt.Date.Value = strDate;
            }
            if (strTime != "")
            {
                raceElemt.Time.Value = strTime;
            }

            // With no matching abbreviation the index stays 0, the first category.
            int indexCat = 0;
            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            for (int i = 0; i < ctx.Categories.Count; i++)
            {
                if (ctx.Categories[(ulong)i].CategoryAbbrev.Value == strCategoryAbreviated)
                {
                    indexCat = i;
                    break;
                }
            }
            raceElemt.CategoryId.Value = indexCat;
            raceElemt.UpdatePartial();

            // Add heats
            for (int i = 0; i < heatCnt; i++)
            {
                // Heat keys run from "0" to heatCnt-1. With the option on, heat i is skipped when
                // entry i of the round's text map trims to "X". For example, a map read as "AAA",
                // "X  " keeps heat 0 and drops heat 1.
                if (!(DoNotImportHeatsWithX && ctx.Rounds[(ulong)roundId].TextMap[(ulong)i].str.Value.Trim() == "X"))
                {
                    raceElemt.Heats[i.ToString()].HeatId.Value = i.ToString();
                    raceElemt.Heats[i.ToString()].SortId.Value = i;
                    raceElemt.Heats[i.ToString()].ImportedFrom = "LST";
                }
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
            m_CurrentSortId = 0;
            FieldSeparator = ";";
            TrimString = " \"";

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }
    }
}
