/*
 * Replaces the current meet's status list with the rows of LSTStatus.txt and saves it. A missing
 * file returns false and leaves the list unchanged.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc.Data.QuantumAQ;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTStatus : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTStatus.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTStatus;

        public MvvmExtCstStatusObsMapBin MyMvvm { get; set; } = null;

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }
        /// <summary>
        /// Needs at least three fields: field 0 is skipped, field 1 is the status name and field 2
        /// its abbreviation. The key is the map's Count before the row, so after the Clear in
        /// ReadFile the keys follow file order from 0.
        /// </summary>
        public override bool AddOneElem(string[] fields)
        {
            int cnt = MyMvvm.Count;
            MvvmExtCstStatus elem = MyMvvm[(ulong)cnt];
            if (fields.Count() > 2)
            {
                elem.StatusDesc.Value = fields[1];          // Status name
                elem.StatusDescAbbrev.Value = fields[2];    // Status abreviated name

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

            MyMvvm = ctx.Status;
            FieldSeparator = ";";
            TrimString = " \"";

            MyMvvm.Clear();

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }


    }
}
