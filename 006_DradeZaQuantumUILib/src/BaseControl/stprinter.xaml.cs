/*
 * Shows printer lines in an on-screen rich text log, appends each line to a log file and, when
 * enabled, sends it to a printer through the timer's serial port. Addline is the entry point. It
 * hands the line to the UI thread, where AddLineDispatcher creates a coloured paragraph, scrolls
 * to the end, and then calls SaveLine and PrintPaper in turn. GetFilePath rebuilds the file path
 * from the printer options plus a time prefix and a name prefix whenever either prefix changes.
 * SaveLine and LogFileMessage share LogFileErr, so the error box shows once and stays silent until
 * a write succeeds again.
 */
namespace DradeZa.Quantum.UILib.BaseControl
{
    // DradeZa Namespaces
    using BaseView;
    using Class;
    using Quantum.Core;
    using Wpf.Framework;
    using Wpf.Framework.BusinessObjects;

    //Base Namespaces
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.IO;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for StPrinter.xaml
    /// </summary>
    public partial class StPrinter : UserControl
    {
        /// <summary>
        /// Black and ColorBlack share the value of Normal, and ColorRed shares that of Important,
        /// so they hit the same cases in ChangeColor and pass the same value to BuildString.
        /// </summary>
        public enum PrinterColorEnum
        {
            Normal,
            Important,
            Error,
            Black = Normal,
            ColorBlack = Normal,
            ColorRed = Important
        }

        #region Delegate

        /// <summary>
        /// Matches the signature of AddLineDispatcher so that Addline can hand it to
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void PrintAddLineDelegate(string txtLine, PrinterColorEnum prtColor, bool dontSendToTimer);
        private delegate void PrintAppendLineDelegate(string txtLine);

        #endregion


        #region Attributs

        /// <summary>
        /// ChangeColor and AddLineDispatcher write to this paragraph, and CreateParagraph replaces
        /// it for each new line.
        /// </summary>
        private Paragraph CurrentParagraph { get; set; }

        /// <summary>
        /// CreateParagraph removes the oldest block only while Count exceeds this value, and it
        /// does so before adding the new one. This keeps the document at no more than 1001
        /// paragraphs: at 1001, one is removed and one is added, which leaves 1001.
        /// </summary>
        private readonly int MaxScreenPrinterBlocks = 1000;

        public DataWrapper<bool> PrinterEnabled { get; set; }

        private string m_PrintFileNamePrefix = String.Empty;
        private string m_FileNameTimePrefix = String.Empty;
        private bool m_PrefixLogFileWithTime = false;
        private string PrintFileName { get; set; }
        /// <summary>
        /// Stays null or empty until PrefixLogFileWithTime turns on; a null prefix concatenates as
        /// an empty string in GetFilePath and LogFileMessage.
        /// </summary>
        private string FileNameTimePrefix { get; set; }
        /// <summary>
        /// Set when a write fails and cleared by the next successful write; this keeps SaveLine
        /// from showing its message box on every line.
        /// </summary>
        private bool LogFileErr { get; set; }
        /// <summary>
        /// Builds the control string for the paper printer. It is set only in InitFilePrinter, so
        /// it stays null when TimerOptions was null at construction.
        /// </summary>
        private PrinterCode RealPrinterCode { get; set; }

        #endregion

        /// <summary>
        /// Status text for the log file, which LogFileMessage sets either to the file name or to an
        /// error.
        /// </summary>
        public String LogInfo
        {
            get { return (String)GetValue(LogInfoProperty); }
            set { SetValue(LogInfoProperty, value); }
        }

        public static readonly DependencyProperty LogInfoProperty =
            DependencyProperty.Register("LogInfo", typeof(string), typeof(StPrinter));

        #region Constructor

        public StPrinter()
        {
            Misc.AddToDictionnary("StPrinter", this);

            // PrinterEnabled is created before InitializeComponent, so printOnPaper_Checked, which
            // writes its Value, never finds it null, even if that handler runs while the markup
            // loads.
            PrinterEnabled = new DataWrapper<bool>();

            InitializeComponent();

            LogFileErr = false;
            InitFilePrinter();
        }

