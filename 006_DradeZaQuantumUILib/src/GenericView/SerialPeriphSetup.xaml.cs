/*
 * Sets up the serial peripherals. The view binds to its own LocalData and RollintTimeList
 * properties. Each of four configure buttons opens a SerialSetupDlog seeded with that port's
 * current parameters, and an accepted dialog passes its result back to the shared
 * SerialPeriphData. Four send buttons ask the data object to send the rolling time redirect for
 * ports S1 to S4, and one button sends the routing configuration.
 */
using DradeZa.Quantum.UILib.Class;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.BaseControl;
using DradeZa.Quantum.UILib.BaseIcons;

namespace DradeZa.Quantum.UILib.GenericView
{
    /// <summary>
    /// Interaction logic for SerialPeriphSetup.xaml
    /// </summary>
    public partial class SerialPeriphSetup : StUserControl
    {
        /// <summary>
        /// The data object for the XAML bindings. The constructor sets it to the same instance as
        /// m_LocalData.
        /// </summary>
        public static readonly DependencyProperty LocalDataProperty = 
            DependencyProperty.Register("LocalData", typeof(SerialPeriphData), typeof(SerialPeriphSetup));

        /// <summary>
        /// The rolling time choices shown by the view. This is a reference type registered without
        /// metadata, so it stays null until the constructor assigns a list.
        /// </summary>
        public static readonly DependencyProperty RollintTimeListProperty =
            DependencyProperty.Register("RollintTimeList", typeof(List<int>), typeof(SerialPeriphSetup));        

        public SerialPeriphData LocalData
        {
            get { return (SerialPeriphData)GetValue(LocalDataProperty); }
            set { SetValue(LocalDataProperty, value); }
        }

        public List<int> RollintTimeList
        {
            get { return (List<int>)GetValue(RollintTimeListProperty); }
            set { SetValue(RollintTimeListProperty, value); }
        }

        /// <summary>
        /// The instance that every click handler reads and changes, so their edits show through
        /// LocalData as long as nobody replaces that property.
        /// </summary>
        private SerialPeriphData m_LocalData = new SerialPeriphData();

        public SerialPeriphSetup()
        {
            Misc.AddToDictionnary("SerialPeriphSetup", this);

            InitializeComponent();

            // The list must exist before the loop below, because the getter returns null until a
            // value is set.
            RollintTimeList = new List<int>();

            // defining all rolling time possibilities [1..16]
            for (int i = 1; i <= 16; i++)
            {
                // The list fills with the 16 values 1, 2, … 16.
                RollintTimeList.Add(i);
            }

            LocalData = m_LocalData;
            // Bindings in the XAML resolve against this control, which is why LocalData and
            // RollintTimeList are dependency properties.
            DataContext = this;
        }

        private void CfgSerial1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The dialog starts from the port's current SerialParam1. DialogResult is true only
            // when the user accepts, and false or null leaves the data unchanged.
            SerialSetupDlog ssd = new SerialSetupDlog(null, m_LocalData.SerialParam1);

            ssd.ShowDialog();

            if (ssd.DialogResult == true)
            {
                // Only the returned parameter object is passed, with no port number, and the other
                // three handlers make the same call.
                m_LocalData.SetSerialPortParameter(ssd.GetSerialParameter());
            }
        }

        // config of serial port2
        private void CfgSerial2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SerialSetupDlog ssd = new SerialSetupDlog(null, m_LocalData.SerialParam2);

            ssd.ShowDialog();

            if (ssd.DialogResult == true)
            {
                m_LocalData.SetSerialPortParameter(ssd.GetSerialParameter());
            }
        }

        // config of serial port3
        private void CfgSerial3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SerialSetupDlog ssd = new SerialSetupDlog(null, m_LocalData.SerialParam3);

            ssd.ShowDialog();

            if (ssd.DialogResult == true)
            {
                m_LocalData.SetSerialPortParameter(ssd.GetSerialParameter());
            }
        }

        // config of serial port4
        private void CfgSerial4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SerialSetupDlog ssd = new SerialSetupDlog(null, m_LocalData.SerialParam4);

            ssd.ShowDialog();

            if (ssd.DialogResult == true)
            {
                m_LocalData.SetSerialPortParameter(ssd.GetSerialParameter());
            }
        }

        private void SendTimer1_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Each send button passes its own port ID, S1 through S4.
            m_LocalData.SendRollingTimeRedirect(TfRedirectRTSerialPortID.S1);
        }

        private void SendTimer2_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_LocalData.SendRollingTimeRedirect(TfRedirectRTSerialPortID.S2);
        }

        private void SendTimer3_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_LocalData.SendRollingTimeRedirect(TfRedirectRTSerialPortID.S3);
        }

        private void SendTimer4_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            m_LocalData.SendRollingTimeRedirect(TfRedirectRTSerialPortID.S4);
        }

        private void RoutingCfg_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Sends the routing configuration held in m_LocalData.
            m_LocalData.SendRoutingSerialCfg();
        }

        private void StUserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }

    }



}
