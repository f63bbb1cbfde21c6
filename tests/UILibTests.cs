/*
 * Checks the static Keyboards key manager and the TimerKeyboardMgr filter. The first test writes a
 * key file under a temporary current directory, selects it, and reads the label-to-shortcut-text
 * dictionary built from it. The second lists the shipped English key file. The third shows that a
 * key passes only once it is both added and enabled, and no longer once disabled.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Input;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using Xunit;

namespace SyreDor.Tests
{
    public class UILibTests
    {
        [Fact]
        public void KeyFileGivesTheShortcutTextsOfTheLabelsItNames()
        {
            string oldDir = Directory.GetCurrentDirectory();
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            try
            {
                // The key manager reads <current directory>\Keyb\Keyb.<name>, written here the same way.
                Directory.SetCurrentDirectory(folder);
                // The path is built from the current directory with backslashes, as the key
                // manager builds it, so both reach the same file on either platform.
                string cwd = Directory.GetCurrentDirectory();
                Directory.CreateDirectory(cwd + "\\Keyb");
                // Only two labels come out. The Stop line is labelled NONE and the Reset line has
                // no text; the short line and the comment are skipped. The quotes around "F5" are
                // dropped, and the second Race_Open_BT line overrides the first.
                File.WriteAllLines(cwd + "\\Keyb\\Keyb.T1", new[]
                {
                    "//Test keys;",
                    "TimingView;A;Start:2;F5;NONE;\"F5\";Timing_Start_BT",
                    "TimingView;*;Stop;F6;Control;Ctrl+F6;NONE",
                    "TimingView;A;Reset;F7;NONE;;Timing_Reset_BT",
                    "ab",
                    "RaceView;A;Open;F8;NONE;F8;Race_Open_BT",
                    "RaceView;A;Open;F9;NONE;F9;Race_Open_BT",
                });

                Keyboards.CurrentKeyBoard = "T1";

                var texts = (Dictionary<string, string>)Keyboards.GetDictionnaryForDorroTra();
                Assert.Equal("F5", texts["Timing_Start_BT"]);
                Assert.Equal("F9", texts["Race_Open_BT"]);
                Assert.Equal(2, texts.Count);
            }
            finally
            {
                string cwd = Directory.GetCurrentDirectory();
                // Files are deleted before their folders, and the temporary folder, still the
                // current directory until restored, is deleted last.
                File.Delete(cwd + "\\Keyb\\Keyb.T1");
                Directory.Delete(cwd + "\\Keyb");
                Directory.SetCurrentDirectory(oldDir);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ShippedEnglishKeyFileIsListedUnderItsName()
        {
            string oldDir = Directory.GetCurrentDirectory();
            try
            {
                // As at the program's start: <working directory>\Keyb, where the build puts the shipped file.
                Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
                Keyboards.CurrentKeyBoard = "English";
                // The list is rebuilt after the current keyboard is set, from the Keyb folder
                // under the program folder.
                Keyboards.UpdateKeyboardsList();

                // Under Mono the listed name keeps the folder before it (the list cuts file names at '\\').
                Assert.Equal("English: English", Path.GetFileName(Assert.Single(Keyboards.KeyBoardsList)));
            }
            finally
            {
                Directory.SetCurrentDirectory(oldDir);
            }
        }

        [Fact]
        public void ShellPassesOnOnlyRegisteredEnabledKeys()
        {
            var mgr = new TimerKeyboardMgr();
            var f5 = new KeyStructure(Key.F5);
            var ctrlS = new KeyStructure(ModifierKeys.Control, Key.S);
            mgr.AddKey(new List<KeyStructure> { f5, ctrlS });
            // Added but not yet enabled, so it is rejected.
            Assert.False(mgr.IsKeyValid(f5));

            mgr.EnableKey(new List<KeyStructure> { f5, new KeyStructure(Key.F6) });
            // Keys match by value: a new KeyStructure with no modifier equals f5, and one with
            // Shift does not.
            Assert.True(mgr.IsKeyValid(new KeyStructure(ModifierKeys.None, Key.F5)));
            Assert.False(mgr.IsKeyValid(new KeyStructure(ModifierKeys.Shift, Key.F5)));
            // F6 is enabled but was never added, and ctrlS was added but never enabled; both are
            // rejected.
            Assert.False(mgr.IsKeyValid(new KeyStructure(Key.F6)));
            Assert.False(mgr.IsKeyValid(ctrlS));

            // Adding f5 again leaves it valid; DisableKey then rejects it.
            mgr.AddKey(new List<KeyStructure> { f5 });
            Assert.True(mgr.IsKeyValid(f5));
            mgr.DisableKey(f5);
            Assert.False(mgr.IsKeyValid(f5));
        }
    }
}
