/*
 * Checks that the backup view model's private SaveLogs and SavePrinterLogs copy only the files of
 * the chosen day. The test builds a temporary working folder holding a Log subfolder, and stamps
 * each file with a last-write time around that day. It then moves the process's current directory
 * into the folder, calls both methods through reflection, and checks BackupText and the copied
 * files.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using SyreDor.ViewModels;
using Xunit;

namespace SyreDor.Tests
{
    /// <summary>
    /// The current directory belongs to the whole process, so tests that change it go in this
    /// collection, which xUnit does not run in parallel with other tests.
    /// </summary>
    [CollectionDefinition("Current directory", DisableParallelization = true)]
    public class CurrentDirectoryCollection
    {
    }

    [Collection("Current directory")]
    public class PrintAndBackupTests
    {
        /// <summary>A file last written at lastWrite and read since.</summary>
        private static void Write(string path, DateTime lastWrite)
        {
            // Each file holds its own name, so reading a backup copy shows which file it came
            // from.
            File.WriteAllText(path, Path.GetFileName(path));
            File.SetLastWriteTime(path, lastWrite);
            // Moving the access time to now separates it from the write time, so only the
            // last-write time falls on the chosen day.
            File.SetLastAccessTime(path, DateTime.Now);
        }

        private static void Run(AppBackupViewModel vm, string method, string backupDir)
        {
            // Both steps are private instance methods that take the backup folder as their only
            // argument.
            typeof(AppBackupViewModel).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, new object[] { backupDir });
        }

        [Fact]
        public void BackupTakesOnlyTheLogsAndPrinterLogOfTheChosenDay()
        {
            string oldDir = Directory.GetCurrentDirectory();
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string backup = Path.Combine(root, "TempBackup");
            Directory.CreateDirectory(Path.Combine(root, "w"));
            Directory.CreateDirectory(backup);
            var day = new DateTime(2021, 3, 5);
            try
            {
                // Backup reads the folder <current directory>\Log, named here the same way, and PrintLog.txt in the current directory.
                Directory.SetCurrentDirectory(Path.Combine(root, "w"));
                string cwd = Directory.GetCurrentDirectory();
                string log = cwd + "\\Log";
                Directory.CreateDirectory(log);
                Write(Path.Combine(log, "day.log"), day.AddHours(14));
                // One second before midnight and the next midnight bound the day, and both files
                // must be left out.
                Write(Path.Combine(log, "before.log"), day.AddSeconds(-1));
                Write(Path.Combine(log, "after.log"), day.AddDays(1));
                Write(Path.Combine(cwd, "PrintLog.txt"), day);
                Write(Path.Combine(cwd, "Other.txt"), day.AddHours(1));

                var vm = new AppBackupViewModel();
                // The chosen value is 09:00 and day.log is stamped 14:00, yet day.log is still
                // expected to be copied.
                vm.Date.Value = day.AddHours(9);
                Run(vm, "SaveLogs", backup);
                Run(vm, "SavePrinterLogs", backup);

                // Splitting on '\n' leaves any '\r' on a line, which Trim removes. The ordinal
                // sort puts 'P' (0x50) before 'd' (0x64), so the check does not depend on copy
                // order.
                var copied = vm.BackupText.Value.Split('\n').Where(l => l.StartsWith("Successfully copied")).Select(l => l.Trim()).OrderBy(l => l, StringComparer.Ordinal);
                Assert.Equal(new[] { "Successfully copied : PrintLog.txt", "Successfully copied : day.log" }, copied);
                Assert.Equal("day.log", File.ReadAllText(backup + "\\day.log"));
                Assert.Equal("PrintLog.txt", File.ReadAllText(backup + "\\PrintLog.txt"));
                Assert.DoesNotContain("No", vm.BackupText.Value);

                vm.Date.Value = day.AddDays(-2);
                Run(vm, "SaveLogs", backup);
                Assert.EndsWith("No log found for date " + day.AddDays(-2).ToShortDateString(), vm.BackupText.Value);
            }
            finally
            {
                // The current directory is inside root, so it is restored before root is deleted.
                Directory.SetCurrentDirectory(oldDir);
                Directory.Delete(root, true);
            }
        }
    }
}
