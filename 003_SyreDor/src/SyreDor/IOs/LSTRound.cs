/*
 * Loads round definitions from LSTRound.txt into the current meet's Rounds map, keyed by round id,
 * replacing and saving the map. Each round's last field is a map of three-character entries, one
 * per heat. LSTRace and LSTStartList read this map to skip heats marked "X".
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc.Data.QuantumAQ;
using System.IO;
using System.Linq;

namespace SyreDor.IOs
{
    class LSTRound : LSTFileBase
    {
        // constants for the class
        private const string CstMyFileName = "LSTRound.txt";

        public const LSTDHFileNamesMask CstMyFileNameMask = LSTDHFileNamesMask.LSTRound;

        public MvvmExtCstRoundObsMapBin MyMvvm { get; set; } = null;

        public static string GetFileName(string path)
        {
            return ConstructFileName(path, CstMyFileName);
        }

        public override bool AddOneElem(string[] fields)
        {
            // 1;"FINAL";"FIN";"_Heat";"0F "
            if (fields.Count() < 5)
            {
                return false;
            }
            int roundId;
            int.TryParse(fields[0].Trim('"'), out roundId);
            MvvmExtCstRound roundElemt = MyMvvm[(ulong)roundId];

            roundElemt.ShortRoundName.Value = fields[2].Trim('"');
            roundElemt.RoundName.Value = fields[1].Trim('"');
            roundElemt.OneRoundName.Value = fields[3].Trim('"');

            roundElemt.TextMap.Clear();
            // Quotes are removed here rather than by the line trim, so the spaces inside them
            // survive; "0F " keeps its trailing space.
            string strMap = fields[4].Trim('"');

            // Add 2 for the end we have stop.
            // Ex "AAAX  " contains 2 races with 3 char => To process "AAA" & "X  ".
            // So, add "  " to default behavior.
            if (fields[4] == "")
            {
                roundElemt.NBMaxRounds.Value = 0;
            }
            else
            {
                // Adding two spaces makes Length / 3 round up. "AAAX" (4 chars) becomes 6 and
                // gives 2, while "0F " (3 chars) becomes 5 and gives 1.
                strMap += "  ";
                // Compute roundElemt.NBMaxRounds
                roundElemt.NBMaxRounds.Value = (strMap.Length / 3);
            }

            // Execute map
            int indexct = 0;
            int cnt = 0;
            // The loop walks the padded text in steps of 3 and pads the last piece to 3
            // characters. When the raw length is a multiple of 3, one extra all-blank entry
            // follows the NBMaxRounds entries.
            while (indexct < strMap.Length)
            {
                string item = strMap.Substring(indexct).PadRight(3).Substring(0, 3);
                roundElemt.TextMap[(ulong)cnt].str.Value = item;
                indexct += 3;
                cnt++;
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

            MyMvvm = ctx.Rounds;
            FieldSeparator = ";";
            TrimString = " ";           // Do not Trim "

            MyMvvm.Clear();

            ReadLstFile(filePath, null);

            MyMvvm.Save();

            return true;
        }
    }
}
