using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace DradeZa.Quantum.UILib.GenericView
{
    /// <summary>
    /// Interaction logic for StTimerComOptions.xaml
    /// </summary>
    public partial class StTimerComOptions : Class.StUserControl
    {
        // A copy of the data used to keep track of the changes
        private Class.CommWithTimerOptions m_LocalCopy = new Class.CommWithTimerOptions();

        ///---------------------------------------------
        public StTimerComOptions()
        {
            // Add the class name and the current object to the dictionnary (for binding)
            BaseView.Misc.AddToDictionnary("StTimerComOptions", this);
            InitializeComponent();

            // The bindings write each keystroke straight into this shared options object, so
            // m_LocalCopy holds the last saved values to compare against.
            this.DataContext = BaseView.StTimerShell.TimerOptions.ComOptions;
        }

        /// <summary>
        /// Can only move to another page if the data on the page is not modified or saved
        /// </summary>
        /// <returns></returns>
        public override bool CanLeaveView()
        {
            // Returning false keeps the user on this page until Save or Revert clears the
            // difference.
            if (DataChange())
            {
                MessageBox.Show("Modifications are not saved. Use Save or Revert button to save data.", "Unsaved data", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// check If something on the GUI has been modified
        /// </summary>
        private bool DataChange()
        {
            // If the port text is empty or not a number, TryParse leaves this at 0. That counts as
            // a change unless the saved port is also 0.
            int iPort = 0;
            // Stays Ethernet when neither Serial nor USB is checked, including when no button is
            // checked at all.
            Class.ComTypeEnum radioButtonState = Class.ComTypeEnum.Ethernet;

            // Convert to Int
            Int32.TryParse(TCPPort.Text, out iPort);

            // Get the radiobutton state
            if (STtimerComOptions_Serial_RB.IsChecked.Value)
            {
                radioButtonState = Class.ComTypeEnum.Serial;
            }
            else if (STtimerComOptions_USB_RB.IsChecked.Value)
            {
                radioButtonState = Class.ComTypeEnum.USB;
            }

            // Only these four fields decide whether the page is modified.
            if ((m_LocalCopy.ComType == radioButtonState) && (m_LocalCopy.TCPAddress == TCPAddr.Text) &&
                (m_LocalCopy.TCPMask == TCPMask.Text) && (m_LocalCopy.TCPPort == iPort))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Change and enable/disable the revert/save and setup buttons
        /// </summary>
        private void ChangeButton()
        {
            bool EditionOn = DataChange();
            STtimerComOptions_Save_BT.IsEnabled = EditionOn;
            STtimerComOptions_Revert_BT.IsEnabled = EditionOn;
            // Setup is available only when there are no unsaved edits.
            STtimerComOptions_SerialSetup_BT.IsEnabled = !EditionOn;
        }

        private void MakeLocalCopyOfData()
        {
            m_LocalCopy.ComType = BaseView.StTimerShell.TimerOptions.ComOptions.ComType;
            m_LocalCopy.TCPAddress = BaseView.StTimerShell.TimerOptions.ComOptions.TCPAddress;
            m_LocalCopy.TCPMask = BaseView.StTimerShell.TimerOptions.ComOptions.TCPMask;
            m_LocalCopy.TCPPort = BaseView.StTimerShell.TimerOptions.ComOptions.TCPPort;
        }

        private void SetTextBoxProperties(TextBox ctrl, bool valid, string tip)
        {
            // Set the appropriate properties on the control
            // e.g. show value in red and tooltip on reason if it's not valid
            if (valid)
            {
                ctrl.Background = Brushes.White;
                ctrl.ToolTip = null;
            }
            else
            {
                ctrl.Background = Brushes.Red;
                ctrl.ToolTip = tip;
            }
        }

        //---------------------------------------------------------------------
        // Internal events
        //---------------------------------------------------------------------

        //---------------------------------------------
        // Called when the user control is loaded
        private void StUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Return if no design preview
            if (Helpers.DesignModeHelper.IsInDesignModeStatic)
                return;

            // This is were the state of the controls are defined (enables/disables)
            MakeLocalCopyOfData();
            // TextChanged may run ChangeButton while the bindings first fill the boxes, before the
            // local copy exists. This call recomputes the buttons once the copy is taken.
            ChangeButton();
        }

        private void btnRevert_Click(object sender, RoutedEventArgs e)
        {
            // Reloading replaces the whole TimerOptions object, so the old ComOptions instance no
            // longer holds the saved values.
            BaseView.StTimerShell.TimerOptions = Class.XmlOptions.ReadOptions<Class.TimerSpecificOptions>(Class.XmlOptions.FileNameExtension.Generic);

            // The bindings still point at the old instance until the DataContext is set again. Any
            // text this changes raises TextChanged, which refreshes the buttons.
            this.DataContext = BaseView.StTimerShell.TimerOptions.ComOptions;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Save the data
            if (BaseView.StTimerShell.TimerOptions.ComOptions.ComType == Class.ComTypeEnum.Ethernet)
            {
                // Then verify that IP addresses / port are valid
                if ((ExtensionMethod.TextBoxExt.IsValidTcpAddrOrMask(TCPAddr)) && (ExtensionMethod.TextBoxExt.IsValidTcpAddrOrMask(TCPMask)))
                {
                    BaseView.StTimerShell.NewTimer.SetCommunicationType(Core.TfCommType.TF_COMM_TYPE_ETHERNET);
                    BaseView.StTimerShell.TimerOptions.SaveOptions(Class.XmlOptions.FileNameExtension.Generic);
                    
                    // Takes the just-saved values as the new baseline so DataChange returns false
                    // and Save/Revert turn off.
                    MakeLocalCopyOfData();
                    ChangeButton();
                }
                else
                {
                    // Nothing is saved or sent to the timer when the address or mask fails the
                    // check.
                    MessageBox.Show("Invalid Data Format. Cannot save data.", "Save", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            else
            {
                // The TCP boxes are disabled for serial and USB, so they are saved without format
                // checks.
                BaseView.StTimerShell.TimerOptions.SaveOptions(Class.XmlOptions.FileNameExtension.Generic);

                // update Core
                if (BaseView.StTimerShell.TimerOptions.ComOptions.ComType == Class.ComTypeEnum.Serial)
                {
                    BaseView.StTimerShell.NewTimer.SetCommunicationType(Core.TfCommType.TF_COMM_TYPE_SERIAL);
                }
                else if (BaseView.StTimerShell.TimerOptions.ComOptions.ComType == Class.ComTypeEnum.USB)
                {
                    BaseView.StTimerShell.NewTimer.SetCommunicationType(Core.TfCommType.TF_COMM_TYPE_USB);
                }

                MakeLocalCopyOfData();
                ChangeButton();
            }
        }

        //---------------------------------------------
        private void btnRsSetup_Click(object sender, RoutedEventArgs e)
        {
            BaseView.StTimerShell.NewTimer.EditConnectionConfiguration();
        }


        //---------------------------------------------
        private void StUserControl_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Refresh the button state (enabled / disabled)
            // e.g. revert/save or setup based on state changed
            ChangeButton();
        }

        //---------------------------------------------
        // Called when the user changes the state of radioButtons
        private void radioButtonSerial_Checked(object sender, RoutedEventArgs e)
        {
            // TCP settings only apply to the TCP/IP choice.
            TCPAddr.IsEnabled = false;
            TCPMask.IsEnabled = false;
            TCPPort.IsEnabled = false;
            ChangeButton();
        }

        //---------------------------------------------
        // Called when the user changes the state of radioButtons
        private void radioButtonTcp_Checked(object sender, RoutedEventArgs e)
        {
            TCPAddr.IsEnabled = true;
            TCPMask.IsEnabled = true;
            TCPPort.IsEnabled = true;
            ChangeButton();
        }

        private void TCPPort_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Skips validation when the sender is not a TextBox.
            TextBox text = sender as TextBox;

            // Runs before validation so the buttons follow the text even when it is invalid.
            ChangeButton();

            if (text != null)
            {
                int value;
                bool valid = Int32.TryParse(text.Text, out value);
                // Allows 1 to 65535. "0" and "65536" fail the range check, and text that does not
                // parse leaves value at 0, so it fails as well.
                valid &= ((value > 0) && (value < 65536));
                SetTextBoxProperties(text, valid, "Invalid Port value (1-65535)");
                
            }
        }

        private void TCPMask_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;

            ChangeButton();

            if (text != null)
            {
                bool valid = ExtensionMethod.TextBoxExt.IsValidTcpAddrOrMask(text);

                SetTextBoxProperties(text, valid, "Invalid TCP Format (xxx.xxx.xxx.xxx)");
            }
        }

        private void TCPAddr_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox text = sender as TextBox;

            ChangeButton();

            if (text != null)
            {
                bool valid = ExtensionMethod.TextBoxExt.IsValidTcpAddrOrMask(text);

                SetTextBoxProperties(text, valid, "Invalid TCP Format (xxx.xxx.xxx.xxx)");
            }
        }

        private void radioButtonUSB_Checked(object sender, RoutedEventArgs e)
        {
            TCPAddr.IsEnabled = false;
            TCPMask.IsEnabled = false;
            TCPPort.IsEnabled = false;
            ChangeButton();
        }
    }
}
