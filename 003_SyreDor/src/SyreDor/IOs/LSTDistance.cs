/*
 * Replaces the current meet's distance list with the rows of LSTLong.txt and saves it. ReadFile
 * returns false and changes nothing when the file does not exist.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc.Data.QuantumAQ;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTDistance : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTLong.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTDistance;

        public MvvmExtCstDistanceObsMapBin MyMvvm { get; set; } = null;

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        /// <summary>
        /// Rows need at least four fields: field 0 is skipped, field 1 is the label, field 2 the
        /// numeric distance and field 3 the relay count. Each row goes under the key equal to the
        /// map's current Count.
        /// </summary>
        public override bool AddOneElem(string[] fields)
        {
            int cnt = MyMvvm.Count;
            MvvmExtCstDistance elem = MyMvvm[(ulong)cnt];
            if (fields.Count() > 3)
            {
                elem.DistanceStr.Value = fields[1];     // Distance name
                int resInt = 0;
                // TryParse sets resInt to 0 on failure, so an unreadable number stores 0 rather
                // than keeping the previous field's value.
                int.TryParse(fields[2], out resInt);
                elem.Distance.Value = resInt;           // Distance Id
                int.TryParse(fields[3], out resInt);
                elem.NbOfRelays.Value = resInt;         // NbRelais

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

            MyMvvm = ctx.Distances;
            FieldSeparator = ";";
            TrimString = " \"";

            MyMvvm.Clear();

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }

    }
}
