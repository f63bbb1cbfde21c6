/*
 * Fills the shared competitors map from LSTConc.txt, one competitor per row keyed by its numeric
 * id, and links each competitor to a category found by abbreviation in the current meet. ReadFile
 * clears the map, reads the rows and saves. It returns false and changes nothing when the file or
 * the competitors context is missing.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTCompetitor : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTConc.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTCompetitor;

        /// <summary>
        /// Read from the competitors context on every access, so it is null while no context
        /// exists.
        /// </summary>
        public MvvmExtCstCompetitorObsMapBin MyMvvm
        {
            get
            {
                return DRCAccessCompetitors.Instance.CompetitorsContext?.Competitors;
            }
        }

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        public override bool AddOneElem(string[] fields)
        {
            // Seven fields are required: id, an unused field 1, name, first name, birth year,
            // nation and category abbreviation. Club and handicap are optional and stay empty when
            // absent.
            if (fields.Count() < 7)
            {
                return false;
            }
            string strCompetitorId = fields[0];
            string strName = fields[2];
            string strFirstName = fields[3];
            string strBirthYear = fields[4];
            string strNation = fields[5];
            string strCatAbre = fields[6];
            string strClubName = "";
            string strHandicap = "";
            if (fields.Count() > 7)
            {
                strClubName = fields[7];
            }
            if (fields.Count() > 8)
            {
                strHandicap = fields[8];
            }
            int indexComp;
            // An id that does not parse becomes 0, so every such row writes the competitor at key
            // 0.
            int.TryParse(strCompetitorId, out indexComp);
            MvvmExtCstCompetitor comp = MyMvvm[(ulong)indexComp];
            comp.Name.Value = strName + " " + strFirstName;
            comp.CompetitorId.Value = indexComp;
            comp.BirthYear.Value = strBirthYear;
            comp.Nation.Value = strNation;
            comp.Club.Value = strClubName;
            comp.Handicap.Value = strHandicap;

            // Linear search of the meet's categories by abbreviation. With no match the index
            // stays 0, the same as the first category, so LSTCat.txt should be loaded before this
            // file.
            int idCat = 0;
            GlobalsContext ctx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            for (int i = 0; i < ctx.Categories.Count; i++)
            {
                if (ctx.Categories[(ulong)i].CategoryAbbrev.Value == strCatAbre)
                {
                    idCat = i;
                    break;
                }
            }

            comp.CategoryId.Value = idCat;

            return true;
        }

        public override bool ReadFile(string path, bool isForced)
        {
            string filePath = GetFileName(path);

            if (!File.Exists(filePath) || MyMvvm == null)
            {
                return false;
            }

            FieldSeparator = ";";
            TrimString = " \"";

            MyMvvm.Clear();

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }

    }
}
