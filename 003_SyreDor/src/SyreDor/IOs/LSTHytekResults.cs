/*
 * Writes one heat's results as a semicolon-separated .qaq file. The file starts with a header line
 * holding event, heat, lap count, round letter, format version and the running product version,
 * followed by one row per lane in key order of m_List. File names combine a three-digit data set,
 * the padded event, the heat number, the round and a sequence number that keeps rising across
 * writes. Older files for the same heat are deleted before the new name is returned, and the
 * sequence number is stored in the heat's parameters.
 */
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SyreDor.IOs
{
    class LSTHytekResults : LSTFileBase
    {
        /// <summary>
        /// Sorted by key, so lane rows are written in key order rather than in insertion order.
        /// </summary>
        public SortedList<string, HytekOneLaneResultElem> m_List;
        private readonly MvvmExtCstCompOneHeat m_Heat;
        private readonly string m_RoundChar;


        const string sm_FileFormatVersion = "100";
        private readonly string m_DataSet = "001";

        public LSTHytekResults(MvvmExtCstCompOneHeat heat, string dataSet)
        {
            m_Heat = heat;
            m_RoundChar = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Rounds[(ulong)m_Heat.GetRaceParent().RoundId.Value].ShortRoundName.Value;
            m_List = new SortedList<string, HytekOneLaneResultElem>();
            if (!Int32.TryParse(dataSet, out int Id))
            {
                Id = 1;
            }
            // Any number is reduced to three digits, so "1234" gives "234"; unparsable input gives
            // "001".
            m_DataSet = (Id % 1000).ToString("000");
        }

        public int GetNextSeqId(string path)
        {
            var files = System.IO.Directory.EnumerateFiles(path, m_DataSet + "*.qaq");
            int maxFileNb = 0;
            foreach (var pathVar in files)
            {
                // The four characters just before ".qaq" hold the sequence number, so a name
                // ending in "0007.qaq" gives 7 and the method returns 8. Any file of the data set
                // counts, whatever its heat.
                var DotIndex = pathVar.Length - 8;
                if (DotIndex > 0)
                {
                    Int32.TryParse(pathVar.Substring(DotIndex, 4), out int NbInFile);

                    maxFileNb = Math.Max(maxFileNb, NbInFile);
                }
            }
            return maxFileNb + 1;
        }

        public string GetFileName(string path)
        {
            int SeqNb = GetNextSeqId(path);

            Int32.TryParse(m_Heat.HeatId.Value, out int nbInt);
            string Event = m_Heat.GetRaceParent().RaceId.Value;
            // An event ending in a digit gets a trailing hyphen before padding, so "12" becomes
            // "012-".
            if(Event.Last() >= '0' && Event.Last() <= '9')
            {
                Event += "-";
            }
            int HeatNb = 0;

            Int32.TryParse(m_Heat.HeatId.Value, out HeatNb);
            // Heat ids are incremented by one unless the heat was imported from SWIMIFY, so heat
            // id "0" is written as "01".
            if(m_Heat.ImportedFrom != "SWIMIFY")
            {
                HeatNb++;
            }
            string searchpattern = string.Format("{0}-{1}{2}{3}*.qaq", m_DataSet, Event.PadLeft(4, '0'), HeatNb.ToString().PadLeft(2, '0'), m_RoundChar);
            var files = System.IO.Directory.EnumerateFiles(path, searchpattern);
            foreach (var pathVar in files)
            {
                File.Delete(pathVar);
            }

            var WrapTiming = m_Heat.Params;
            WrapTiming[HeatParams.HeatSeqNb.ToString()].str.Value = SeqNb.ToString();

            // Example: data set "001", event "12", heat id "0", round "F" and sequence 8 give
            // "001-012-01F0008.qaq".
            searchpattern = string.Format("{0}-{1}{2}{3}{4:0000}.qaq", m_DataSet, Event.PadLeft(4, '0'), HeatNb.ToString().PadLeft(2, '0'), m_RoundChar, SeqNb);
            return Path.Combine(path, searchpattern);
        }

        public override bool AddOneElem(string line)
        {
            return true;
        }
        public override bool WriteFile(string path)
        {
            if (m_List == null)
            {
                return false;
            }

            int line = 0;
            try
            {
                var MyModule = Process.GetCurrentProcess().MainModule;

                var tempList = new List<string>();
                string header = string.Format("{0};{1};{2};{3};{4};QuantumAQ;{5}", m_Heat.GetRaceParent().RaceId.Value, m_Heat.HeatStr,
                    m_Heat.LapsInfo.GetNbOfLaps(), m_RoundChar, sm_FileFormatVersion, MyModule.FileVersionInfo.ProductVersion);

                tempList.Add(header);
                tempList.AddRange(m_List.Select((item) => { return item.Value.ToString(); }));
                string filename = GetFileName(path);
                WriteLstFile(filename, tempList, false, 10);
            }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(GetType().Name, MethodInfo.GetCurrentMethod().Name, line, ex.Message, EventLogEntryType.Error);
                return false;
            }
            return true;
        }
    }
}
