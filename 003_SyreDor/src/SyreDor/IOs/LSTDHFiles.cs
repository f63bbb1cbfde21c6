/*
 * Checks which LST text files exist in a folder before an import. One method reduces the check to
 * a bit mask of missing files for the chosen import option. Another builds a readable
 * found/not-found report for each file. Both use the same existence test, which also formats the
 * translated message.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.IO;

namespace SyreDor.IOs
{
    class LSTDHFiles
    {
        /// <summary>
        /// Returns 0 when every required file exists. Otherwise it returns the OR of the masks of
        /// the missing files, e.g. missing LSTRace.txt and LSTConc.txt gives (int)LSTRace |
        /// (int)LSTCompetitor.
        /// </summary>
        public static int TestRequiredFilesForImport(string path, SyreDor.Interfaces.DHImportOption opt)
        {
            int retCode = 0;
            List<string> AllFiles = new List<string>();
            List<IOs.LSTDHFileNamesMask> fileMasks = new List<IOs.LSTDHFileNamesMask>();

            // The two lists are parallel: the file at position i is tested and, if absent,
            // contributes the mask at position i. Additions must go into both lists in the same
            // order.
            AllFiles.Add(LSTCategory.GetFileName(path));
            AllFiles.Add(LSTDistance.GetFileName(path));
            AllFiles.Add(LSTStyle.GetFileName(path));
            AllFiles.Add(LSTRound.GetFileName(path));
            AllFiles.Add(LSTRace.GetFileName(path));
            fileMasks.Add(LSTDHFileNamesMask.LSTCategory);
            fileMasks.Add(LSTDHFileNamesMask.LSTDistance);
            fileMasks.Add(LSTDHFileNamesMask.LSTStyle);
            fileMasks.Add(LSTDHFileNamesMask.LSTRound);
            fileMasks.Add(LSTDHFileNamesMask.LSTRace);
            // Only options that bring a start list also require the competitor and start list
            // files. Default falls into the meet-only case, which needs just the five base files.
            switch (opt)
            {
                case DHImportOption.ImportOneMeetAndStartList:
                case DHImportOption.ImportOneMeetOnlyEmptyRacesAndStartList:
                case DHImportOption.ImportOneRace:
                case DHImportOption.ImportOneHeat:
                    AllFiles.Add(LSTCompetitor.GetFileName(path));
                    AllFiles.Add(LSTStartList.GetFileName(path));
                    fileMasks.Add(LSTDHFileNamesMask.LSTCompetitor);
                    fileMasks.Add(LSTDHFileNamesMask.LSTStartList);
                    break;
                default:
                case DHImportOption.ImportOneMeet:
                    break;

            }
            for (int i=0;i< AllFiles.Count; i++)
            {
                string ret;
                retCode |= TestIfFileExists(AllFiles[i], out ret) ? 0 : (int)fileMasks[i];
            }
            return retCode;
        }

        public static int TestRequiredFilesForStartListImport(string path)
        {
            return TestRequiredFilesForImport(path, DHImportOption.ImportOneMeetAndStartList);
        }

        /// <summary>
        /// Tests nine files, including status and records, which the required-file check ignores.
        /// It concatenates one line per file, whether the file exists or not.
        /// </summary>
        public static string TestDHListFiles(string path)
        {
            string ret = "";

            List<string> myFiles = new List<string>();
            myFiles.Add(LSTCategory.GetFileName(path));
            myFiles.Add(LSTDistance.GetFileName(path));
            myFiles.Add(LSTRound.GetFileName(path));
            myFiles.Add(LSTStyle.GetFileName(path));
            myFiles.Add(LSTStatus.GetFileName(path));
            myFiles.Add(LSTStartList.GetFileName(path));
            myFiles.Add(LSTCompetitor.GetFileName(path));
            myFiles.Add(LSTRace.GetFileName(path));
            myFiles.Add(LSTRecords.GetFileName(path));

            foreach (string s in myFiles)
            {
                string retstr;
                TestIfFileExists(s, out retstr);
                ret += retstr;
            }

            return ret;
        }

        private static bool TestIfFileExists(string path, out string returnString)
        {
            // Both texts come from the translation provider with a built-in fallback and take the
            // file name as {0}. Only the name is shown, not the folder.
            string strNotFound = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("Langinterface_LSTFile_notFound", "Warning File {0} was not found!\r\n");
            string strFound = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("Langinterface_LSTFile_Found", "OK File {0} found...\r\n");
            string fileName = Path.GetFileName(path);
            if (File.Exists(path))
            {
                returnString = String.Format(strFound, fileName);
                return true;
            }
            else
            {
                returnString = String.Format(strNotFound, fileName);
                return false;
            }
        }

    }
}
