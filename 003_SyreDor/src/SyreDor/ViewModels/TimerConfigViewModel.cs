/*
 * Lets the user choose how the timer connects, through a list of the machine's serial port names
 * headed by Auto and bound to SelectedComPort, plus a command that opens the timer's advanced
 * connection editor. Picking a named port stores Manual mode and that port in the global
 * connection parameters and pushes a serial configuration to the timer. Picking Auto stores Auto
 * mode and clears the application's scan-launched flag. The list is built once at construction,
 * and the selection is restored from the stored mode and port before the change handler is
 * attached.
 */
using System;
using System.Collections.ObjectModel;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Security;
using SyreDor.Class;
using SyreDor.DataAccess;
using Registry = Microsoft.Win32.Registry;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using System.ComponentModel;

namespace SyreDor.ViewModels
{
    public class TimerConfigViewModel : ViewModelBase
    {
        public CustomDataWrapper<string> SelectedComPort { get; set; }
        public ObservableCollection<string> CompPortList { get; set; }
        public StCommand ButtonsCommand { get; private set; }
        /// <summary>
        /// Set while FillComportList rewrites the list and the selection, so the selection handler
        /// ignores those changes made in code.
        /// </summary>
        bool isUpdating = false;

        /// <summary>
        /// Read straight from the global connection parameters on each get.
        /// </summary>
        public bool ShowAdvancedSelector { get { return DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.EnableAdvancedComSelector; } }


        public TimerConfigViewModel()            
        {
            // do not do bindings under design mode
            // this leads to performance problems under VS2010
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            ExtendedConstructor();
        }

        void ExtendedConstructor()
        {
            SelectedComPort = new CustomDataWrapper<string>();
            CompPortList = new ObservableCollection<string>();
            FillComportList();
            // Subscribed after FillComportList, so restoring the stored selection does not write
            // the settings back.
            this.SelectedComPort.PropertyChanged += (s, a) => { OnHandleSelectedComportChange(a); };

            ButtonsCommand = new StCommand();
            ButtonsCommand.CanExecuteDelegate = (c) => { return true; };
            ButtonsCommand.ExecuteDelegate = OnButton;
        }

        /// <summary>
        /// Only the AdvancedSelector parameter does anything. Any exception from the editor is
        /// logged with this type and method name and is not rethrown.
        /// </summary>
        void OnButton(object o)
        {
            string param = o as string;

            try
            {
                if (param == "AdvancedSelector")
                {
                    StTimerShell.NewTimer.EditConnectionConfiguration();
                }

            }
            catch (Exception e)
            {
                Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, System.Diagnostics.EventLogEntryType.Error);
            }

        }


        private void OnHandleSelectedComportChange(System.ComponentModel.PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value" || isUpdating == true)
            {
                // We react only when Value property has changed
                return;
            }

            if (SelectedComPort.Value != "Auto")
            {
                SetSerialPort(SelectedComPort.Value);
            }
            else
            {
                // Unlike a named port, no serial configuration is pushed to the timer here; only
                // the mode is stored.
                DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ConnectionMode = "Auto";

                // restart the connection controller
                App.m_ScanConnectionLaunched = false;
            }
        }

        void SetSerialPort(string comPortName)
        {
            DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ConnectionMode = "Manual";
            DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ComPort = comPortName;

            // The speed is fixed at SPS115200; only the port name varies.
            SerialPortConfiguration serialPort = new SerialPortConfiguration()
            {
                SerialPortSpeed = PcSerialPortSpeed.SPS115200,
                PortName = comPortName
            };

            StTimerShell.NewTimer.SetCommunicationSerialPort(serialPort);
        }

        string GetSerialPort()
        {
            return StTimerShell.NewTimer.GetCommunicationSerialPort().PortName;
        }

        void FillComportList()
        {
            isUpdating = true;
            CompPortList.Clear();

            CompPortList.Add("Auto");

            foreach (String port in System.IO.Ports.SerialPort.GetPortNames())
            {
                CompPortList.Add(port);
            }

            // Select the one that is set
            if (DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ConnectionMode == "Auto")
            {
                SelectedComPort.Value = "Auto";
            }
            else
            {
                // When the stored port is no longer among the listed names, FirstOrDefault yields
                // null and nothing is selected.
                SelectedComPort.Value = CompPortList.FirstOrDefault(e => e == DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ComPort);
            }

            isUpdating = false;
        }

    }
}
