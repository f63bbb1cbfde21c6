/*
 * Loads and saves delimited text files on behalf of derived classes. ReadLstFile buffers every
 * line, then offers each one first to AddOneElem(string) and, if that declines, splits it into
 * trimmed fields for AddOneElem(string[]). A derived override can set SkipEndOfFile to stop the
 * loop. Exceptions thrown for a line are collected in Errors with its line number instead of
 * aborting the read. Both read and write store the name in FileName before opening, because the
 * open helpers read only that field. The static SLanguageExtention is shared by every instance and
 * swaps the extension in ConstructFileName.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Threading;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib;
using SyreDor.Interfaces;
namespace SyreDor.IOs
{
    class LSTFileError : Exception
    {
        private int m_line;
        public LSTFileError(string message, int line= -1) : base(message)
        {
            this.m_line = line;
        }
        public override string ToString()
        {
            if (m_line == -1)
                return base.Message;
            return "Line " + m_line.ToString() + ": " + base.Message;
        }
    }
      
    class LSTFileBase
    {
        #region members

        private List<LSTFileError> errors = new List<LSTFileError>();

        public bool SkipEndOfFile { get; set; }
        /// <summary>
        /// When true, ReadLstFile drops the first line as a header; it is public and true by
        /// default.
        /// </summary>
        public bool m_skip1stLine = true;
        private string m_fileName;

        public SyreDor.Interfaces.IODashBoard IODashBoard { get; set; }


        // Translation of files
        private static  string m_sLanguageExtention = "";
        public static string SLanguageExtention 
        {
            get { return m_sLanguageExtention; }
            set { m_sLanguageExtention = value; }
        }
         
        /// <summary>
        /// Joins path and name, then replaces the extension when a language extension is set; e.g.
        /// "C:\data" and "events.lst" with extension "fr" give "C:\data\events.fr", since
        /// Path.ChangeExtension adds the dot itself.
        /// </summary>
        public static string ConstructFileName(string path, string rawFileName)
        {
            string fileName= Path.Combine(path, rawFileName);
            if (!String.IsNullOrEmpty(SLanguageExtention))
            {
                fileName = Path.ChangeExtension(fileName, SLanguageExtention);
            }
            return fileName;
        }
        #endregion 

        #region reads / writes

        public List<LSTFileError> Errors
        {
            get { return errors; }
            set { errors = value; }
        }

        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        string m_fieldSeparator = ";"; // can be other
        /// <summary>
        /// Every character of this string acts as a separator, because ReadLstFile turns it into a
        /// char array for Split; ";," would split on both characters.
        /// </summary>
        public string FieldSeparator
        {
            get { return m_fieldSeparator; }
            set { m_fieldSeparator = value; }
        }

        string m_trimString = "\" ";    // by default trim string " and spaces
        /// <summary>
        /// Each character listed here is stripped from both ends of every field, in any order and
        /// count.
        /// </summary>
        public string TrimString
        {
            get { return m_trimString; }
            set { m_trimString = value; }
        }

        private void AddError(string errorName, int line=0)
        {
           LSTFileError error = new LSTFileError(errorName, line);
           Errors.Add(error);
        }

        /// <summary>
        /// Tries up to nbRetry times, sleeping Delay ms after each failure, so the defaults give
        /// four attempts and about 80 ms of waiting; a missing file returns null at once without
        /// retrying. Reads m_fileName, so FileName must be set first.
        /// </summary>
        private StreamReader OpenForRead(int nbRetry=4, int Delay = 20)
        {
            for (int retry = 0; retry < nbRetry; retry++)
            {
                try
                {
                    return new StreamReader(m_fileName, System.Text.Encoding.Default);
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
                catch (Exception)
                {
                    Thread.Sleep(Delay);   // try again ... the file may be locked...
                    continue;
                }
            }
            return null;
        }

        /// <summary>
        /// Same retry pattern as OpenForRead; fAppend chooses between appending and overwriting,
        /// and every exception is retried until the attempts run out, after which null is returned.
        /// </summary>
        private StreamWriter OpenForWrite(bool fAppend, int nbRetry = 4, int Delay=20)
        {
            for (int retry = 0; retry < nbRetry; retry++)
            {
                try
                {
                    return new StreamWriter(m_fileName, fAppend);
                }
                catch (Exception)
                {
                     Thread.Sleep(Delay);   // try again ... the file may be locked...
                    continue;
                }
            }
            return null;

        }
        public void ShowImportProgress(IODashBoard iod, int progress, int maxCount)
        {
            iod.Progress.Value = 100 * progress / maxCount;
            App.DoEvents();
        }
        protected bool ReadLstFile(string fileName = "", IODashBoard ioDashBoard = null)
        {
            Errors.Clear();          // start with a clean error stack
            FileName = fileName;     // memorize last file openened/created

            // A null reader, from a missing file or repeated open failures, makes the read return
            // false with no entry in Errors.
            StreamReader sr = OpenForRead();
            if (sr == null)
                return false;
            // All lines are buffered first, so the file is closed before parsing and the total is
            // known for the progress bar.
            List<string> lines = new List<string>();
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();

                lines.Add(line);
            }
            sr.Close();
            int maxCount = lines.Count;

            if (ioDashBoard != null)
                ioDashBoard.Progress.Value = 0;

            char[] seps = FieldSeparator.ToArray();
            char[] trims = TrimString.ToArray();
            int progress = 0;
            // Reset before the loop so a stop request left over from an earlier read doesn't end
            // this one.
            SkipEndOfFile = false;

            foreach (string line in lines) 
            {
                // progress also serves as the 1-based line number stored with each error.
                progress++;
                // Only every tenth line updates the bar, which limits DoEvents calls; a file under
                // ten lines never moves it.
                if ((ioDashBoard != null) && (progress % 10 == 0))
                    ShowImportProgress(ioDashBoard, progress, maxCount);

                try
                {
                    if (progress == 1 && m_skip1stLine)   // do not add header inof line #1
                        continue;
                    // A derived class that handles the raw line returns true, and the split is
                    // skipped.
                    if (AddOneElem(line))
                        continue;
                    if (SkipEndOfFile)
                        break;
                    // Example with the defaults: "\"Smith\" ; 12" splits into "\"Smith\" " and "
                    // 12", which trim to "Smith" and "12".
                    string[] fields = line.Split(seps);
                    for (int i = 0; i < fields.Count(); i++)
                    {
                        fields[i] = fields[i].Trim(trims);
                    }
                    if (AddOneElem(fields))
                        continue;
                    if (SkipEndOfFile)
                        break;
                }
                catch (Exception e)
                {
                    // The failing line is recorded and reading continues, so a true result can
                    // still come with entries in Errors.
                    AddError(e.Message, progress); // store this error !
                }
            }
            return true;
        }


        //derived class must override this to convert a whole line to elements
        public virtual bool AddOneElem(string oneLine)
        {
            return false;
        }

        //derived class must override this to convert string fields to elements and add them to master list
        public virtual bool AddOneElem(string[] fields)
        {
           return false;
        }

        //derived class must override this to read the file and decide which settings go where
        public virtual bool ReadFile(string path, bool isForced)
        {
            return false;
        }
        
        //derived class must override this to write the stoed data to a file
        public virtual bool WriteFile(string path)
        {
            return false;
        }
      
        /// <summary>
        /// nbOfRetry counts extra rounds: the loop starts at -1, so 0 means one round, and each
        /// round is itself up to four OpenForWrite attempts. Each string becomes one line; the
        /// method returns false only when no writer could be opened.
        /// </summary>
        protected bool WriteLstFile(string fileName, List<string> lines, bool fAppend, int nbOfRetry=0)
        {
            Errors.Clear();          // start with a clean error stack

            StreamWriter sw = null;
            FileName = fileName;     // memorize last file openened/created

            for (int retry = -1; retry < nbOfRetry; retry++)
            {
                try
                {
                    sw = OpenForWrite(fAppend);
                    if (sw != null)
                        break; // no retry
                }
                catch (Exception e)
                {
                    Misc.LogException(this.GetType().ToString(), System.Reflection.MethodBase.GetCurrentMethod().Name, 0, e.Message.ToString(), EventLogEntryType.Error);
                    Thread.Sleep(30);
                }

            }  // retry

            if (sw == null)
            {
                return false;
            }

            foreach (string s in lines)
            {
                sw.WriteLine(s);
            } 
            sw.Close();

            return true;
        }
        #endregion
    }
}  // namespace
