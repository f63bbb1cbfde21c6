/*
 * Edits the shared printer options in place. The view's DataContext is
 * StTimerShell.TimerOptions.PrinterOptions, so bound controls change that object directly, while
 * m_LocalCopy keeps a snapshot of its last saved values. The snapshot is taken on Loaded and after
 * each Save. DataChange compares it with the controls and the live connection setting, and
 * ChangeButton enables Save and Revert only while they differ. Save validates and writes the
 * options to file, Revert reloads them from file and rebinds, and CanLeaveView refuses to leave
 * while a difference remains.
 */
using System.Windows;
using System.Windows.Controls;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;

namespace DradeZa.Quantum.UILib.GenericView
{
    public partial class StPrinterOptions : StUserControl
    {
        /// <summary>
        /// Snapshot of the options as last loaded or saved; it is a fresh PrinterSpecificOptions
        /// until Loaded copies the live values into it.
        /// </summary>
        private PrinterSpecificOptions m_LocalCopy = new PrinterSpecificOptions();

        public StPrinterOptions()
        {
            Misc.AddToDictionnary("StPrinterOptions", this);
            InitializeComponent();
            DataContext = StTimerShell.TimerOptions.PrinterOptions;
        }

        /// <summary>
        /// Called before navigating away; returning false keeps the user on this view until Save or
        /// Revert removes every difference.
        /// </summary>
        public override bool CanLeaveView()
        {
            if(DataChange())
            {
                MessageBox.Show("Modifications are not saved. Use Save or Revert button to save data.", "Unsaved data", MessageBoxButton.OK,
                    MessageBoxImage.Hand);
                return false;
            }
            return true;
        }

        /// <summary>
        /// True when any value differs from the snapshot. Text fields and the printer type are read
        /// from the controls, so unsaved typing counts, while the connection is read from the live
        /// options object. comboPrtType must have a selected item, because its value is cast to
        /// PrinterTypeEnum.
        /// </summary>
        private bool DataChange()
        {
            return !(m_LocalCopy.PrinterFilePath == txtLogFilePath.Text &&
                     m_LocalCopy.PrinterLogFileName == txtLogFileName.Text &&
                     m_LocalCopy.PrinterName == txtPrinterName.Text &&
                     m_LocalCopy.PrinterType == ((PrinterTypeEnum)comboPrtType.SelectedItem) &&
                     (m_LocalCopy.PrinterConnection == StTimerShell.TimerOptions.PrinterOptions.PrinterConnection));
        }

        /// <summary>
        /// Both buttons share one state: they are enabled exactly while DataChange reports a
        /// difference.
        /// </summary>
        private void ChangeButton()
        {
            STPrinterOptions_Save_BT.IsEnabled = DataChange();
            STPrinterOptions_Revert_BT.IsEnabled = DataChange();
        }

        /// <summary>
        /// Copies the five fields one by one rather than keeping the reference, so later edits to
        /// the live options do not reach the snapshot.
        /// </summary>
        private void MakeLocalCopyOfData()
        {
            m_LocalCopy.PrinterFilePath = StTimerShell.TimerOptions.PrinterOptions.PrinterFilePath;
            m_LocalCopy.PrinterLogFileName = StTimerShell.TimerOptions.PrinterOptions.PrinterLogFileName;
            m_LocalCopy.PrinterName = StTimerShell.TimerOptions.PrinterOptions.PrinterName;
            m_LocalCopy.PrinterType = StTimerShell.TimerOptions.PrinterOptions.PrinterType;
            m_LocalCopy.PrinterConnection = StTimerShell.TimerOptions.PrinterOptions.PrinterConnection;
        }

        /// <summary>
        /// Marks an invalid field with a red background and the given tooltip, or restores white
        /// with no tooltip.
        /// </summary>
        private void SetTextBoxProperties(TextBox ctrl, bool valid, string tip)
        {
            if(valid)
            {
                ctrl.Background = System.Windows.Media.Brushes.White;
                ctrl.ToolTip = null;
            }
            else
            {
                ctrl.Background = System.Windows.Media.Brushes.Red;
                ctrl.ToolTip = tip;
            }
        }

