/*
 * Gathers one day's diagnostics into a zip archive whose location the user picks. A "Backup"
 * command runs Backup. Backup creates a TempBackup folder under the data folder and fills it in a
 * fixed order: database files, matching Windows event log entries, application logs and the
 * printer log. It then zips the folder through a save dialog and deletes it. Every step appends
 * progress or error text to BackupText through UIText, so the bound view shows a running report.
 * Date selects which day's logs and events are collected and forms the archive's date code, but
 * the database files are copied whatever Date holds.
 */
using System;

using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using Microsoft.Win32;
using DradeZa.Wpf.Framework.BusinessObjects;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Quantum.Translation;

using DradeZa.Drc;
using SyreDor.DataAccess;
using SyreDor.Class;
using System.Collections.Generic;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.ViewModels
{
	public class AppBackupViewModel : ViewModelBase
	{
        public StCommand ButtonsCommand { get; set; }
		/// <summary>
		/// Day whose logs, event entries and printer log are collected; it starts at the current
		/// time, but only its Date part is ever compared.
		/// </summary>
		public DataWrapper<DateTime> Date { get; set; }

        /// <summary>
        /// Running report shown to the user; each backup step appends lines, and Backup clears it
        /// once the temp folder exists.
        /// </summary>
        public DataWrapper<String> BackupText { get; set; }

		public AppBackupViewModel()
		{
			// The command parameter selects the action, and only the string "Backup" does
			// anything; see OnButtons.
			this.ButtonsCommand = new StCommand { ExecuteDelegate = this.OnButtons };

            this.BackupText = new DataWrapper<string>();
            this.Date = new DataWrapper<DateTime>() { Value = DateTime.Now };


		}

        /// <summary>
        /// Shorthand over BackupText.Value that every step uses to read and append to the report.
        /// </summary>
        private String UIText
        {
            get { return this.BackupText.Value; }
            set { this.BackupText.Value = value; }
        }

        private void OnButtons(object obj)
        {
            // Any other parameter, including null, is ignored.
            if (obj as string == "Backup")
            {
                this.Backup();
            }
        }

        private void Backup()
        {
            // These values only feed the timer log line; each Save step reads its own copies.
            String timing_ref = DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.LastMeet;
            String cur_date = DateTime.Now.Date.ToShortDateString();
            String srcPath = App.DRCSwimmingDataFolder;
            AQDebugAccess.Instance.TimerLogMessage("Backup Logs and Data for {0}, Date:{1}, DataPath:{2}", timing_ref, cur_date, srcPath);

            String folderPath = this.CreateBackupDir();

            // CreateBackupDir reports a failure instead of throwing, so this check is what stops
            // the steps when the folder could not be made; in that case the error text stays in
            // the report.
            if (Directory.Exists(folderPath))
            {
                // Clears the directory-creation message so the report starts with the database
                // section.
                this.UIText = "";
                // The call order sets the order of sections in the report; SaveZipFile must come
                // last because it archives whatever the folder holds at that moment.
                this.SaveDB(folderPath);
                this.SaveEventLogs(folderPath);
                this.SaveLogs(folderPath);
                this.SavePrinterLogs(folderPath);
                this.SaveZipFile(folderPath);
                // Runs whether or not the user saved an archive, so cancelling the dialog discards
                // the collected files.
                Directory.Delete(folderPath, true);
            }
           

        }

        private String CreateBackupDir()
        {
            // Fixed name under the data folder; CreateDirectory also succeeds when the folder
            // already exists, so any contents already there are kept and archived along with the
            // new copies.
            String folderPath = App.DRCSwimmingDataFolder + "\\TempBackup";
            String info = TranslateProvider.GetTranslation("ConfigurationBU_Info1", "Creating backup directory on {0}");
            this.UIText =  string.Format(info, folderPath);
            try
            {
                Directory.CreateDirectory(folderPath);
            }
            catch(Exception e)
            {                
                String error = TranslateProvider.GetTranslation("ConfigurationBU_Error1", "Unable to create {0} , - {1}");

                // Reports the parent folder rather than the TempBackup path itself, together with
                // the exception message.
                this.UIText = this.UIText + "\n" + string.Format(error, Path.GetDirectoryName(folderPath), e.Message);

            }

            return folderPath;
        }

        private void SaveDB(String backupDir)
        {
            // Argument {0} is today's date and {1} the last meet name, so a translation may place
            // them in either order.
            String info = TranslateProvider.GetTranslation("ConfigurationBU_Info2", "\n\nSaving Database {1}\nNB the database is always saved at the current date! {0}");

            String time_ref = DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.LastMeet;
            this.UIText = this.UIText + string.Format(info, DateTime.Now.Date.ToShortDateString(), time_ref);

            String appBasePath = App.DRCSwimmingDataFolder;
            // A null data folder skips all copying and only reports that no database was found.
            if (appBasePath != null)
            {
                String dataFolder = Path.Combine(backupDir, "Data");
                Directory.CreateDirectory(dataFolder);

                // Only the top-level files of the data folder go straight into Data; its
                // subfolders are not walked here.
                foreach (var file in Directory.GetFiles(appBasePath))
                {
                    this.FileCopy(file, Path.Combine(dataFolder, Path.GetFileName(file)));
                }

                // Removes an x86\Release\ or x86\Debug\ segment wherever it appears, so the meet
                // folder is looked up in the path without that build-output part.
                String bin = @"x86\Release\";
                if (appBasePath.Contains(bin))
                {
                    appBasePath = appBasePath.Replace(bin, "");
                }

                bin = @"x86\Debug\";
                if (appBasePath.Contains(bin))
                {
                    appBasePath = appBasePath.Replace(bin, "");
                }

                // The folder named after the last meet is copied recursively into Data under the
                // same name.
                String src = Path.Combine(appBasePath, time_ref);
                String dst = Path.Combine(dataFolder, time_ref);
                this.CloneDirectory(src, dst);


            }
            else
            {
                info = TranslateProvider.GetTranslation("ConfigurationBU_Error2", "\nNo Database found (No data path)");
                this.UIText = this.UIText + info;
            }

            


        }

        private void SaveLogs(String backupDir)
        {
            // Example: a current directory ...\App\bin\x86\Release gives
            // ...\App\bin\x86\Release\Log, which the Release replace below turns into ...\App\Log.
            String folderPath = Directory.GetCurrentDirectory() + @"\Log";

            String bin = @"bin\x86\Release\";
            if (folderPath.Contains(bin))
            {
                folderPath = folderPath.Replace(bin, "");
            }

            bin = @"bin\x86\Debug\";
            if (folderPath.Contains(bin))
            {
                folderPath = folderPath.Replace(bin, "");
            }

            String info = TranslateProvider.GetTranslation("ConfigurationBU_Info3", "\n\nSaving Logs");
            this.UIText = this.UIText + info;

            if (Directory.Exists(folderPath))
            {
                String[] filePaths = Directory.GetFiles(folderPath);
                // Tracks whether any file matched, so an empty day is reported once after the
                // loop.
                Boolean found = false;
                foreach (var file in filePaths)
                {
                    // Files are matched by last write date, compared by day. They are copied flat
                    // into the backup root.
                    if (File.GetLastWriteTime(file).Date == this.Date.Value.Date)
                    {
                        this.FileCopy(file, backupDir + "\\" + Path.GetFileName(file));
                        found = true;
                    }
                }

                if(!found)
                {
                    info = TranslateProvider.GetTranslation("ConfigurationBU_Error3_1", "\nNo log found for date {0}");
                    String log = string.Format(info, this.Date.Value.Date.ToShortDateString());
                    this.UIText = this.UIText + log;
                }

            }
            else
            {
                info = TranslateProvider.GetTranslation("ConfigurationBU_Error3_2", "\nUnable to find Log directory");
                this.UIText = this.UIText + info;

            }
        }

        private void SaveEventLogs(String backupDir)
        {
            String info = TranslateProvider.GetTranslation("ConfigurationBU_Info4", "\n\nSaving Event Logs");
            this.UIText = this.UIText + info;

            // Looks for a log named DRC; without it this step only reports that no events exist.
            if (EventLog.Exists("DRC"))
            {

                EventLog[] eventLogs = EventLog.GetEventLogs();

                // Only entries whose source equals this application's name are kept.
                String logj_source = DrcApp.GetAppName();
                DateTime log_date = this.Date.Value;

                List<EventLogEntry> allLogMessages = new List<EventLogEntry>();

                foreach (var entry in eventLogs)
                {

                    if (entry.LogDisplayName == "DRC")
                    {
                        EventLogEntryCollection collection = entry.Entries;

                        // Walks from the last entry backwards and stops at the first one dated
                        // before Date, which relies on entries being stored oldest first. Entries
                        // dated after Date are skipped but do not stop the walk. The collected
                        // list is therefore newest first, and the file is written in that order.
                        for (int i = collection.Count - 1; i >= 0; i--)
                        {
                            var logEntry = collection[i];
                            if (logEntry.TimeGenerated.Date < log_date.Date)
                            {
                                break;// Dont got futher away in time
                            }
                            if (logEntry.Source == logj_source && logEntry.TimeGenerated.Date == log_date.Date)
                            {
                                allLogMessages.Add(logEntry);
                            }
                        }
                        // Only the first log whose display name is DRC is read.
                        break;
                    }
                }

                int numbEntries = allLogMessages.Count;
                if (numbEntries > 0)
                {
                    // The name ends in the eight-digit code from GetCurrentDateCode; the false
                    // argument overwrites an existing file of that name.
                    StreamWriter streamWriter = new StreamWriter(backupDir + "\\DRCLogs_" + this.GetCurrentDateCode() + ".txt", false);

                    int index = 1;
                    foreach (var log in allLogMessages)
                    {
                        // Each message is preceded by a header that numbers it from 1 up to the
                        // total count.
                        streamWriter.WriteLine(String.Format("Event {0} of {1} ---------------------------------------", index, numbEntries));
                        streamWriter.WriteLine(log.Message);
                        index++;
                    }

                    streamWriter.Flush();
                    streamWriter.Close();

                    info = TranslateProvider.GetTranslation("ConfigurationBU_Info4_1", "\nFound {0} entries");
                    this.UIText = this.UIText + string.Format(info, numbEntries);
                }
                else
                {

                    info = TranslateProvider.GetTranslation("ConfigurationBU_Error4", "\nNo entries found in DRC Events for this application at date {0}");
                    this.UIText = this.UIText + string.Format(info, this.Date.Value.Date.ToShortDateString());

                }
            }
            else
            {
                info = TranslateProvider.GetTranslation("ConfigurationBU_Error4_1", "\nDid not find any events");
                this.UIText = this.UIText + info;

            }

        }

        private void SavePrinterLogs(String backupDir)
        {
            // Only a file named exactly PrintLog.txt in the current directory is considered, and
            // only if it was last written on Date.
            String folderPath = Directory.GetCurrentDirectory();

            String info = TranslateProvider.GetTranslation("ConfigurationBU_Info5", "\n\nSaving Printer Logs");
            this.UIText = this.UIText + info;

            if (Directory.Exists(folderPath))
            {
                String[] filePaths = Directory.GetFiles(folderPath, "PrintLog.txt");
                Boolean found = false;
                foreach (var file in filePaths)
                {
                    if (File.GetLastWriteTime(file).Date == this.Date.Value.Date)
                    {
                        this.FileCopy(file, backupDir + "\\" + Path.GetFileName(file));
                        found = true;
                    }
                }

                if (!found)
                {
                    info = TranslateProvider.GetTranslation("ConfigurationBU_Error5", "\nNo Printer log found for date {0}");
                    String log = string.Format(info, this.Date.Value.Date.ToShortDateString());
                    this.UIText = this.UIText + log;
                }

            }
        }

        private void SaveZipFile(String backupDir)
        {


            // The archive holds the contents of backupDir, not the folder itself.
            var saveFileDialog1 = new SaveFileDialog();
            saveFileDialog1.FileName = this.GetDefaultFileName();
            saveFileDialog1.OverwritePrompt = true;
            saveFileDialog1.DefaultExt = ".zip";
            saveFileDialog1.Filter = ".zip files (.zip)|*.zip";
            saveFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            // ShowDialog returns null or false on cancel; GetValueOrDefault turns both into false,
            // so no archive is written.
            if (saveFileDialog1.ShowDialog().GetValueOrDefault())
            {
                // ZipFile.CreateFromDirectory throws if the target exists, so a file the user
                // already agreed to overwrite is deleted first.
                if(File.Exists(saveFileDialog1.FileName))
                {
                    File.Delete(saveFileDialog1.FileName);
                }
                ZipFile.CreateFromDirectory(backupDir, saveFileDialog1.FileName);
            }

        }

        /// <summary>
        /// Depth-first copy: each subfolder is created under dest if missing and recursed into
        /// before the files of root are copied. File failures go through FileCopy, so they are
        /// reported in the text rather than thrown.
        /// </summary>
        private void CloneDirectory(string root, string dest)
        {
            foreach (var directory in Directory.GetDirectories(root))
            {
                string dirName = Path.GetFileName(directory);
                if (!Directory.Exists(Path.Combine(dest, dirName)))
                {
                    Directory.CreateDirectory(Path.Combine(dest, dirName));
                }
                this.CloneDirectory(directory, Path.Combine(dest, dirName));
            }

            foreach (var file in Directory.GetFiles(root))
            {
                this.FileCopy(file, Path.Combine(dest, Path.GetFileName(file)));
            }
        }

        /// <summary>
        /// Copies with overwrite and appends a success or failure line to the report; exceptions
        /// are caught here so one failed file does not abort the backup.
        /// </summary>
        private void FileCopy(String root, string dest)
        {
            String info = TranslateProvider.GetTranslation("ConfigurationBU_Info6", "Successfully copied : {0} ");
            try
            {                
                File.Copy(root, dest, true);

                this.UIText = this.UIText + "\n" + string.Format(info, Path.GetFileName(root));

            }
            catch (Exception e)
            {
                String error = TranslateProvider.GetTranslation("ConfigurationBU_Error6", "Unable to copy {0} , - {1}");

                this.UIText = this.UIText + "\n" + string.Format(error, Path.GetFileName(root), e.Message);

            }

        }

        /// <summary>
        /// Year followed by two-digit month and day; month 3 and day 5 become "03" and "05" after
        /// the year, giving an eight-digit code for a four-digit year.
        /// </summary>
        private String GetCurrentDateCode()
        {
            return string.Format("{0}{1:00}{2:00}", this.Date.Value.Year, this.Date.Value.Month, this.Date.Value.Day);
        }

        /// <summary>
        /// Default archive name: the date code, "_QTBackup_", the last meet name, then Main or
        /// Backup depending on whether this timer is the main one. A meet named M1 on the main
        /// timer gives the code followed by "_QTBackup_M1_Main".
        /// </summary>
        private String GetDefaultFileName()
        {
            String app = DrcApp.GetAppName();
			String mainTimer = StTimerShell.NewTimer.IsMainTimer ? "Main" : "Backup";

            return this.GetCurrentDateCode() + "_QTBackup_" + DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.LastMeet + "_" + mainTimer;
        }



    }
}
