/*
 * Shows the versions of the application, the DRC framework, the timer hardware parts and the
 * bootloader, and keeps a request code in sync with a global parameter. Outside design mode, the
 * constructor creates the wrappers, loads RequestCode, subscribes for the home event and reads all
 * versions once. Hardware versions come from StTimerShell.NewTimer only when it reports a real
 * timer; otherwise they show "n/a". The bootloader version is parsed from the EEPROM text.
 */
using DradeZa.Quantum.UILib.Helpers;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using DradeZa.Drc.Data;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Util;
using DradeZa.Wpf.Framework.ViewModel;
using System.Windows;
using DradeZa.Drc;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Quantum.UILib.BaseView;
using SyreDor.DataAccess;
using SyreDor.Class;
using System.Diagnostics;
using System.Reflection;
namespace SyreDor.ViewModels
{
    public class VersionViewModel : ViewModelBase, INotifyPropertyChanged
    {
        public CustomDataWrapper<string> VersionApplication { get; set; }
        public CustomDataWrapper<string> VersionFirmware { get; set; }
        public CustomDataWrapper<string> VersionTimerBoard { get; set; }
        public CustomDataWrapper<string> VersionTimerFPGA { get; set; }
        public CustomDataWrapper<string> VersionBaseBoard { get; set; }
        public CustomDataWrapper<string> VersionAQFPGA1 { get; set; }
        public CustomDataWrapper<string> VersionAQFPGA2 { get; set; }
        public CustomDataWrapper<string> VersionBootLoader { get; set; }
        public CustomDataWrapper<long> DongleHardwareId { get; set; }

        public CustomDataWrapper<string> RequestCode { get; set; }
        public CustomDataWrapper<string> ValidationCode { get; set; }
        public CustomDataWrapper<Visibility> RequestCodeVisibility { get; set; }
        public StCommand ButtonsCommand { get; set; }
        /// <summary>
        /// In design mode the constructor returns early, leaving all wrappers and the command null.
        /// </summary>
        public VersionViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
                return;
            ExtendedConstructor();
        }
        //---------------------------------------------------------------------
        // U S E R    D R C    M E S S A G E S    C U S T O M    F U N C T I O N S
        //---------------------------------------------------------------------
        private AQDrcMessageList                m_MyDrcMessageList = null;


        void ExtendedConstructor()
        {
            VersionApplication = new CustomDataWrapper<string>();
            VersionFirmware = new CustomDataWrapper<string>();
            VersionTimerBoard = new CustomDataWrapper<string>();
            VersionTimerFPGA = new CustomDataWrapper<string>();
            VersionBaseBoard = new CustomDataWrapper<string>();
            VersionAQFPGA1 = new CustomDataWrapper<string>();
            VersionAQFPGA2 = new CustomDataWrapper<string>();
            VersionBootLoader = new CustomDataWrapper<string>();
            DongleHardwareId = new CustomDataWrapper<long>();
            RequestCode = new CustomDataWrapper<string>();
            ValidationCode = new CustomDataWrapper<string>();
            RequestCodeVisibility = new CustomDataWrapper<Visibility>();

            // The value is loaded before the handler is attached, so the initial load does not
            // write itself back.
            RequestCode.Value = DRCAccessGlobals.Instance.GlobalsCtx.GetParameter("abc", "");
            // After that, every change to the wrapper writes RequestCode.Value back to the same
            // global parameter.
            RequestCode.PropertyChanged += (object sender, System.ComponentModel.PropertyChangedEventArgs args) =>
            {
                DRCAccessGlobals.Instance.GlobalsCtx.SetParameter("abc", RequestCode.Value);
            };
            RegisterMyDrcMessages(true);
            // The request code area starts collapsed; nothing in this class changes it.
            RequestCodeVisibility.Value = Visibility.Collapsed;
            // Versions are read once here and are not refreshed later.
            ReadVersions();
            ButtonsCommand = new StCommand();
            ButtonsCommand.ExecuteDelegate += OnButtons;
            ButtonsCommand.CanExecuteDelegate += CanExecuteDelegate;
        }

       

        private bool CanExecuteDelegate(object o)
        {
            return true;
        }

        private void OnButtons(object o)
        {
        }

