/*
 * Replaces the current meet's style list with the rows of LSTStyle.txt and saves it. ReadFile
 * returns false without any change when the file is missing.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc.Data.QuantumAQ;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTStyle : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTStyle.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTStyle;

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        public MvvmExtCstStyleObsMapBin MyMvvm { get; set; } = null;

        /// <summary>
        /// Rows need three fields: field 0 is skipped, field 1 is the style name and field 2 its
        /// abbreviation. The element is fetched under the map's current Count before the field
        /// check.
        /// </summary>
        public override bool AddOneElem(string[] fields)
        {
            int cnt = MyMvvm.Count;
            MvvmExtCstStyle elem = MyMvvm[(ulong)cnt];
            if (fields.Count() > 2)
            {
                elem.Style.Value = fields[1];           // Style name
                elem.StyleAbbrev.Value = fields[2];     // Style abbrev

                return true;
            }
            return false;
        }

        public override bool ReadFile(string path, bool isForced)
        {
            string filePath = GetFileName(path);

            if (!File.Exists(filePath))
            {
                return false;
            }

            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;

            MyMvvm = ctx.Styles;
            FieldSeparator = ";";
            TrimString = " \"";

            // Cleared first so the Count-based keys start again at 0.
            MyMvvm.Clear();

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }
    }
}