        private void InitFilePrinter()
        {
            // Without timer options nothing is set, and PrintFileName stays null.
            if (StTimerShell.TimerOptions != null)
            {
                PrintFileName = StTimerShell.TimerOptions.PrinterOptions.PrinterLogFileName;
                RealPrinterCode = new AxiohmCode();

                // Replaces the bare name set above with the full path built from the options.
                GetFilePath();

                LogFileMessage();
            }
        }

        private void LogFileMessage()
        {
            if (!LogFileErr)
            {
                // Shows only the prefixes and the option's file name, without the directory.
                LogInfo = "Log : " + FileNameTimePrefix + PrintFileNamePrefix + StTimerShell.TimerOptions.PrinterOptions.PrinterLogFileName;
            }
            else
            {
                LogInfo = "Unable to open file : " + PrintFileName;
            }
        }

        #endregion


        #region Private functions

        private void PrintPaper(string txtLine, PrinterColorEnum prtColor, bool sendToTimer)
        {
            // With a PC RS232 connection nothing is sent from here; only the timer port is
            // handled, by ToTimerRs232 and UsbOptional alike.
            if (PrinterEnabled.Value && StTimerShell.TimerOptions.PrinterOptions.PrinterConnection != PrinterConnectionEnum.ToPCRs232)
            {
                if (StTimerShell.TimerOptions.PrinterOptions.PrinterConnection == PrinterConnectionEnum.ToTimerRs232 ||
                    StTimerShell.TimerOptions.PrinterOptions.PrinterConnection == PrinterConnectionEnum.UsbOptional)
                {
                    if (sendToTimer)
                    {
                        var txtToSend = RealPrinterCode.BuildString(txtLine, prtColor);
                        txtToSend += "\r\n";
                        StTimerShell.NewTimer.SendMessageToSerialPort(txtToSend, TfSerialPortID.COMPRT);
                    }
                }
            }
        }

        private void SaveLine(string txtLine)
        {
            try
            {
                // Opening the file for reading only tests that it exists. A missing file throws
                // FileNotFoundException, which the first catch handles by letting AppendText
                // create the file. Any other failure falls through to the last catch.
                using (FileStream fr = File.OpenRead(PrintFileName))
                {
                }
                using (StreamWriter sw = File.AppendText(PrintFileName))
                {
                    sw.WriteLine(txtLine);
                    LogFileErr = false;
                }
            }
            catch (FileNotFoundException)
            {
                using (StreamWriter sw = File.AppendText(PrintFileName))
                {
                    sw.WriteLine(txtLine);
                    LogFileErr = false;
                }
            }
            catch (Exception)
            {
                // Reports the failure once and refreshes LogInfo; later failures stay silent until
                // a successful write clears LogFileErr.
                if (!LogFileErr)
                {
                    MessageBox.Show("Unable to open file : " + PrintFileName, "Log file", MessageBoxButton.OK, MessageBoxImage.Error);
                    LogFileErr = true;
                    LogFileMessage();
                }
            }
        }

        private void GetFilePath()
        {
            var pathPrinter = StTimerShell.TimerOptions.PrinterOptions.PrinterFilePath;
            var logName = StTimerShell.TimerOptions.PrinterOptions.PrinterLogFileName;
            // For example, time prefix T_, name prefix N and log name printer.log give the file
            // T_Nprinter.log inside the printer folder.
            PrintFileName = Path.Combine(pathPrinter, FileNameTimePrefix + PrintFileNamePrefix + logName);
        }

        private void PrintLine(string txtLine, PrinterColorEnum prtColor)
        {
        }

        private void ChangeColor(PrinterColorEnum prtColor)
        {
            // If the application resources have no Brush under the expected key, Important falls
            // back to red and Error falls back to green.
            switch (prtColor)
            {
                case PrinterColorEnum.Normal:
                    CurrentParagraph.Foreground = Brushes.Black;
                    break;
                case PrinterColorEnum.Important:
                    var resImportant = Application.Current.Resources["importantPrinterBrush"] as Brush;
                    if (resImportant != null)
                        CurrentParagraph.Foreground = resImportant;
                    else
                        CurrentParagraph.Foreground = Brushes.Red;
                    break;
                case PrinterColorEnum.Error:
                    var resErr = Application.Current.Resources["errorPrinterBrush"] as Brush;
                    if (resErr != null)
                        CurrentParagraph.Foreground = resErr;
                    else
                        CurrentParagraph.Foreground = Brushes.Green;
                    break;
                default:
                    CurrentParagraph.Foreground = Brushes.Black;
                    break;
            }
        }