        public string VersionDRC
        {
            get
            {
                // The version is formatted on every read rather than stored.
                return StApp.DrcFrameworkVersion.ToString();
            }
        }
        void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
            // The home event is the only registered message, so leaving the view removes this
            // instance's only handler.
            RegisterMyDrcMessages(false);
        }
        //---+--------------------------------------------------+-------
        // U S E R    S E C T I O N    D R C    M E S S A G E S --|
        //---+--------------------------------------------------+-------
        private void RegisterMyDrcMessages(bool fRegister)
        {
            // Same idempotence guards as the register call in the printer view model: a repeated
            // register or an unneeded unregister returns early.
            if (fRegister && m_MyDrcMessageList != null) return;
            if (!fRegister && m_MyDrcMessageList == null) return;
            if (m_MyDrcMessageList == null) m_MyDrcMessageList = new AQDrcMessageList();
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), new StNetTask(OnLeaveView));
            if (!fRegister) m_MyDrcMessageList = null;
        }
        private void ReadVersions()
        {
            ProcessModule myProcessModule = Process.GetCurrentProcess().MainModule;
            if (StTimerShell.NewTimer.IsRealTimer == true)
            {
                DradeZa.Quantum.Core.TfTimerBoardVersion tboardVers = StTimerShell.NewTimer.GetBoardsVersion();
                // Masking keeps the low byte and Convert.ToString with base 16 gives hex without
                // leading zeros; for example 0x1A05 becomes 0x05, shown as "5".
                uint AQ1Vers = StTimerShell.NewTimer.GetAqFpgaVersion() & 0xff;
                uint AQ2Vers = StTimerShell.NewTimer.GetAqFpgaVersion() & 0xff;

                VersionFirmware.Value = StTimerShell.NewTimer.CpuVersion;
                VersionTimerFPGA.Value = StTimerShell.NewTimer.FpgaVersion;
                // Board versions are shown as "main.minor", for example 2 and 3 give "2.3".
                VersionTimerBoard.Value = tboardVers.TimerBoardMainVersion.ToString() + "." + tboardVers.TimerBoardMinorVersion.ToString();
                VersionBaseBoard.Value = tboardVers.InterfaceBoardMainVersion.ToString() + "." + tboardVers.InterfaceBoardMinorVersion.ToString();
                VersionAQFPGA1.Value = Convert.ToString(AQ1Vers, 16);
                VersionAQFPGA2.Value = Convert.ToString(AQ2Vers, 16);

                // Called for its effect on VersionBootLoader; the returned text is not used here.
                ReadBaseEEPROM();
            }
            else
            {
                VersionFirmware.Value = "n/a";
                VersionTimerFPGA.Value = "n/a";
                VersionTimerBoard.Value = "n/a";
                VersionBaseBoard.Value = "n/a";
                VersionAQFPGA1.Value = "n/a";
                VersionAQFPGA2.Value = "n/a";
            }
            // The application version comes from the main module's product version and is set in
            // both branches.
            VersionApplication.Value = myProcessModule.FileVersionInfo.ProductVersion;
        }

        /// <summary>
        /// Reads EEPROM blocks 0 to 2 and turns each byte into a char up to the first 0 or 0xFF in
        /// that block, appending to one string. After each block it splits the text on ';' and sets
        /// VersionBootLoader from any entry that starts with "BootLoader="; for example
        /// "BootLoader=1.2;X=3" gives "1.2". Returns the accumulated text.
        /// </summary>
        public string ReadBaseEEPROM()
        {
            string data = "";
            for (UInt16 index = 0; index < 3; index++)
            {
                List<Byte> list = StTimerShell.NewTimer.GetEEpromData(index);
                // A null block ends the read at once and returns an empty string, even when
                // earlier blocks were read; a bootloader value already set is kept.
                if (list == null)
                {
                    return "";
                }
                foreach (Byte b in list)
                {
                    if (b == 0)
                        break;
                    if (b == 0xff)
                        break;
                    data += ((char)b).ToString();
                }
                string[] allVersions = data.Split(';');
                foreach(string v in allVersions)
                {
                    string bootLoader = "BootLoader=";
                    // IndexOf equal to 0 means the entry starts with the key; a later matching
                    // entry overwrites an earlier one.
                    if (v.IndexOf(bootLoader) == 0)
                        VersionBootLoader.Value = v.Substring(bootLoader.Length);
                }
            }
            return data;
        }

    }
}
