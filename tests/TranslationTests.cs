/*
 * Checks the TranslationManager singleton and the static TranslateProvider that reads it. The
 * first test points the manager at a fresh folder holding two language files. It shows that
 * languages are listed by LangName, keys translate with escapes turned into newlines, and absent
 * keys fall back to their default. It also shows that leaving a language writes its missing
 * entries to a .Missing file, which is read back on return. The second test loads the shipped
 * English file and checks its IO-type lists.
 */
using System;
using System.IO;
using System.Linq;
using DradeZa.Quantum.Translation;
using Xunit;

namespace SyreDor.Tests
{
    public class TranslationTests
    {
        [Fact]
        public void ChosenLanguageTranslatesByKeyFallsBackAndSavesMissingEntries()
        {
            // A random name gives each run an empty folder of its own.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllLines(Path.Combine(folder, "Lang.FR"), new[] { "LangName = \"Francais\"", "// a comment", "Hello = \"Bonjour\"", "Multi = \"un\\ndeux\"" });
            File.WriteAllLines(Path.Combine(folder, "Lang.DE"), new[] { "LangName = \"Deutsch\"", "Hello = \"Hallo\"" });

            TranslationManager manager = TranslationManager.Instance;
            // Setting the folder loads its language files; languages are listed by their LangName,
            // not by the file suffix.
            manager.LanguageFilesFolder = folder;
            Assert.Contains("Francais", manager.Languages);
            Assert.Contains("Deutsch", manager.Languages);

            manager.CurrentLanguage = "Francais";
            Assert.Equal("Bonjour", TranslateProvider.GetTranslation("Hello", "Hello there"));
            // The file holds a backslash followed by n, written from the C# literal; the
            // translation turns it into a real newline.
            Assert.Equal("un\ndeux", TranslateProvider.GetTranslation("Multi", "x"));
            // For an unknown key, the out overload returns false and hands back the default text,
            // and the key is recorded as missing.
            Assert.False(TranslateProvider.GetTranslation("Absent_Key", "Default_text", out string text));
            Assert.Equal("Default_text", text);

            manager.CurrentLanguage = "Deutsch";   // switching saves the missing entries of the old language
            string[] missing = File.ReadAllLines(Path.Combine(folder, "Lang.FR.Missing"));
            Assert.Contains("Absent_Key = \"Default_text\"", missing);
            Assert.Equal("Hallo", TranslateProvider.GetTranslation("Hello", "x"));

            // Back on French, the saved entries are read again, so the next save keeps them.
            manager.CurrentLanguage = "Francais";
            TranslateProvider.GetTranslation("Absent_Two", "Second_text");
            manager.CurrentLanguage = "Deutsch";
            missing = File.ReadAllLines(Path.Combine(folder, "Lang.FR.Missing"));
            Assert.Contains("Absent_Key = \"Default_text\"", missing);
            Assert.Contains("Absent_Two = \"Second_text\"", missing);
        }

        [Fact]
        public void ShippedEnglishLanguageFileOffersTheTwelveIOTypesInMatchingOrder()
        {
            // The working directory is process-wide, so it is restored in finally.
            string oldDir = Directory.GetCurrentDirectory();
            try
            {
                // The program reads <working directory>\Lang; the build puts the shipped file next to the program.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                TranslateProvider.InitLangUtils();
                Assert.Contains("English", TranslationManager.Instance.Languages);
                TranslationManager.Instance.CurrentLanguage = "English";

                // Both entries are '|'-separated lists read by position; the '#' fallback is
                // trimmed, so an absent key would give a single empty item and fail the asserts.
                string[] ids = TranslateProvider.GetTranslation("IOSetupListOfIOsIDs", "#").TrimStart('#').Split('|');
                string[] names = TranslateProvider.GetTranslation("IOSetupListOfIOsDisplayed", "#").TrimStart('#').Split('|');
                Assert.Equal(new[]
                {
                    "IDSCBNumeric", "IDSCBAlphanumeric", "IDDHLSTFiles", "IDDHOSM6", "IDDHSplash", "IDSCBFinishLight",
                    "IDSCBSITB", "IDDHSWIMIFY", "IDSCBErtd", "IDDHHytek", "IDDHSplashTCP", "IDRecordOutput",
                }, ids);
                Assert.Equal(12, names.Distinct().Count());
                // Names pair with IDs by position: the name at IDDHHytek's index is "DH Hytek".
                Assert.Equal("DH Hytek", names[Array.IndexOf(ids, "IDDHHytek")]);
            }
            finally
            {
                Directory.SetCurrentDirectory(oldDir);
            }
        }
    }
}
