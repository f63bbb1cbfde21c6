/*
 * Keeps result records in memory, sorted by their five-part key, and moves them to and from a
 * semicolon-separated text file in a given folder. ReadFile sets the separator and trim characters
 * and hands the file to the base reader. AddOneElem parses one line into a OneResultElem and
 * stores it, and MergeListWithNewElem overwrites stored records that share a key. WriteFile emits
 * a header and then each record in key order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.IOs
{
    internal class LSTResults : LSTFileBase
    {
        private const string CstMyFileName = "LSTRslt.txt";
        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTResults;
        /// <summary>
        /// Keyed by OneResultElem.Key with the default string comparer, so the order is textual:
        /// event "10" sorts before event "9".
        /// </summary>
        private SortedList<string, OneResultElem> m_List;

        // -----------------------------------------------------------------------
        public LSTResults()
        {
            m_List = new SortedList<string, OneResultElem>();
        }

        // -----------------------------------------------------------------------
        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        // -----------------------------------------------------------------------
        public override bool AddOneElem(string line)
        {
            if (m_List == null)
                m_List = new SortedList<string, OneResultElem>();
            OneResultElem element = new OneResultElem();
            // Lines with fewer than five fields are skipped, yet the method still reports success;
            // SortedList.Add throws ArgumentException if the key is already stored.
            if (element.Fill(line))
            {
                m_List.Add(element.Key, element);
            }
            return true;
        }

        // -----------------------------------------------------------------------
        public override bool ReadFile(string path, bool isForced)
        {
            string path2 = GetFileName(path);
            // Returns false without touching the list when the file is absent; otherwise the list
            // is not cleared before reading.
            if (File.Exists(path2) == false)
                return false;

            FieldSeparator = ";";
            TrimString = " \"";

            ReadLstFile(path2, null);

            return true;
        }

        // -----------------------------------------------------------------------
        public override bool WriteFile(string path)
        {
            if (m_List == null)
                return false;
            int CurLine = 0;
            try
            {
                List<string> Lines = new List<string>();
                OneResultElem Res = new OneResultElem();
                Lines.Add(Res.Header());

                // CurLine marks the stage reached (0 header, 10 rows, 20 writing) and is logged as
                // the line number if an exception is caught.
                CurLine = 10;
                foreach (KeyValuePair<string, OneResultElem> pair in m_List)
                {
                    Lines.Add(pair.Value.ToString());
                }

                CurLine = 20;
                string path2 = GetFileName(path);

                WriteLstFile(path2, Lines, false, 10);
            }
            catch (Exception exc)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, CurLine, exc.Message, EventLogEntryType.Error);
                return false;
            }
            return true;
        }

        // -----------------------------------------------------------------------
        public int MergeListWithNewElem(List<OneResultElem> newElems)
        {
            if (m_List == null)
                m_List = new SortedList<string, OneResultElem>();
            int i = 0;
            try
            {
                foreach (OneResultElem elem in newElems)
                {
                    i++;
                    // Remove then Add replaces a stored record with the new one; if newElems
                    // repeats a key, the last occurrence wins.
                    if (m_List.ContainsKey(elem.Key))
                    {
                        m_List.Remove(elem.Key);
                    }
                    m_List.Add(elem.Key, elem);
                }
            }
            catch (Exception exc)
            {
                // An exception stops the merge, but records before it stay merged. The log gets i,
                // the 1-based position of the element being processed, and the count is still
                // returned.
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, i, exc.Message, EventLogEntryType.Error);
            }
            return m_List.Count();
        }
    }
}
