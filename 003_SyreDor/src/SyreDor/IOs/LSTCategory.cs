/*
 * Loads the category list from LSTCat.txt in the given folder into the current meet's Categories
 * map, replacing what was there, then saves it. Competitor, race and record rows look categories
 * up by abbreviation and fall back to index 0 on no match, so this file should be read before
 * them.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc.Data.QuantumAQ;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTCategory : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTCat.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTCategory;

        public MvvmExtCstCategoryObsMapBin MyMvvm { get; set; } = null;

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        /// <summary>
        /// Each row is stored under the key equal to the map's current Count, so file order gives
        /// the indexes that the abbreviation lookups return. A row needs at least a name and an
        /// abbreviation.
        /// </summary>
        public override bool AddOneElem(string[] fields)
        {
            int cnt = MyMvvm.Count;
            MvvmExtCstCategory elem = MyMvvm[(ulong)cnt];
            if (fields.Count() > 1)
            {
                elem.Category.Value = fields[0];            // Category name
                elem.CategoryAbbrev.Value = fields[1];      // Category abbrev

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

            MyMvvm = ctx.Categories;
            FieldSeparator = ";";
            TrimString = " \"";

            // Cleared before reading so the Count-based keys start again at 0 with the first row.
            MyMvvm.Clear();

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }


    }
}
