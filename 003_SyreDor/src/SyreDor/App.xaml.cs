/*
 * Startup and lifetime control for a WPF timing application. On startup it builds the shell
 * window, restores keyboard and language from stored globals, loads data and registers for the
 * home-menu message. It then watches the timer's keep-alive events to decide what to do next. When
 * the link is lost, it picks a serial port to try, either the stored one or one taken from a port
 * list on a timed scan. When the link comes back, it configures the timer and printer and logs
 * hardware versions. The static flags are shared by the keep-alive handler, the scan callbacks and
 * the home-event reset, so all three must keep them consistent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.UILib.GenericView;
using DradeZa.Util;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.Services;
using System.Diagnostics;
using System.Management;
using System.Threading;

namespace SyreDor
{
    public partial class App : Application
    {
        /// <summary>
        /// True once the keep-alive handler has configured a live timer; cleared whenever the timer
        /// is reported not alive, so the next alive event configures it again.
        /// </summary>
        private static bool m_IsTimerInitialized;
        /// <summary>
        /// Set after the first successful connection; with ConnectOnce enabled it stops any further
        /// port scanning.
        /// </summary>
        private static bool m_ConnectionFound;
        /// <summary>
        /// Ports still to try during an automatic scan; ScanComPorts pops from it and
        /// BuildComPortList refills it once it is empty.
        /// </summary>
        private readonly AQComPortList m_ComPortList = new AQComPortList();

        /// <summary>
        /// Guards against scheduling more than one scan timer at a time. It is set when a scan is
        /// scheduled and cleared after a port is tried, after the list is refilled, after a
        /// connection, or when all tasks are removed.
        /// </summary>
        public static bool m_ScanConnectionLaunched;

        /// <summary>
        /// Last seen MainBackupSwitchPos, compared on each alive keep-alive to detect an on-air
        /// change.
        /// </summary>
        private bool m_IAmOnAir;

        /// <summary>
        /// Non-null exactly while this instance's home-event registration is active.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;

        public App()
        {
            AssemblyManager.Start(false);

            m_ConnectionFound = false;
        }

        public StCommand Commands { get; private set; }

        public AQLaptopPowerMonitor LaptopPower => AQLaptopPowerMonitor.Instance;
        public static string DRCSwimmingDataFolder { get; private set; }

        /// <summary>
        /// The home menu is created before the quit menu's items so the "No" entry can point back
        /// to it as its target menu.
        /// </summary>
        private StMenu BuildMenu()
        {
            var homeMenu = new StMenu();
            var quitMenu = new StMenu();
            quitMenu.Add(new StMenuItem("App_MenuYes_TX", "Yes", "App_MenuYesExp_TX", "Quit the application",
                "/LibIcons/Button_ok.png", null, typeof (QuitView), false));
            quitMenu.Add(new StMenuItem("App_MenuNo_TX", "No", "App_MenuNoExp_TX", "Back to the precedeing menu",
                "/LibIcons/Button_cancel.png", homeMenu, null, true));
            homeMenu.Add(new StMenuItem("App_MenuConfig_TX", "Configuration", "App_MenuConfigExp_TX",
                "Allows to configure the timer and the application", "/LibIcons/configure.png", null,
                typeof (ConfigurationView), false));
            homeMenu.Add(new StMenuItem("App_MenuRace_TX", "Race", "App_MenuRaceExp_TX", "Enters in race mode",
                "/LibIcons/clock.png", null, typeof (RaceView), false));
            homeMenu.Add(new StMenuItem("App_MenuQuit_TX", "Quit", "App_MenuQuitExp_TX",
                "Close the application", "/LibIcons/gadu.png", quitMenu, null, false));

            return homeMenu;
        }

        private void ApplicationStartup(object sender, StartupEventArgs e)
        {
            // Logging goes to the event log before anything else, so the start message below is
            // recorded there.
            Misc.LogDestination = Misc.LogDestinationEnum.EventLog;

            DrcApp.SetSoldSoftDongle(12490522222783243785ul);
            StApp.Start(DrcConnectionType.ZeroConnect, e.Args);
            Misc.LogException("App", "ApplicationStartup", 0, "Quantum Swimming Starting", EventLogEntryType.Information);

            // The root data path is read after StApp.Start. When it is empty, the path is built as
            // StDrcData64\Quantum\<app name>\Data.
            string rootDataFolder = DrcApp.GetRootPathDef();
            if (string.IsNullOrEmpty(rootDataFolder))
            {
                rootDataFolder = Environment.GetEnvironmentVariable("StDrcData64");
                rootDataFolder = System.IO.Path.Combine(rootDataFolder, "Quantum", DrcApp.GetAppName(), "Data");
            }
            DRCSwimmingDataFolder = rootDataFolder;


            // Keyboard defaults to English, and each list entry's first ':'-separated field is
            // matched against the stored keyboard. There is no break, so if several entries match,
            // the last one wins.
            string keyBoardTypes = "English";
            Keyboards.CurrentKeyBoard = keyBoardTypes;
            Keyboards.UpdateKeyboardsList();

            foreach (string KeyBoardInfos in Keyboards.KeyBoardsList)
            {
                var Infos = KeyBoardInfos.Split(':');
                if (Infos.Any() && Infos[0] == DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.CurrentKeyboard)
                {
                    keyBoardTypes = Infos[0];
                }
            }
            Keyboards.CurrentKeyBoard = keyBoardTypes;

            // Get Language
            string actualLanguage = "English";
            // The stored language is used only if it appears in the translation manager's list;
            // otherwise English stays.
            foreach (string lang in TranslationManager.Instance.Languages)
            {
                if (lang == DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.CurrentLanguage)
                {
                    actualLanguage = lang;
                    break;
                }
            }
            TranslationManager.Instance.CurrentLanguage = actualLanguage;

            SynchroTimerView.GpsSynchroDisplay = false;

            var size = new Size(1024, 768);
            // The shell is created here, and the theme, texts, tab and menu that follow all act on
            // StTimerShell.Shell.
            MainWindow = new StTimerShell("Quantum Aquatics", null, size, false);

            StTimerShell.NewTimer.SetMaxDaysLogged(20);

            AQKeyboard.AddMyAccellerators(this);
            StTimerShell.Shell.SwitchTheme(StTimerShell.DictionaryColorEnum.WhiteMat);

            RefreshShellText();
            
            var eventsView = (StUserControl)Activator.CreateInstance(typeof (EventsView));
            StTimerShell.Shell.AddTabView(eventsView, "Events", TranslateProvider.GetTranslation("EventsView_Tab_TX", "Events"), -1);
            StTimerShell.Shell.RefreshMenuView(BuildMenu());

            // at start, should not be initialized...
            m_IsTimerInitialized = false;
            // From here on, connection handling is driven by TimerOnKeepAliveUi.
            StTimerShell.NewTimer.OnKeepAliveUI += TimerOnKeepAliveUi;

            // Get IO Configuration & battery configuration from the database
            HarnessStatusManager.Instance.GetStatus(HASide.Left, 0);
            // These status calls matter for their side effect of loading configuration from the
            // database, not for the status they return.
            InputContactStatusManager.Instance.GetStatus(HASide.Left, 0); // trigger updating input configuration from database
            AQDebugAccess.Instance.IsDebugEnabled(DebugCategory.None); // trigger update debug categories from database

            // Update Default list
            DRCAccessIOSetupContextMgr.Instance.LoadIOSetup();
            // The default lists are rebuilt only after LoadIOSetup, so they use the IO setup just
            // loaded.
            LangInterface.UpdateDefaultLists(DRCAccessGlobals.Instance.GlobalsCtx, true, true, true, true, true);

            // Commands
            Commands = new StCommand { ExecuteDelegate = OnCommands };


            // Registers only the home-event message; a second call with true does nothing while
            // already registered.
            RegisterMyDrcMessages(true);
            StTimerShell.OnlyQuitWithMenu = false;
            StTimerShell.AskBeforeQuit = false;


            // If the dictionary holds no StTimerBaseView under "BaseView", the Escape key is left
            // as is.
            var baseViewFromDictionnary = Misc.GetFromDictionnary("BaseView") as StTimerBaseView;
            if (baseViewFromDictionnary != null)
            {
                baseViewFromDictionnary.DisableEscapeKeyToLeave();
            }
        }

        /// <summary>
        /// Writes one log line built from IsMainTimer (Primary/Secondary) and MainBackupSwitchPos
        /// (OnAir/OffAir).
        /// </summary>
        private static void LogPrySdy()
        {
            string priorIndicator = StTimerShell.NewTimer.IsMainTimer ? "Primary" : "Secondary";
            string onAirIndicator = StTimerShell.NewTimer.MainBackupSwitchPos ? "OnAir" : "OffAir";
            AQDebugAccess.Instance.TimerLogMessage($"Connected on {priorIndicator}: {onAirIndicator}");
        }

        /// <summary>
        /// Joins the host's IPv4 addresses, putting a semicolon after each one; two addresses give
        /// "a;b;", and a host without IPv4 gives an empty string.
        /// </summary>
        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            string szAdd = "";
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    szAdd += ip.ToString();
                    szAdd += ";";
                }
            }
            return szAdd;
        }

        /// <summary>
        /// Refills the port list once it is used up and re-arms scanning for a new pass.
        /// </summary>
        private void BuildComPortList(long p1, long p2, object obj, object sender)
        {
            // Runs as a DrcApp task once the list is used up. Clearing the flag lets the next
            // not-alive keep-alive schedule a fresh scan pass.
            m_ComPortList.FillList();
            m_ScanConnectionLaunched = false;
        }
        /// <summary>
        /// Registers or unregisters the home-event handler in an idempotent way: repeated registers
        /// or unregisters are ignored, and unregistering drops the list so a later register builds
        /// a new one.
        /// </summary>
        public void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null)
                return;
            if (!fRegister && m_MyDrcMessageList == null)
                return;
            if (m_MyDrcMessageList == null) 
                m_MyDrcMessageList = new AQDrcMessageList();
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnHomeEvent);

            if (!fRegister) 
                m_MyDrcMessageList = null;
        }
        /// <summary>
        /// Removing any pending OnAfterHomeEvent before scheduling a new one makes a burst of home
        /// events collapse into a single delayed handling.
        /// </summary>
        private void OnHomeEvent(long dummy1, long dummy2, object param1, object param2)
        {
            DrcApp.Remove(OnAfterHomeEvent);
            DrcApp.Timer(OnAfterHomeEvent, 0, 0, null, 200);
        }

        /// <summary>
        /// The callback is scheduled with 0 as its first argument, which selects the full reset
        /// branch; any other value only re-registers.
        /// </summary>
        private void OnAfterHomeEvent(long dummy1, long dummy2, object param1, object param2)
        {
            if (dummy1 == 0)
            {
                // Own registration is dropped first, then every DRCMsg name is unregistered
                // app-wide and all tasks are removed.
                RegisterMyDrcMessages(false);
                foreach (string szVar in Enum.GetNames(typeof(DRCMsg)))
                    DrcApp.UnRegAllMess(szVar);
                DrcApp.RemoveAllTasks();
                // Removing all tasks also kills any pending scan timer, so the flag must be
                // cleared or no new scan would ever be scheduled.
                m_ScanConnectionLaunched = false;

                TimingEventsManager.Instance.TimingEventCloseAllReleased();
                DRCAccessRace.Instance.Reset();
                DRCAccessCompetitors.Instance.Close();
                DRCAccessGlobals.Instance.Close();
                // Re-registering is needed because UnRegAllMess above also removed the home-event
                // registration.
                RegisterMyDrcMessages(true);
                ChangeWindowTitleWithVersion();
                // The current keyboard and language are written back to the globals so the next
                // startup restores them.
                DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.CurrentKeyboard = Keyboards.CurrentKeyBoard;
                DRCAccessGlobals.Instance.GlobalsCtx.TimingParams.CurrentLanguage = TranslationManager.Instance.CurrentLanguage;
                TranslateProvider.SaveMissingEntriesFile();
                RefreshShellText();
                StTimerShell.OnlyQuitWithMenu = false;
            }
            else
                RegisterMyDrcMessages(true);
        }

        /// <summary>
        /// Reapplies translated shell texts and the window title. It is called at startup and after
        /// a home reset so a language change shows up.
        /// </summary>
        private void RefreshShellText()
        {
            StTimerShell.Shell.SetText(StTimerShell.ShellTexts.HomeMenuName, TranslateProvider.GetTranslation("BaseView_MenuHome", "Home"));
            StTimerShell.Shell.SetText(StTimerShell.ShellTexts.MainMenuName, TranslateProvider.GetTranslation("BaseView_MainMenuName", "MainMenuName"));
            StTimerShell.Shell.SetText(StTimerShell.ShellTexts.MainTitle, TranslateProvider.GetTranslation("BaseView_MainTitle", "MainTitle"));
            StTimerShell.Shell.SetText(StTimerShell.ShellTexts.PrinterTab, TranslateProvider.GetTranslation("BaseView_PrinterTabTitle", ""));

            ChangeWindowTitleWithVersion();

            TranslateProvider.SetDictionaryFromKeyboardShortCut(Keyboards.GetDictionnaryForDorroTra());
        }

        /// <summary>
        /// Sets the window title from the translation key, falling back to "Quantum-AQ".
        /// </summary>
        private static void ChangeWindowTitleWithVersion()
        {
            string title = TranslateProvider.GetTranslation("BaseView_WindowTitle", "Quantum-AQ");
            StTimerShell.Shell.SetText(StTimerShell.ShellTexts.WindowTitle, title);
        }

        /// <summary>
        /// The battery check runs on every keep-alive, whatever the timer's state.
        /// </summary>
        private void TimerOnKeepAliveUi(object sender, TfKeepAliveEventArgs keepAliveInfo)
        {
            // Monitor laptop battery
            LaptopPower.CheckLaptopBattery();

            // First alive event since the last loss: configure the timer once.
            if (keepAliveInfo.IsAlive && !m_IsTimerInitialized)
            {
                // Disable harness during a fake normal start
                TimerActionAccess.Instance.EnableHarness(false);
               // A pending port scan is cancelled, since a timer is already answering.
               DrcApp.Remove(ScanComPorts);

                AQDebugAccess.Instance.TimerLogMessage("TimerKeepAlive: Initialization of Timer");
                StTimerShell.NewTimer.SetCommunicationType(TfCommType.Serial);

                var Use24hDisplay = DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.Use24HMode;
                StTimerShell.NewTimer.Set24HoursMode(Use24hDisplay);

                ConfigurePrinter();
                ChangeWindowTitleWithVersion();

                LogVersions();
                // The port actually in use is stored, so after a later loss in Auto mode that port
                // is tried first.
                string szSerialPort = GetSerialPort();
                DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ComPort = szSerialPort;

                m_IsTimerInitialized = true;

                // assume login (normal case!)
                m_ScanConnectionLaunched = false;
                // Scanning is marked done and a connection is recorded; with ConnectOnce set,
                // later scans return at once.
                m_ConnectionFound = true;

                CheckFirmwareVersion();
                
                // The baseline on-air state is recorded so the alive branch below only reacts to
                // real changes.
                m_IAmOnAir = StTimerShell.NewTimer.MainBackupSwitchPos; // See for change
            }
            else if (!keepAliveInfo.IsAlive)
            {
                if (m_IsTimerInitialized)
                    AQDebugAccess.Instance.TimerLogMessage("TimerKeepAlive Not Alive but Timer was Initialized");

                // need reinit!
                m_IsTimerInitialized = false;

                // If no com port on start.. scan for com port!
                if (DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ConnectionMode == "Auto")
                {
                    string szComPort = DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ComPort;
                    if (String.IsNullOrEmpty(szComPort))
                    {
                        if (m_ScanConnectionLaunched == false)
                        {
                            m_ScanConnectionLaunched = true;
                            DrcApp.Remove(ScanComPorts);
                            DrcApp.Timer(ScanComPorts, 0, 0, 0, 3000);
                        }
                    }
                    else
                    {
                        DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ComPort = "";
                        SetSerialPort(szComPort);
                    }
                }
                else
                {
                    // Manual mode always retries the configured port; SetSerialPort ignores it if
                    // the name is not among the available ports.
                    string szComPort = DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ComPort;
                    SetSerialPort(szComPort);
                }
            }
            else // Timer is alive
            {
                // On an alive timer, a change of MainBackupSwitchPos prints a notice, updates the
                // stored state and logs the new role.
                if (StTimerShell.NewTimer.MainBackupSwitchPos != m_IAmOnAir)
                {
                    SyreDor.Class.AQPrinterAccess.Instance.PrintOnAirChange();
                    m_IAmOnAir = StTimerShell.NewTimer.MainBackupSwitchPos; // See for change
                    LogPrySdy();
                }
            }
        }

        /// <summary>
        /// Used at exit to release the serial link. Ports whose name starts with "WAN", in any
        /// letter case, are left untouched.
        /// </summary>
        private void SetSetialPortToNotUsed()
        {
            SerialPortConfiguration myConfig = new SerialPortConfiguration();
            if (StTimerShell.NewTimer.GetCommunicationSerialPort().PortName.ToUpper().StartsWith("WAN"))
                return; // Do not disable Wan
          myConfig.SerialPortSpeed = PcSerialPortSpeed.Bauds115200;
            myConfig.PortName = "Not used";
          StTimerShell.NewTimer.SetCommunicationSerialPort(myConfig);
        }

        /// <summary>
        /// Applies the port at 115200 baud only if its name is listed in AllComPorts; an unknown,
        /// empty or null name leaves the configuration unchanged. Failures are logged, not
        /// rethrown.
        /// </summary>
        private void SetSerialPort(string comPortName)
        {
            // Attention new Method : SetCommunicationSerialPort
            try
            {
                foreach (string port in StTimerShell.NewTimer.GetCommunicationSerialPort().AllComPorts)
                {
                    if (port == comPortName)
                    {
                        SerialPortConfiguration myConfig = new SerialPortConfiguration();
                        myConfig.SerialPortSpeed = PcSerialPortSpeed.Bauds115200;
                        myConfig.PortName = comPortName;
                        StTimerShell.NewTimer.SetCommunicationSerialPort(myConfig);
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
            }
        }

        private string GetSerialPort()
        {
            return StTimerShell.NewTimer.GetCommunicationSerialPort().PortName;
        }

        /// <summary>
        /// Timer callback that forwards to the scan logic.
        /// </summary>
        private void ScanComPorts(long p1, long p2, object obj, object sender)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.Connection, "EnterScanCommPort");
            ScanComPorts();
        }

        /// <summary>
        /// Tries one port per call, so each keep-alive loss followed by a 3000 delay advances one
        /// step through the list.
        /// </summary>
        private void ScanComPorts()
        {
            // Check connection Once
            if (m_ConnectionFound && DRCAccessGlobals.Instance.GlobalsCtx.ConnectionParams.ConnectOnce)
                return;

            // Get next COM Port
            string comPort = m_ComPortList.PopOne();
            // An empty list means the pass is over; refilling runs as a task and also re-arms
            // scanning.
            if (String.IsNullOrEmpty(comPort))
            {
                // Refill the list for next time!
                DrcApp.Task(BuildComPortList);
            }
            else
            {
                SetSerialPort(comPort);
                // Clearing the flag lets the next not-alive keep-alive schedule the following port
                // if this one does not answer.
                m_ScanConnectionLaunched = false;
                AQDebugAccess.Instance.DebugMessage(DebugCategory.Connection, "Scan for valid COM port... trying {0}", comPort);
            }
        }

        #region Printer Management

        /// <summary>
        /// Does nothing unless the timer is alive.
        /// </summary>
        private void ConfigurePrinter()
        {
            if (!StTimerShell.NewTimer.IsTimerAlive)
            {
                return;
            }



            // Setup Serial parameter for printer

            var printerParam = new TfSerialParameter();
            printerParam.SerialNr = TfSerialPortID.SerialPort2;
            printerParam.SerialSpeed = TfSerialPortSpeed.Baud9600;
            printerParam.SerialDataLen = TfSerialPortData.Data8Bit;
            printerParam.SerialParity = TfSerialPortParity.PrtyNone;
            printerParam.SerialStopBit = TfSerialPortStopBits.StopBits1;
            TfSerialParameter serialParam = StTimerShell.NewTimer.GetSerialPortParameters(printerParam.SerialNr);
            // Parameters are written only when any of speed, data length, parity or stop bits
            // differ from 9600 8N1 on SerialPort2, so an already matching port is not
            // reprogrammed.
            if ((serialParam.SerialDataLen != printerParam.SerialDataLen) ||
                (serialParam.SerialParity != printerParam.SerialParity) ||
                (serialParam.SerialSpeed != printerParam.SerialSpeed) ||
                (serialParam.SerialStopBit != printerParam.SerialStopBit))
            {
                    StTimerShell.NewTimer.SetSerialPortParameters(printerParam);
            }

            // Force Printer connexion 
            StTimerShell.TimerOptions.PrinterOptions.PrinterConnection = PrinterConnectionEnum.UsbOptional;

            // Configure printing models
            StTimerShell.NewTimer.SetAutomaticPrintMode(AutomaticPrintMode.NoStrucure); // Quantum Swimming do not use automatic printing mode
        }
        #endregion Printer Management

        /// <summary>
        /// CpuVersion is parsed with en-US rules and only a decimal point allowed. "0.3" passes,
        /// "0.2" shows the warning, and text that fails to parse leaves 0.0 and also shows it.
        /// </summary>
        private void CheckFirmwareVersion()
        {
            double dCompareValue = 0.25;
            double result = 0.0;
            
            CultureInfo ci = CultureInfo.CreateSpecificCulture("en-US");
            double.TryParse(StTimerShell.NewTimer.CpuVersion, NumberStyles.AllowDecimalPoint, ci, out result);

            if( result < dCompareValue )
            { 
                string szMessage = TranslateProvider.GetTranslation("UNEXPECTED_FIRMWARE_VERSION",
                    "The Quantum-Aquatics Timer Firmware is not updated.\nCurrent version is {0}\nExpected Version is {1}\nPlease contact support@vendor.example for further information.");
                ServiceProvider.Instance.Resolve<IMessageBoxService>().ShowWarning(string.Format(szMessage, result, dCompareValue));
            }
        }

        /// <summary>
        /// Only the "Browse" string command does anything; other values and non-strings are
        /// ignored.
        /// </summary>
        private void OnCommands(object o)
        {
            var s = o as string;

            if (s == "Browse")
            {
                DrcApp.Browse();
                DrcApp.DisplayStatistics();
                AQPopupsAccess.Instance.CreateMyPopup(new SelectDebugMessagesView(), this);
            }
        }

        /// <summary>
        /// Tasks are removed first so no scan timer fires during shutdown, and StApp.End comes last
        /// after the port and scripts are stopped.
        /// </summary>
        private void ApplicationExit(object sender, ExitEventArgs e)
        {
            Misc.LogException("App", "ApplicationExit", 0, "Quantum Swimming Terminating", EventLogEntryType.Information);

            DrcApp.RemoveAllTasks();
            InputContactStatusManager.Instance.StopPolling(); // Stop polling just in case when it is blocked

            SetSetialPortToNotUsed();

            // And stop test scripts
            TestScripts.Instance.Command("STOP", null);
            StApp.End();
        }

        /// <summary>
        /// Marking the exception handled keeps the application running; the message is logged and
        /// shown to the user instead.
        /// </summary>
        private void ApplicationDispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            e.Handled = true;
            ServiceProvider.Logger.Display(EventLogEntryType.Error, 0, e.Exception.Message);
            ServiceProvider.Instance.Resolve<IMessageBoxService>().ShowError(e.Exception.Message);
        }

        /// <summary>
        /// Processes pending dispatcher work: a nested frame is pushed and ExitFrame is queued at
        /// Background priority, so everything of higher priority runs before the frame ends.
        /// </summary>
        [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.Demand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)]
        public static void DoEvents()
        {
            var frame = new System.Windows.Threading.DispatcherFrame();
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke
                (System.Windows.Threading.DispatcherPriority.Background, new System.Windows.Threading.DispatcherOperationCallback(ExitFrame), frame);
            System.Windows.Threading.Dispatcher.PushFrame(frame);
        }
        public static object ExitFrame(object f)
        {
            ((System.Windows.Threading.DispatcherFrame)f).Continue = false;
            return null;
        }

        /// <summary>
        /// Reads three EEPROM blocks from a real timer and stops each block at the first 0x00 or
        /// 0xFF byte. It returns false if any block is null and true otherwise; a simulated timer
        /// logs "Simu" values.
        /// </summary>
        public static bool ReadAndLogBaseEEPROM()
        {
            var tmp = "";
            string szBaseBoardVersion = "";
            string szSerialNb = "";
            string szBootLoaderVersion = "";
            if (StTimerShell.NewTimer.IsRealTimer)
            {
                for (ushort i = 0; i < 3; i++)
                {
                    var data = StTimerShell.NewTimer.GetEEpromData(i);
                    if (data == null)
                        return false;
                    // construct data
                    foreach (var t in data)
                    {
                        if (t == 0x00)
                            break; // last char
                        if (t == 0xFF)
                            break; // last char
                        // tmp is never cleared between blocks, so text from all blocks piles up
                        // and each pass scans the combined text; the last matching line sets each
                        // value.
                        tmp += ((char)t);
                    }
                    // Get parameter
                    var lines = tmp.Split(';');
                    foreach (var line in lines)
                    {
                        string parameter = "BaseBoard=";
                        // A line counts only when it starts with the key, for example
                        // "SerialNb=1234" gives "1234".
                        if (line.IndexOf(parameter, StringComparison.Ordinal) == 0)
                            szBaseBoardVersion = line.Substring(parameter.Length);
                        parameter = "SerialNb=";
                        if (line.IndexOf(parameter, StringComparison.Ordinal) == 0)
                            szSerialNb = line.Substring(parameter.Length);
                        parameter = "BootLoader=";
                        if (line.IndexOf(parameter, StringComparison.Ordinal) == 0)
                            szBootLoaderVersion = line.Substring(parameter.Length);
                    }
                }
            }
            else
            {
                szBaseBoardVersion = "Simu";
                szSerialNb = "Simu";
            }
            AQDebugAccess.Instance.TimerLogMessage(string.Format("SerialNb: {0}, BaseBoard: {1} ", szSerialNb, szBaseBoardVersion));
            return true;

        }

        /// <summary>
        /// Logs board, firmware, application and framework versions, then the EEPROM data, host
        /// name, IPv4 list and primary/on-air role.
        /// </summary>
        private void LogVersions()
        {
            Process processes = Process.GetCurrentProcess();
            ProcessModule module = processes.MainModule;
            var swBoardsVersion = StTimerShell.NewTimer.GetBoardsVersion();
            // Only the low 16 bits are kept, so 0x00010203 becomes 0x203 and is logged in hex as
            // "203".
            uint uiTimerFpgaVer = StTimerShell.NewTimer.GetAqFpgaVersion() & 0xFFFF;
            uint uiPrintFpgaVer = StTimerShell.NewTimer.GetAqFpgaVersion() & 0xFFFF;
            AQDebug instance = AQDebugAccess.Instance;
            string sFormat = "HW V: Timer: {0}, Base: {1} Frw V: CPU:{2},TFPGA:{3}, AQFPGA {4}, App.V: {5}, DRC:{6}";
            object[] points =
            {
                swBoardsVersion.TimerBoardMainVersion + "." + swBoardsVersion.TimerBoardMinorVersion,
                swBoardsVersion.InterfaceBoardMainVersion + "." + swBoardsVersion.InterfaceBoardMinorVersion,
                StTimerShell.NewTimer.CpuVersion,
                StTimerShell.NewTimer.FpgaVersion,
                Convert.ToString(uiTimerFpgaVer, 16) + "/" + Convert.ToString(uiPrintFpgaVer, 16),
                module.FileVersionInfo.ProductVersion,
                StApp.DrcFrameworkVersion.ToString()
            };
            instance.TimerLogMessage(sFormat, points);

            ReadAndLogBaseEEPROM();

            AQDebugAccess.Instance.TimerLogMessage("Starting on Computer: {0} - IPAdd {1}", Dns.GetHostName(), GetLocalIPAddress());
            LogPrySdy();
        }
    }
}