        private void CreateParagraph()
        {
            CurrentParagraph = new Paragraph();
            CurrentParagraph.Margin = new Thickness(0);
            if (printerTb.Document.Blocks.Count > MaxScreenPrinterBlocks)
            {
                printerTb.Document.Blocks.Remove(printerTb.Document.Blocks.FirstBlock);
            }
            printerTb.Document.Blocks.Add(CurrentParagraph);

            // Resets the colour to black; AddLineDispatcher then applies the requested colour.
            ChangeColor(PrinterColorEnum.Normal);
        }

        /// <summary>
        /// Runs on the UI thread by way of Addline. The line goes to the screen first, then to the
        /// file, then to paper, so it shows even if saving fails. SaveLine catches its own errors,
        /// so PrintPaper still runs.
        /// </summary>
        private void AddLineDispatcher(string txtLine, PrinterColorEnum prtColor, bool sendToTimer)
        {
            CreateParagraph();
            ChangeColor(prtColor);
            CurrentParagraph.Inlines.Add(new Run(txtLine));
            this.printerScrl.ScrollToEnd();

            PrintLine(txtLine, prtColor);
            SaveLine(txtLine);
            PrintPaper(txtLine, prtColor, sendToTimer);
        }

        #endregion

        #region Public functions


        /// <summary>
        /// Setting the prefix rebuilds PrintFileName at once, so the next SaveLine writes to the
        /// new file; LogInfo is not updated here.
        /// </summary>
        public string PrintFileNamePrefix
        {
            get
            {
                return m_PrintFileNamePrefix;
            }
            set
            {
                m_PrintFileNamePrefix = value;
                GetFilePath();
            }
        }

        public bool PrefixLogFileWithTime
        {
            get
            {
                return m_PrefixLogFileWithTime;
            }
            set
            {
                // Only a change of state does any work. Going from off to on takes a new timestamp
                // prefix (day.month.year_ hours minutes seconds, then an underscore), and going
                // from on to off drops it. Setting the same value again keeps the current prefix.
                if (!m_PrefixLogFileWithTime && (value != false))
                {
                    DateTime rightNow = DateTime.Now;
                    FileNameTimePrefix = string.Format("{0:dd.MM.yyyy_hhmmss}_", rightNow);
                    GetFilePath();
                }
                else if (m_PrefixLogFileWithTime && (value == false))
                {
                    FileNameTimePrefix = string.Empty;
                    GetFilePath();
                }
                m_PrefixLogFileWithTime = value;
            }
        }

        public void RenewFileName()
        {
            // Switching off and then on forces a fresh timestamp, because the setter ignores true
            // when the value is already true.
            if (PrefixLogFileWithTime)
            {
                PrefixLogFileWithTime = false;
                PrefixLogFileWithTime = true;
            }
            LogFileMessage();
        }

        public void ClearScreen()
        {
            // Clear_Click ignores its arguments, so passing nulls is enough.
            Clear_Click(null, null);
        }

        public void Addline(string txtValue, PrinterColorEnum prtColor = PrinterColorEnum.Normal, bool sendToTimer = true)
        {
            // Dispatcher.Invoke is synchronous, so a caller on another thread waits until the line
            // has been shown, saved and sent.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new PrintAddLineDelegate(AddLineDispatcher), txtValue, prtColor, sendToTimer);
        }

        #endregion

        #region GUI actions

        private void printOnPaper_Checked(object sender, RoutedEventArgs e)
        {
            if (e.Source is CheckBox)
            {
                // Keeps PrinterEnabled in step with the checkbox; PrintPaper sends nothing to
                // paper while it is false.
                PrinterEnabled.Value = (e.Source as CheckBox).IsChecked.Value;
            }
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            printerTb.Document.Blocks.Clear();
        }

        private void blkLogFile_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a click with either Ctrl key held opens the log file, through Process.Start
            // with its path.
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) | System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                System.Diagnostics.Process.Start(PrintFileName);
        }

        #endregion
    }
}
