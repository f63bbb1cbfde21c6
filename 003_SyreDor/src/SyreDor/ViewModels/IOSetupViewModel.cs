/*
 * Backs the IO setup view by binding the shared IO setup context to the selected IO entry, its
 * parameter object and its activation flag. Selecting an entry re-wires property-change handlers
 * so that only the current entry's type and activation changes refresh MyParams and IsIOActivated.
 * The "Load", "Save", "FileLocation" and "Factory" buttons act on the selected entry through IOXml
 * and the default-parameter list. Script commands start a background export that walks the race
 * schedule and hands each matching heat to every active IO that can export. Message registration
 * is set up on construction, torn down on leaving the view, and cascades to the IOs' own handlers.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using SyreDor.IOsParams;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;

namespace SyreDor.ViewModels
{
    internal class IOSetupViewModel : ViewModelBase, INotifyPropertyChanged
    {
        public static bool m_EventTabShown = false;
        /// <summary>
        /// Null means this view is not registered for its messages; RegisterMyDrcMessages creates
        /// and clears it.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;

        public CustomDataWrapper<MvvmExtCstIOSetupOneEntry> SelectedIO { get; set; }

        /// <summary>
        /// The entry that currently has IoTypeOnPropertyChanged and
        /// ActivateAtStartupOnPropertyChanged attached, so they can be detached on the next
        /// selection.
        /// </summary>
        public MvvmExtCstIOSetupOneEntry LastSelectedIO { get; set; }

        public CustomDataWrapper<object> MyParams { get; set; }
        public CustomDataWrapper<bool> AdvancedView { get; set; }
        public CustomDataWrapper<bool> IsIOActivated { get; set; }

        /// <summary>
        /// Numbered save/load slot; only values above zero enable Load and Save, and any change of
        /// the selection resets it to 0.
        /// </summary>
        public CustomDataWrapper<int> SaveLoadId { get; set; }
        public CustomDataWrapper<string> SaveLoadDescription { get; set; }

        public StCommand ButtonsCommand { get; private set; }
        public StCommand ScriptCommand { get; private set; }

        public IOSetupViewModel()
        {
            // In the designer the constructor stops here, so every wrapper and command stays null.
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            // Set data context
            MyIOSetupContext = DRCAccessIOSetupContextMgr.Instance.IOSetupContext;
            // Points the context's backing file at the "IOSetup" entry under the application's
            // data folder.
            DRCAccessIOSetupContextMgr.Instance.DrcFileName.Value = Path.Combine(App.DRCSwimmingDataFolder, @"IOSetup");

            // MyIOSetupContext must already be set here, because registration iterates its IOs.
            RegisterMyDrcMessages(true);

            // Command register
            ButtonsCommand = new StCommand();
            ButtonsCommand.ExecuteDelegate = OnButtons;
            ButtonsCommand.CanExecuteDelegate = CanOnButtons;

            // Data
            SaveLoadId = new CustomDataWrapper<int>();
            SaveLoadDescription = new CustomDataWrapper<string>();

            // Avoid having IOs starting with empty names
            InitializeIOs();

            // Params object manager
            MyParams = new CustomDataWrapper<object>();
            // Created before the SelectedIO handler is attached and fired, since the handler
            // writes MyParams and IsIOActivated.
            AdvancedView = new CustomDataWrapper<bool>();
            IsIOActivated = new CustomDataWrapper<bool>();

            SelectedIO = new CustomDataWrapper<MvvmExtCstIOSetupOneEntry>();

            SelectedIO.PropertyChanged += (s, a) =>
            {
                // The reset runs for every property change, before the name filter below.
                SaveLoadId.Value = 0;
                if (a.PropertyName != nameof(SelectedIO.Value))
                {
                    return;
                }

                // Update context
                MyIOSetupContext.SelectedIO.Value = SelectedIO.Value;

                // Detaching from the previous entry stops its later type or activation changes
                // from overwriting the values shown for the new selection.
                if (LastSelectedIO != null)
                {
                    LastSelectedIO.IOType.PropertyChanged -= IoTypeOnPropertyChanged;
                    LastSelectedIO.ActivateAtStartup.PropertyChanged -= ActivateAtStartupOnPropertyChanged;
                }

                LastSelectedIO = SelectedIO.Value;

                if (SelectedIO.Value != null)
                {
                    MyParams.Value = SelectedIO.Value.MyParams;

                    // Any non-zero ActivateAtStartup counts as activated.
                    IsIOActivated.Value = (SelectedIO.Value.ActivateAtStartup.Value != 0);
                    SelectedIO.Value.IOType.PropertyChanged += IoTypeOnPropertyChanged;
                    SelectedIO.Value.ActivateAtStartup.PropertyChanged += ActivateAtStartupOnPropertyChanged;
                }
                else
                {
                    MyParams.Value = null;
                }

                // A different selection can change which entries are compared, so conflicts are
                // recomputed on every selection.
                CheckSerialPortConflict();
            };

            // Assigning null will ensure binding is made
            SelectedIO.Value = null;

            // Subscribed only after the initial null selection, so that first reset to 0 triggers
            // no description lookup.
            SaveLoadId.PropertyChanged += (sender, args) =>
            {
                SaveLoadDescription.Value = IOXml.GetDescriptionFor(SelectedIO.Value, SaveLoadId.Value);
            };


            // Accelerator
            AQKeyboard.AddMyAccellerators(this);

            // Script commands are always executable; the parsing in OnScriptCommand decides what
            // runs.
            ScriptCommand = new StCommand {CanExecuteDelegate = c => true, ExecuteDelegate = OnScriptCommand};

            TestScripts.Instance.RegisterForTestScripts(GetType().Name, this, GetType());
        }

        /// <summary>
        /// Keeps IsIOActivated in step when the selected entry's activation changes outside the
        /// view.
        /// </summary>
        private void ActivateAtStartupOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (SelectedIO.Value != null)
            {
                IsIOActivated.Value = (SelectedIO.Value.ActivateAtStartup.Value != 0);
            }
        }

        /// <summary>
        /// Reads the current selection rather than the sender, which works because only the
        /// selected entry keeps this handler attached.
        /// </summary>
        private void IoTypeOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            MyParams.Value = SelectedIO.Value.MyParams;
        }

        #region IDrcMessageMgr implementation

        /// <summary>
        /// Idempotent: registering twice or unregistering when not registered returns early.
        /// Otherwise it (un)registers the home and tab-change messages, then forwards the same flag
        /// to each IO with ActivateAtStartup equal to 1.
        /// </summary>
        public void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null)
            {
                return;
            }
            else if (!fRegister && m_MyDrcMessageList == null)
            {
                return;
            }

            if (m_MyDrcMessageList == null)
            {
                m_MyDrcMessageList = new AQDrcMessageList();
            }

            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), OnSelectedTabChanged);

            foreach (var ioSetupEntry in MyIOSetupContext.IOs.Where(item => item.ActivateAtStartup.Value == 1))
            {
                var io = ioSetupEntry.MyIOSCB;
                io?.RegisterMyDrcMessages(fRegister);
            }

            // Dropping the list lets a later register call build a fresh one.
            if (!fRegister)
            {
                m_MyDrcMessageList = null;
            }
        }

        #endregion

        public IOSetupContext MyIOSetupContext { get; private set; }

        /// <summary>
        /// The command text is "|"-separated. For example, "Export|X|R1|2" exports target X for
        /// race R1 and heat 2, while "ExportAll|X" exports target X for every race and heat. First
        /// tokens that match neither case are ignored, and exceptions are logged rather than
        /// rethrown.
        /// </summary>
        private void OnScriptCommand(object o)
        {
            int line = 0;
            try
            {
                string command = o as string;

                if (command.Length == 0)
                {
                    return;
                }

                string[] commands = command.Split('|');

                switch (commands[0])
                {
                    case "ExportAll":
                    {
                        DHExportOption lExportOption = new DHExportOption();

                        if (commands.Count() > 1)
                        {
                            lExportOption.m_TargetType = commands[1];
                        }

                        lExportOption.m_RaceAndRoundId = "*";
                        lExportOption.m_HeatId = "*";

                        // Runs Export as a task; both numeric arguments are unused by Export.
                        DrcApp.Task(Export, 0L, 0L, lExportOption, this, DrcCmd.SkipMessagesIfNotInit);
                        break;
                    }
                    case "Export":
                    {
                        DHExportOption lExportOption = new DHExportOption();

                        // Missing trailing fields keep "*", so "Export|X" behaves like ExportAll
                        // but with SkipUnmatchedMessage.
                        lExportOption.m_RaceAndRoundId = "*";
                        lExportOption.m_HeatId = "*";

                        if (commands.Count() > 1)
                        {
                            lExportOption.m_TargetType = commands[1];
                        }

                        if (commands.Count() > 2)
                        {
                            lExportOption.m_RaceAndRoundId = commands[2];
                        }

                        if (commands.Count() > 3)
                        {
                            lExportOption.m_HeatId = commands[3];
                        }

                        DrcApp.Task(Export, 0L, 0L, lExportOption, this, DrcCmd.SkipUnmatchedMessage);
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, line, ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Filters the schedule by race and heat, where an empty id or "*" matches all, then hands
        /// each matching heat to every IO that is activated, implements IDHExport and has not been
        /// asked to stop. Because the stop flag is checked per heat, an IO that sets it skips only
        /// the heats that remain.
        /// </summary>
        private void Export(long p1, long p2, object objExportOption, object sender)
        {
            var lExportOption = objExportOption as DHExportOption;
            RaceContext lRaceContext = DRCAccessRace.Instance.RaceContext;

            // Reset export stop requests
            foreach (var io in MyIOSetupContext.IOs)
            {
                if (io.MyIOSCB is IDHExport)
                {
                    ((IDHExport)io.MyIOSCB).StopExportProcess = false;
                }
            }

            // Iterates a snapshot, so the loop does not enumerate the live schedule collection
            // while exports run.
            foreach (var scheduleEntry in lRaceContext.ScheduleEntries.ToList())
            {
                if (lExportOption.m_RaceAndRoundId.Length == 0 || lExportOption.m_RaceAndRoundId == "*" || lExportOption.m_RaceAndRoundId == scheduleEntry.RaceAndRoundID)
                {
                    foreach (var heat in scheduleEntry.Heats)
                    {
                        if (lExportOption.m_HeatId.Length == 0 || lExportOption.m_HeatId == "*" || lExportOption.m_HeatId == heat.HeatId.Value)
                        {
                            foreach (var io in MyIOSetupContext.IOs)
                            {
                                if (io.ActivateAtStartup.Value != 0)
                                {
                                    var DHExport = io.MyIOSCB as IDHExport;
                                    if (DHExport != null && DHExport.StopExportProcess == false)
                                    {
                                        DHExport.Export(lExportOption, heat);
                                        // Posts the option object, with its accumulated progress
                                        // messages, after each heat exported by each IO.
                                        DrcApp.PostMess(DRCMsg.INFO_MSG.ToString(), 0L, 0L, lExportOption, this, DrcCmd.SkipUnmatchedMessage);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Load and Save need a slot above zero and a description other than "?". For example, slot
        /// 0 disables both, and slot 3 with "?" also disables them. Every other command is enabled
        /// once an IO is selected.
        /// </summary>
        private bool CanOnButtons(object o)
        {
            if (SelectedIO.Value == null)
            {
                return false;
            }

            switch (o as string)
            {
                case "Load":
                    if ((SaveLoadId.Value > 0) && (SaveLoadDescription.Value != "?"))
                    {
                        return true;
                    }

                    break;

                case "Save":
                    if ((SaveLoadId.Value > 0) && (SaveLoadDescription.Value != "?"))
                    {
                        return true;
                    }

                    break;

                case "Factory":

                    return true;

                default:
                    // Unknown commande -> do nothing
                    return true;
            }

            return false;
        }

        private void OnButtons(object o)
        {
            string command = o as string;

            string lSelIO = (SelectedIO.Value != null) ? SelectedIO.Value.Name.Value : "NULL";
            string lDescription = "" + SaveLoadId.Value + "-" + SaveLoadDescription.Value;
            // Logs the command, the selected IO name ("NULL" if none), the "id-description" pair
            // and the XML file path before acting.
            AQDebugAccess.Instance.TimerLogMessage("IOSetup {0} {1} {2} in file {3}", command, lSelIO, lDescription, IOXml.FileLocation);

            string description = null;

            // Execute appropriate action
            switch (command)
            {
                case "Load":
                    // Load replaces the entry's parameters from the given slot and returns that
                    // slot's stored description.
                    IOXml.Load(SelectedIO.Value, SaveLoadId.Value, out description, IOXml.FileLocation);
                    SaveLoadDescription.Value = description;

                    // Update view binding
                    MyParams.Value = null;
                    MyParams.Value = SelectedIO.Value.MyParams;
                    break;

                case "Save":
                    IOXml.Save(SelectedIO.Value, SaveLoadId.Value, SaveLoadDescription.Value, IOXml.FileLocation);
                    break;

                // Opens Explorer with the XML file selected.
                case "FileLocation":
                    // Open folder
                    string args = "/select, " + IOXml.FileLocation;
                    Process.Start("explorer.exe", args);
                    break;

                case "Factory":
                    // Captured before the parameters are cleared so the IO can be reactivated
                    // afterwards.
                    int activateAtStartup = SelectedIO.Value.ActivateAtStartup.Value;
                    SelectedIO.Value.IOParams.Clear();
                    // Get factory configuration
                    foreach (MvvmExtCstIOSetupParam extCstIOSetupParam in DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IODefaultTypeParams
                        .Where(c => c.IOType.Value == SelectedIO.Value.IOType.Value).ToList())
                    {
                        DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IODefaultTypeParams.Remove(extCstIOSetupParam);
                    }

                    DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IODefaultTypeParams.Save(DrcCommitFlags.Force);

                    if (activateAtStartup != 0)
                    {
                        SelectedIO.Value.MyIOSCB.SetActive(true);
                    }

                    // Reload SCB conf
                    MyParams.Value = null;
                    MyParams.Value = SelectedIO.Value.MyParams;
                    break;
            }
        }

        /// <summary>
        /// Unregisters this view and its active IOs from messages and removes its keyboard
        /// accelerators; derived views may override it.
        /// </summary>
        protected virtual void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + GetType() + " " + MethodBase.GetCurrentMethod().Name);

            RegisterMyDrcMessages(false);

            foreach (var ioSetupEntry in MyIOSetupContext.IOs.Where(item => item.MyIOSCB != null && item.ActivateAtStartup.Value == 1))
            {
                ioSetupEntry.MyIOSCB.RegisterMyDrcMessages(false);
            }

            AQKeyboard.RemoveMyAccellerators(this, true);
        }

        /// <summary>
        /// Entering the IO tab records it in RaceViewModel.m_PreviousSelectedTab. Leaving the IO
        /// tab posts a StopTestPattern command and recomputes serial conflicts. Moving between two
        /// other tabs does nothing.
        /// </summary>
        private void OnSelectedTabChanged(long prevSelectedTab, long selectedTab, object param1, object param2)
        {
            var logMessage = "On Message" + GetType() + " " + MethodBase.GetCurrentMethod().Name;
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, logMessage);

            var currentTab = (RaceTabs)selectedTab;
            var previousTab = (RaceTabs)prevSelectedTab;

            if (currentTab == RaceTabs.IO)
            {
                // Switch to IO tab -> Update previous tab
                RaceViewModel.m_PreviousSelectedTab = (int)currentTab;
            }
            else
            {
                // Switch from IO tab -> stop test pattern
                if (previousTab == RaceTabs.IO)
                {
                    var ioData = new IOData();
                    ioData.Type = IODType.Command;
                    ioData.Subtype = IODSCommand.StopTestPattern;
                    AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0L, 0L, ioData, this, DrcCmd.SkipUnmatchedMessage, MethodBase.GetCurrentMethod().Name, this, DebugCategory.None);
                    CheckSerialPortConflict();
                }
            }
        }

        /// <summary>
        /// Recomputes ConflictInSerial across all entries. Every flag is cleared first so stale
        /// conflicts do not persist, then each pair of created entries is compared once, with j
        /// greater than i, using keys 0 up to Count minus 1 and skipping absent keys. Both entries
        /// of a pair are flagged when they share a known serial port id and both have
        /// ActivateAtStartup equal to 1. For example, entries 0 and 3 on the same port are both
        /// flagged, unless either one has ActivateAtStartup 0.
        /// </summary>
        public static void CheckSerialPortConflict()
        {
            try
            {
                IOSetupContext context = DRCAccessIOSetupContextMgr.Instance.IOSetupContext;
                if (context == null)
                {
                    return;
                }

                foreach (MvvmExtCstIOSetupOneEntry ioSetupEntry in context.IOs)
                {
                    ioSetupEntry.ConflictInSerial.Value = false;
                }

                for (int i = 0; i < context.IOs.Count(); i++)
                {
                    if (!context.IOs.ContainsKey((ulong)i))
                    {
                        continue;
                    }

                    MvvmExtCstIOSetupOneEntry ioEntry = context.IOs[(ulong)i];
                    // Entries that were never created are skipped before their MyIOSCB is
                    // dereferenced.
                    if (!ioEntry.IOHasBeenCreated)
                    {
                        continue;
                    }

                    for (int j = i + 1; j < context.IOs.Count(); j++)
                    {
                        if (!context.IOs.ContainsKey((ulong)j))
                        {
                            continue;
                        }

                        MvvmExtCstIOSetupOneEntry ioSetupEntry1 = context.IOs[(ulong)j];
                        if (!ioSetupEntry1.IOHasBeenCreated)
                        {
                            continue;
                        }

                        if (ioEntry.MyIOSCB.SerialPortId == ioSetupEntry1.MyIOSCB.SerialPortId &&
                            ioEntry.MyIOSCB.SerialPortId != TfSerialPortID.TypeInconnu &&
                            ioEntry.ActivateAtStartup.Value == 1 && ioSetupEntry1.ActivateAtStartup.Value == 1)
                        {
                            ioEntry.ConflictInSerial.Value = true;
                            ioSetupEntry1.ConflictInSerial.Value = true;
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void InitializeIOs()
        {
            // UGLY: Need to initialize IOs with proper names (not done for CSTVar Objects)

            MvvmExtCstIOSetupOneEntry IO = MyIOSetupContext.IOs[0];
            if (IO.Name.Value == "")
            {
                IO.Name.Value = IOSetupNames.SCB1.ToString();
            }

            IO = MyIOSetupContext.IOs[1];
            if (IO.Name.Value == "")
            {
                IO.Name.Value = IOSetupNames.SCB2.ToString();
            }

            IO = MyIOSetupContext.IOs[2];
            if (IO.Name.Value == "")
            {
                IO.Name.Value = IOSetupNames.SCB3.ToString();
            }

            IO = MyIOSetupContext.IOs[3];
            if (IO.Name.Value == "")
            {
                IO.Name.Value = IOSetupNames.DH1.ToString();
            }

            IO = MyIOSetupContext.IOs[4];
            if (IO.Name.Value == "")
            {
                IO.Name.Value = IOSetupNames.DH2.ToString();
            }

            IO = MyIOSetupContext.IOs[5];
            if (IO.Name.Value == "")
            {
                IO.Name.Value = IOSetupNames.DH3.ToString();
            }

            // Registers message handlers for every IO that has an SCB and is marked to activate at
            // startup.
            foreach (var ioSetupEntry in MyIOSetupContext.IOs.Where(item => item.MyIOSCB != null && item.ActivateAtStartup.Value == 1))
            {
                ioSetupEntry.MyIOSCB.RegisterMyDrcMessages(true);
            }
        }
    }


    /// <summary>
    /// Carries export filters and collects progress text. An empty or "*" race or heat id matches
    /// everything in Export.
    /// </summary>
    public class DHExportOption
    {
        public string m_TargetType = "";
        public string m_RaceAndRoundId = "";
        public string m_HeatId = "";

        public ObservableCollection<string> ProgressMessagesList
        {
            get { return m_progressMessageList; }
        }

        private readonly ObservableCollection<string> m_progressMessageList =
            new ObservableCollection<string>();

        /// <summary>
        /// Appends the message and returns the new count, for example 1 after the first call. The
        /// observable collection notifies any bound view of each addition.
        /// </summary>
        public int AddProgressMessage(string msg)
        {
            m_progressMessageList.Add(msg);
            return m_progressMessageList.Count();
        }
    }
}
