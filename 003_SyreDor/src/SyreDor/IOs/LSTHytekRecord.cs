/*
 * Imports record times from a semicolon-separated file into the meet's record list. Each line is
 * matched to the first schedule entry with the same padded event number, limited to one race and
 * round when the constructor filter is set. A record entry keyed by that race and the record
 * number is then created or updated with the time and with the race's style, category and
 * distance. Lines with too few fields, a blank or "NT" time, or no matching race are rejected.
 */
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Linq;
using System.IO;
using SyreDor.DataAccess;

namespace SyreDor.IOs
{
    class LSTHytekRecord : LSTFileBase
    {
        const string CstMyFileName = "Quantum.rec";

        /// <summary>
        /// Both collections are captured when the object is constructed, so the importer works on
        /// the meet and race context that is current at that moment.
        /// </summary>
        private MvvmExtCstRecordEntryObsMapString m_MyMvvm = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Records;
        private MvvmExtCstScheduleOneEntryObsMapString m_MySchedule = DRCAccessRace.Instance.RaceContext.ScheduleEntries;
        private string m_raceandroundIdFilter;
        long m_count = 0;

        internal IODH_Hytek Parent { get; private set;}

        public LSTHytekRecord(Object parent, string raceandroundIdFilter)
        {
            Parent = parent as IODH_Hytek;
            m_raceandroundIdFilter = raceandroundIdFilter;
        }

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        public override bool AddOneElem(string[] fields)
        {
            m_count++;
            if (fields.Count() < 4)
            {
                return false;
            }

            char[] numbers = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };

            string eventStr = fields[0];
            // Padded the same way as schedule event numbers, so "12" matches the race id "012".
            eventStr = eventStr.PadLeft(eventStr.LastIndexOfAny(numbers) == eventStr.Count() - 1 ? 3 : 4, '0');

            string recnum = fields[1];
            string holder = fields[2];
            string time_s = fields[3];
            // The comparison ignores case, so "nt" and "NT" both skip the line.
            if (String.IsNullOrWhiteSpace(time_s) || time_s.ToLower() == "nt")
            {
                return false;
            }
            int idrec;
            // An unparsable record number leaves idrec at 0.
            Int32.TryParse(recnum, out idrec);
            var gcx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            // The first schedule entry with this event number is used, limited to the filtered
            // race and round when a filter is set.
            MvvmExtCstScheduleOneEntry race = m_MySchedule.FirstOrDefault((r) =>
            {
                return (r.RaceId.Value == eventStr) &&
                    (String.IsNullOrWhiteSpace(m_raceandroundIdFilter) || r.RaceAndRoundID == m_raceandroundIdFilter);
            });
            if (race == null)
            {
                return false;
            }
            if (!String.IsNullOrWhiteSpace(m_raceandroundIdFilter))
            {
                if (race.RaceAndRoundID != m_raceandroundIdFilter)
                {
                    return false;
                }
            }
            string key = DradeZa.Drc.Data.QuantumAQ.MvvmExtCstRecordEntry.KeyFromRace(race, idrec);

            if (!m_MyMvvm.TryGetValue(key, out DradeZa.Drc.Data.QuantumAQ.MvvmExtCstRecordEntry rec))
            {
                rec = m_MyMvvm.CreateItem(key);
            }
            rec.Time.Value = new StTime(StPrecision.HUNDRETH, time_s);
            rec.idRec.Value = idrec;
            rec.IdStyle.Value = race.StyleId.Value;
            rec.idCat.Value = race.CategoryId.Value;
            rec.idLen.Value = race.DistanceId.Value;
            rec.IdStyle.Value = race.StyleId.Value;
            // Holder names for record numbers 0, 1 and 2 go into static text shared by all record
            // entries, so the last line read for each number sets it; other numbers keep only
            // their time.
            switch (idrec)
            {
                case 0:
                    MvvmExtCstRecordEntry.Rec1Text = holder;
                    break;
                case 1:
                    MvvmExtCstRecordEntry.Rec2Text = holder;
                    break;
                case 2:
                    MvvmExtCstRecordEntry.Rec3Text = holder;
                    break;
                default:
                    break;
            }
            return true;
        }
        public override bool ReadFile(string path, bool isForced)
        {
            var file = GetFileName(path);
            if (!File.Exists(file))
            {
                return false;
            }
            FieldSeparator = ";";
            TrimString = " \"";
            m_count = 0;
            ReadLstFile(file);
            return true;
        }
    }
}