        #region Events

        private void StUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Skipped in design mode, so the designer never reads StTimerShell's options.
            if(DradeZa.Quantum.UILib.Helpers.DesignModeHelper.IsInDesignModeStatic) return;
            MakeLocalCopyOfData();
            ChangeButton();
        }

        private void btnGetPrinterName_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.PrintDialog pDialog = new System.Windows.Controls.PrintDialog();
            // ShowDialog returns a nullable bool, and only an explicit true stores the chosen
            // queue's full name in the live options.
            if(pDialog.ShowDialog() == true)
            {
                StTimerShell.TimerOptions.PrinterOptions.PrinterName = pDialog.PrintQueue.FullName;
                ChangeButton();
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Validation reads the live options object, not the text boxes, and nothing is written
            // unless both the name and the path pass.
            bool fN = Utils.IsValidFilename(StTimerShell.TimerOptions.PrinterOptions.PrinterLogFileName);
            bool fP = Utils.IsValidPath(StTimerShell.TimerOptions.PrinterOptions.PrinterFilePath);
            if(fN && fP)
            {
                StTimerShell.TimerOptions.SaveOptions(XmlOptions.FileNameExtension.Generic);
                // Taking a new snapshot after the write makes DataChange false, which turns Save
                // and Revert off.
                MakeLocalCopyOfData();
                ChangeButton();
            }
            else
                MessageBox.Show("Invalid fileName or FilePath. Cannot save data.", "Save", MessageBoxButton.OK,
                                MessageBoxImage.Hand);
        }

        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            // Replaces the whole shared TimerOptions with a fresh read from file, so the
            // DataContext has to be pointed at the new PrinterOptions object.
            StTimerShell.TimerOptions = XmlOptions.ReadOptions<TimerSpecificOptions>(XmlOptions.FileNameExtension.Generic);
            DataContext = StTimerShell.TimerOptions.PrinterOptions;
            ChangeButton();
        }

        private void btnGetLogFileName_Click(object sender, RoutedEventArgs e)
        {
            // The dialog only picks a location and creates no file. For example, choosing
            // C:\Logs\PrinterLogFile.txt stores the directory C:\Logs and the name
            // PrinterLogFile.txt.
            Microsoft.Win32.SaveFileDialog dlg = new Microsoft.Win32.SaveFileDialog();
            dlg.DefaultExt = "txt";
            dlg.Filter = "Text file (*.txt)|*.txt|XML file (*.xml)|*.xml|All files (*.*)|*.*";
            dlg.AddExtension = true;
            dlg.Title = "Where do you want to save the printer log files ?";
            dlg.InitialDirectory = StTimerShell.TimerOptions.PrinterOptions.PrinterFilePath;
            dlg.FileName = "PrinterLogFile";
            if(dlg.ShowDialog() == true)
            {
                StTimerShell.TimerOptions.PrinterOptions.PrinterFilePath = System.IO.Path.GetDirectoryName(dlg.FileName);
                StTimerShell.TimerOptions.PrinterOptions.PrinterLogFileName = System.IO.Path.GetFileName(dlg.FileName);
                ChangeButton();
            }
        }

        /// <summary>
        /// Gives visual feedback only; it does not block Save, which validates again.
        /// </summary>
        private void txtLogFilePath_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(sender is TextBox tbox)
            {
                bool valid = Utils.IsValidPath(tbox.Text);
                SetTextBoxProperties(tbox, valid, "Invalid Path characters");
            }
        }

        private void txtLogFileName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if(sender is TextBox tbox)
            {
                bool valid = Utils.IsValidFilename(tbox.Text);
                SetTextBoxProperties(tbox, valid, "Invalid FileName characters");
            }
        }

        /// <summary>
        /// Raised when a binding writes a control's value into the options, so the buttons follow
        /// each edit.
        /// </summary>
        private void StUserControl_SourceUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            ChangeButton();
        }
        #endregion
    }
}
