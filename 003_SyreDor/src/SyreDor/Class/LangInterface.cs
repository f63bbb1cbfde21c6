/*
 * Seeds the distance, style, round, category and status tables of a Globals context from fixed
 * arrays. Each chosen table is cleared, then row i of its array fills the entry at key i, and the
 * table is saved once with CheckSessionNbr before the next table is handled. Display names are
 * translated under a key built from the abbreviation, with the English text as the second
 * argument; tables whose flag is off and that hold entries keep them.
 */
using System;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Translation;

namespace SyreDor.Class
{
    /// <summary>
    /// Fills the reference tables of a Globals context with their default, translated entries.
    /// </summary>
    public static class LangInterface
    {
        /// <summary>
        /// Each table is rewritten when its flag is set, and filled when it is empty; the flags are
        /// in the order distance, style, round, category, status.
        /// </summary>
        public static void UpdateDefaultLists(GlobalsContext ctx, bool fDistances, bool fStyles, bool fRounds, bool fCategories, bool fStatus)
        {
            if (fDistances || ctx.Distances.Count == 0)
            {
                ctx.Distances.Clear();
                // Each row is a total length and a swimmer count; a count above 1 marks a relay.
                int[,] distances = { { 25, 1 }, { 50, 1 }, { 100, 1 }, { 200, 1 }, { 400, 1 }, { 800, 1 }, { 1500, 1 }, { 200, 4 }, { 400, 4 }, { 800, 4 } };
                for (int i = 0; i < distances.GetLength(0); i++)
                {
                    // The key is the row index, so the ten rows take keys 0 to 9, and a distance
                    // added later by GetDistanceId starts its NextFreeKey search at the count, 10.
                    MvvmExtCstDistance d = ctx.Distances[(ulong)i];
                    d.Distance.Value = distances[i, 0];
                    d.NbOfRelays.Value = distances[i, 1];
                    // The relay text divides the total by the swimmer count: {400, 4} gives
                    // "4x100m", while {200, 1} gives "200m".
                    d.DistanceStr.Value = distances[i, 1] > 1 ? $"{distances[i, 1]}x{distances[i, 0] / distances[i, 1]}m" : $"{distances[i, 0]}m";
                    d.DistanceUnit.Value = "m";
                }
                // Saved only after every row is written, so the table is committed in one step.
                ctx.Distances.Save(DrcCommitFlags.CheckSessionNbr);
            }

            if (fStyles || ctx.Styles.Count == 0)
            {
                ctx.Styles.Clear();
                string[,] styles = { { "Freestyle", "FREE" }, { "BackStroke", "BACK" }, { "Breaststroke", "BREAST" }, { "Butterfly", "FLY" }, { "Medley", "MEDLEY" } };
                for (int i = 0; i < styles.GetLength(0); i++)
                {
                    MvvmExtCstStyle s = ctx.Styles[(ulong)i];
                    // The abbreviation serves both as the key suffix for the translation and as
                    // the stored StyleAbbrev that GetStyleId matches.
                    s.Style.Value = TranslateProvider.GetTranslation("DefaultStyle_" + styles[i, 1], styles[i, 0]);
                    s.StyleAbbrev.Value = styles[i, 1];
                }
                ctx.Styles.Save(DrcCommitFlags.CheckSessionNbr);
            }

            if (fRounds || ctx.Rounds.Count == 0)
            {
                ctx.Rounds.Clear();
                string[,] rounds = { { "Timed final", "TIM" }, { "Heats", "PRE" }, { "Semi final", "SEM" }, { "Final", "FIN" } };
                for (int i = 0; i < rounds.GetLength(0); i++)
                {
                    MvvmExtCstRound r = ctx.Rounds[(ulong)i];
                    r.RoundName.Value = TranslateProvider.GetTranslation("DefaultRound_" + rounds[i, 1], rounds[i, 0]);
                    // OneRoundName takes the translated name, so both fields show the same text.
                    r.OneRoundName.Value = r.RoundName.Value;
                    r.ShortRoundName.Value = rounds[i, 1];
                }
                ctx.Rounds.Save(DrcCommitFlags.CheckSessionNbr);
            }

            if (fCategories || ctx.Categories.Count == 0)
            {
                ctx.Categories.Clear();
                string[,] categories = { { "Men", "M" }, { "Women", "F" }, { "Mixed", "X" } };
                for (int i = 0; i < categories.GetLength(0); i++)
                {
                    MvvmExtCstCategory c = ctx.Categories[(ulong)i];
                    c.Category.Value = TranslateProvider.GetTranslation("DefaultCategory_" + categories[i, 1], categories[i, 0]);
                    c.CategoryAbbrev.Value = categories[i, 1];
                }
                ctx.Categories.Save(DrcCommitFlags.CheckSessionNbr);
            }

            if (fStatus || ctx.Status.Count == 0)
            {
                ctx.Status.Clear();
                // Keys follow CompetitorStatus; OK and NONE show no text.
                string[,] status = { { "", "" }, { "Did not start", "DNS" }, { "Did not finish", "DNF" }, { "Disqualified", "DSQ" }, { "", "" }, { "DCR", "DCR" } };
                for (int i = 0; i < status.GetLength(0); i++)
                {
                    MvvmExtCstStatus st = ctx.Status[(ulong)i];
                    // Rows with empty text, keys 0 and 4, skip translation and keep an empty
                    // description and abbreviation.
                    st.StatusDesc.Value = status[i, 0].Length == 0 ? "" : TranslateProvider.GetTranslation("DefaultStatus_" + status[i, 1], status[i, 0]);
                    st.StatusDescAbbrev.Value = status[i, 1];
                }
                ctx.Status.Save(DrcCommitFlags.CheckSessionNbr);
            }
        }
    }
}
