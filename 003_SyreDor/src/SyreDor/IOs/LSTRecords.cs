/*
 * Loads the meet's record list from LSTRec.txt into the current meet's Records map, replacing and
 * saving it. Each row gives distance, style, record type, category, time, holder, date and place.
 * These are followed by optional pairs of split distance and split time.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTRecords : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTRec.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTRecords;

        public MvvmExtCstRecordEntryObsMapString MyMvvm { get; set; } = null;

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        /// <summary>
        /// Rows need at least eight fields. The split pairs start at field 8.
        /// </summary>
        public override bool AddOneElem(string[] fields)
        {
            // 01;1;1;FR;00:02:07.63;"Name";"07.07.2007";"Place";1;00:00:26.73;2;00:00:53.67;3;00:01:20.38;4;00:01:46.97;5;00:02:07.63;
            if (fields.Count() < 8)
            {
                return false;
            }

            string strDist = fields[0];
            string strStyleId = fields[1];
            string strRecordId = fields[2];
            string strCategId = fields[3];
            string strTime = fields[4];
            string strConc = fields[5];
            string strDate = fields[6];
            string strPlace = fields[7];
            
            List<string> laps = new List<string>();
            List<string> lapsDist = new List<string>();
            // More than nine fields means at least one full pair, and pairs are read until an
            // empty field. For the sample line, the trailing ';' yields an empty field 18, so five
            // pairs are taken from fields 8 to 17.
            if (fields.Length > 9)
            {
                for (int i=8; i<fields.Length; i+= 2)
                {
                    if (fields[i] == "")
                    {
                        break;
                    }
                    lapsDist.Add(fields[i]);
                    laps.Add(fields[i + 1]);
                }
            }
            int distIndex;
            int.TryParse(strDist, out distIndex);
            int stIndex;
            int.TryParse(strStyleId, out stIndex);
            int recIndex;
            int.TryParse(strRecordId, out recIndex);

            // The category abbreviation is matched against the meet's categories. No match gives
            // index 0, so categories should be loaded first.
            int indexCat = 0;
            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            for (int i = 0; i < ctx.Categories.Count; i++)
            {
                if (ctx.Categories[(ulong)i].CategoryAbbrev.Value == strCategId)
                {
                    indexCat = i;
                    break;
                }
            }

            // StTime parses the file's time text, such as 00:02:07.63.
            StTime time = new StTime(0);
            time.FromString(strTime);

            // The key uses the raw text of distance, style and record id plus the category index,
            // e.g. "01-1-1-3" when FR is category 3. Rows with the same key write to the same
            // entry.
            string key = strDist + "-" + strStyleId + "-" + strRecordId + "-" + indexCat;
            MvvmExtCstRecordEntry rec = MyMvvm[key];
            rec.idCat.Value = indexCat;
            rec.idLen.Value = distIndex;
            rec.idRec.Value = recIndex;
            rec.IdStyle.Value = stIndex;
            rec.Name.Value = strConc;
            rec.Place.Value = strPlace;
            rec.Time.Value = time;
            // The date is read as day-first dotted, the same on every culture; an empty or
            // unreadable date is left unset.
            if (DateTime.TryParseExact(strDate, "d.M.yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                rec.Date.Value = date;
            }

            // Laps
            int index = 0;
            // The lap lists are cleared first so the entry holds only this row's splits. Times and
            // distances are added in the same order, so index i of each list describes one split.
            MyMvvm[key].LapTimes.Clear();
            foreach (string strTimeLap in laps)
            {
                StTime lapTime = new StTime(0);
                lapTime.FromString(strTimeLap);

                rec.LapTimes.Add();
                rec.LapTimes[index].LapTime.Value = lapTime;
                index++;
            }

            // Partials
            index = 0;
            rec.LapDistances.Clear();
            foreach (string strDistPartial in lapsDist)
            {
                // An unreadable split distance is stored as 0.
                int.TryParse(strDistPartial, out int distPartial);
                rec.LapDistances.Add();
                rec.LapDistances[index].LapDistance.Value = distPartial;
                index++;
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

            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            MyMvvm = ctx.Records;
            FieldSeparator = ";";
            TrimString = " \"";

            MyMvvm.Clear();

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }

    }
}
