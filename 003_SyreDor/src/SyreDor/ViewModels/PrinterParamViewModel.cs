/*
 * Backs the printer settings view. It holds FullPrinterParams and SerialPrinterParams objects for
 * binding, and routes string button commands to four actions: printing a pool, timing and I/O
 * configuration summary on the printer, opening the XPS folder, or choosing a header or footer
 * bitmap. At construction it registers DRC message handlers, and it drops them again when the home
 * event arrives. Dirty meet-global params are saved when AdvancedView changes or when the Team tab
 * is selected. In design mode no setup runs, so every property stays null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using static DradeZa.Quantum.UILib.BaseControl.StPrinter;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Util;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;

namespace SyreDor.ViewModels
{
    public class PrinterParamViewModel : ViewModelBase, INotifyPropertyChanged
    {      
        #region ctor
        /// <summary>
        /// In design mode this returns before ExtendedConstructor, so the command, wrappers and
        /// params stay null and no DRC messages are registered.
        /// </summary>
        public PrinterParamViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
                return;
            ExtendedConstructor();
        }
        void ExtendedConstructor()
        {
            // The objects are created before the command delegates are wired and the messages are
            // registered, so handlers never see null members.
            ButtonsCommand = new StCommand();
            AdvancedView = new CustomDataWrapper<bool>();
            prm = new FullPrinterParams();
            prmSer = new SerialPrinterParams();
            UpdateSettings();
            ButtonsCommand.CanExecuteDelegate = CanOnButtons;
            ButtonsCommand.ExecuteDelegate = OnButtons;
            RegisterMyDrcMessages(true);

            // The handler fires on any property change of the wrapper but saves only when Params
            // is dirty, so toggling without edits writes nothing.
            AdvancedView.PropertyChanged += (object sender, PropertyChangedEventArgs args) =>
            {
                // Save changes on all context
                if (CurrentMeetGlobalsCtx.Params.IsDirty)
                    CurrentMeetGlobalsCtx.Params.Save(DrcCommitFlags.NotifyMessageOrDirtyChanged);
            };
        }
        #endregion


        #region Drc Messages
        //---------------------------------------------------------------------
        // U S E R    D R C    M E S S A G E S    C U S T O M    F U N C T I O N S
        //---------------------------------------------------------------------
        private AQDrcMessageList                m_MyDrcMessageList = null;


        //---+--------------------------------------------------+-------
        // U S E R    S E C T I O N    D R C    M E S S A G E S --|
        //---+--------------------------------------------------+-------
        public void RegisterMyDrcMessages(bool fRegister)
        {
            // These two guards make the call idempotent: a second register is a no-op, and so is
            // an unregister with nothing registered.
            if (fRegister && m_MyDrcMessageList != null) return;
            if (!fRegister && m_MyDrcMessageList == null) return;
            // The list is created lazily and kept, so unregistering runs against the same list
            // that did the registering.
            if (m_MyDrcMessageList == null) m_MyDrcMessageList = new AQDrcMessageList();

            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_CMD.ToString(), new StNetTask(OnMeetCmd));
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), new StNetTask(OnSelectedTabChanged));
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), new StNetTask(OnLeaveView));

            // Clearing the reference lets a later RegisterMyDrcMessages(true) build a fresh list
            // instead of returning early.
            if (!fRegister) m_MyDrcMessageList = null;
        }

        void OnSelectedTabChanged(long prevSelectedTab, long selectedTab, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
            // Only the Team tab triggers the save and refresh; every other tab value is ignored.
            if ((MeetGlobalsCtxSelectedTab)selectedTab == MeetGlobalsCtxSelectedTab.Team)
            {
                if (CurrentMeetGlobalsCtx.Params.IsDirty)
                    CurrentMeetGlobalsCtx.Params.Save(DrcCommitFlags.NotifyMessageOrDirtyChanged);
                // The notifications are raised after the save, so bindings reread the context, the
                // nested Params path and prm.
                NotifyPropertyChanged("CurrentMeetGlobalsCtx");
                NotifyPropertyChanged("CurrentMeetGlobalsCtx.Params");
                this.NotifyPropertiesChanged("prm");
            }
        }

        /// <summary>
        /// The home event unregisters all three handlers, so after leaving the view this instance
        /// no longer reacts to meet commands or tab changes.
        /// </summary>
        void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            RegisterMyDrcMessages(false);
        }

        void OnMeetCmd(long cmd, long dummy2, object meet, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + this.GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);
            // Only LoadSucceeded is handled; every other meet command is ignored.
            if ((MeetCmd)cmd == MeetCmd.LoadSucceeded)
            {
                UpdateSettings();
            }
        }


        #endregion
        private void UpdateSettings()
        {
            
        }
        public CustomDataWrapper<bool> AdvancedView { get; set; }
        /// <summary>
        /// The singleton is read on every access, so the property always reflects the meet that is
        /// currently loaded.
        /// </summary>
        public GlobalsContext CurrentMeetGlobalsCtx { get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; } }
        /// <summary>
        /// This is true only when a MeetManagerViewModel is stored under that key and its MeetsList
        /// is non-null; an entry of another type becomes null through "as" and yields false.
        /// </summary>
        public bool ShowGoToXPS
        {
            get
            {
                MeetManagerViewModel vm = Misc.GetFromDictionnary("MeetManagerViewModel") as MeetManagerViewModel;
                if(vm!=null && vm.MeetsList != null)
                {
                    return true;
                }
                return false;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public StCommand ButtonsCommand { get; private set; }
        public FullPrinterParams prm { get; set; }
        public SerialPrinterParams prmSer { get; set; }

        /// <summary>
        /// Raises the PropertyChanged event declared in this class with the given name, and only if
        /// there are subscribers.
        /// </summary>
        void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #region commands
        private bool CanOnButtons(object o)
        {
            return true;
        }
        private void OnButtons(object o)
        {
            // A parameter that is not a string becomes null, matches no case and falls to default,
            // which does nothing.
            string cmd = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, MethodBase.GetCurrentMethod().Name, cmd);
            switch (cmd)
            {
                case "PrintConfigOnSerial":
                    PrintConfigOnSerial();
                    break;
                case "GoToXPSLocation":
                    System.Diagnostics.Process.Start(prm.XPSFolder);
                    break;
                case "HeaderFile":
                    {
                        // SelectBitmapFile returns null on cancel, so the existing path is kept
                        // and no notification is raised.
                        string path = SelectBitmapFile(prm.HeaderFile);
                        if (!String.IsNullOrEmpty(path))
                        {
                            prm.HeaderFile = path;
                            // HeaderFile is set on the nested object, so the whole prm property is
                            // announced to make bindings reread it.
                            NotifyPropertyChanged("prm");
                        }
                    }
                    break;
                case "FooterFile":
                    {
                        string path = SelectBitmapFile(prm.FooterFile);
                        if (!String.IsNullOrEmpty(path))
                        {
                            prm.FooterFile = path;
                            NotifyPropertyChanged("prm");
                        }
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
        /// <summary>
        /// Builds and prints three sections in order: pool, timing, then I/O. Each section is sent
        /// line by line to the printer as soon as it is built, and the list is cleared in between
        /// so no section is printed twice.
        /// </summary>
        void PrintConfigOnSerial()
        {
            MvvmExtCstIOSetupOneEntryObsMapBin allIos = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs;
            List<string> config = new List<string>();
            config.Add("********POOL CONFIG************");
            config.Add(String.Format("{0}:{1}m", "Pool length         :", CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength()));
            String config1;
            StartFinishPlaceEnum place = CurrentMeetGlobalsCtx.PoolConfig.GetStartFinishPlace();
            // A start/finish value other than the four listed cases adds no line.
            switch (place)
            {
                case StartFinishPlaceEnum.AllStartLeft:
                    config.Add(String.Format("{0}", "Starts at left"));
                    break;
                case StartFinishPlaceEnum.AllStartRight:
                    config.Add(String.Format("{0}", "Starts at right"));
                    break;
                case StartFinishPlaceEnum.AllFinishesLeft:
                    config.Add(String.Format("{0}", "Finish at left"));
                    break;
                case StartFinishPlaceEnum.AllFinishesRight:
                    config.Add(String.Format("{0}", "Finish at right"));
                    break;
            }
            config1 = "Left Contacts:";
            // A contact line is added only when that side's HA id is not None. Each flag appends
            // its code plus a space, so TP and B1 give "Left Contacts:TP B1 ".
            if (CurrentMeetGlobalsCtx.PoolConfig.GetHaId(HASide.Left) != HAId.None)
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.IsTP(HASide.Left)) config1 += "TP ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsPF(HASide.Left)) config1 += "PF ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsB1(HASide.Left)) config1 += "B1 ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsB2(HASide.Left)) config1 += "B2 ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsB3(HASide.Left)) config1 += "B3 ";
                config.Add(config1);
            }
            String config2;
            config2 = "Right Contacts:";
            if (CurrentMeetGlobalsCtx.PoolConfig.GetHaId(HASide.Right) != HAId.None)
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.IsTP(HASide.Right)) config2 += "TP ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsPF(HASide.Right)) config2 += "PF ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsB1(HASide.Right)) config2 += "B1 ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsB2(HASide.Right)) config2 += "B2 ";
                if (CurrentMeetGlobalsCtx.PoolConfig.IsB3(HASide.Right)) config2 += "B3 ";
                config.Add(config2);
            }
            foreach (string l in config)
            {
                AQPrinterAccess.Instance.AddLine(l, PrinterColorEnum.Normal, true);
            }
            
            config.Clear();
            config.Add("******TIMING CONFIG************");
            // A length of exactly 25 selects the 25m arm times; any other length, 50 included,
            // uses the 50m fields.
            if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
            {
                config.Add(String.Format(" {0}:{1} ", "Arm time after start", CurrentMeetGlobalsCtx.TimingParams.StartArmTime25m));
                config.Add(String.Format(" {0}:{1} ", "Arm time            ", CurrentMeetGlobalsCtx.TimingParams.ArmTime25m));
            }
            else
            {
                config.Add(String.Format(" {0}:{1} ", "Arm time after start", CurrentMeetGlobalsCtx.TimingParams.StartArmTime50m));
                config.Add(String.Format(" {0}:{1} ", "Arm time            ", CurrentMeetGlobalsCtx.TimingParams.ArmTime50m));
            }
            
            foreach (string l in config)
            {
                AQPrinterAccess.Instance.AddLine(l, PrinterColorEnum.Normal, true);
            }

            config.Clear();
            config.Add("********I/O CONFIG*************");
            // Only I/Os whose ActivateAtStartup value is non-zero are printed, each with a name
            // heading and a trailing blank line as a separator.
            foreach (MvvmExtCstIOSetupOneEntry io in allIos)
            {
                if(io.ActivateAtStartup.Value!=0)
                {
                    config.Add(String.Format("***{0}***", io.Name));
                    foreach (MvvmExtCstIOSetupParam p in io.IOParams)
                    {
                        // A parameter is printed only when its IOType matches the entry's and its
                        // value contains neither '{' nor "[SOH]"; for example a value "{x}" is
                        // skipped.
                        if (io.IOType.Value == p.IOType.Value && p.Value.Value.IndexOf('{') < 0 && !p.Value.Value.Contains("[SOH]"))
                        {
                            string l = String.Format(" {0}:{1} ", p.Name, p.Value.Value);
                            config.Add(l);
                        }
                    }
                    config.Add("");
                }
            }
            foreach (string l in config)
            {
                AQPrinterAccess.Instance.AddLine(l, PrinterColorEnum.Normal, true);
            }
        }     

        /// <summary>
        /// The dialog starts in Images under the current working directory, or in the folder of the
        /// existing path when one is given. Returns null when the dialog is cancelled.
        /// </summary>
        string SelectBitmapFile(string path)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = "*.bmp|*.bmp|*.jpg|*.jpg|*.png|*.png";
            openFileDialog.InitialDirectory=Path.Combine(Directory.GetCurrentDirectory(),"Images");
            if (!String.IsNullOrEmpty(path))
                openFileDialog.InitialDirectory = Path.GetDirectoryName(path);

            // ShowDialog returns a nullable bool; GetValueOrDefault turns null into false, so only
            // an explicit OK returns the file name.
            if (openFileDialog.ShowDialog().GetValueOrDefault())
            {
                return openFileDialog.FileName;
            }
            return null;
        }
    }

}
