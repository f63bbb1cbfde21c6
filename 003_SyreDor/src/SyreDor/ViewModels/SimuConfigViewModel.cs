/*
 * Drives a WPF screen that picks, inspects and plays simulation text files kept under a Simu
 * folder, and that runs test scripts. The folder and file lists come from the disk under
 * CurrentWorkingDir. Choosing a simulation file stores its name in the meet timing parameters and
 * has the shared simulator read it; the simulator's name, info, random range and start side are
 * then copied into bindable properties. Play, pause and stop go to SimuManager.Instance.Simulator
 * through the button, default and script commands. Test scripts are listed from TestScripts and
 * can be played or opened, and a session script can be generated from the race schedule entries.
 */
using System;
using Microsoft.CSharp;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Data;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using DradeZa.Drc;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.Commanding;
using SyreDor.DataAccess;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Drc.Data.QuantumAQ;
using System.Windows.Forms;
using SyreDor.Class;

namespace SyreDor.ViewModels
{
    public class SimuConfigViewModel : ViewModelBase
    {
        /// <summary>
        /// Plain lists hold the names shown. They raise no change events, so each refresh also
        /// refreshes the matching collection view below.
        /// </summary>
        List<string> m_FilesListInSelectedDir;
        List<string> m_FolderListInSelectedDir;

        /// <summary>
        /// Default views from CollectionViewSource over the two lists, created once in
        /// ExtendedConstructor; calling Refresh on them makes bound controls re-read the lists.
        /// </summary>
        ICollectionView m_FilesListInSelectedDirView;
        ICollectionView m_FolderListInSelectedDirView;

		/// <summary>
		/// Cached race context, filled lazily by the RaceContext getter.
		/// </summary>
		SyreDor.DataAccess.RaceContext m_RaceContext;

		public ObservableCollection<string> TestScriptFiles { get; private set; }
        /// <summary>
        /// Root folder for simulation files: the process working directory plus "\Simu", until
        /// Browse picks another. The subfolders listed in FolderListInSelectedDir sit directly
        /// under it.
        /// </summary>
        String m_CurrentWorkingDir = Directory.GetCurrentDirectory() + "\\Simu";
        String m_SimulationFileAttributes;
        String m_SimulationFileTitle;
        String m_SimulationFileRandomInfo;
        String m_SimulationFileDescription;
        /// <summary>
        /// Planning time text. PlaySimuFile(false) parses it as the start time, and
        /// PlaySimuFile(true) overwrites it with the current time.
        /// </summary>
        String m_PlanningTimeStr = "";
        bool m_SimulationForceArm;    
        /// <summary>
        /// Start time passed to the simulator; it is set to now at construction and on each
        /// immediate play.
        /// </summary>
        StTime m_InitialTime;
        bool m_SimulationForceEnable;
        bool m_SimulationUseTimer;

		/// <summary>
		/// Holds the message registration. It is non-null exactly while registered, which
		/// RegisterMyDrcMessages uses so that a register or an unregister is not repeated.
		/// </summary>
		private AQDrcMessageList m_MyDrcMessageList;

        public SimuConfigViewModel() : base()
        {
            // In design mode the constructor stops here, so the wrappers, commands and lists stay
            // null.
            if (DesignModeHelper.IsInDesignModeStatic) return;

            ExtendedConstructor();
        }
        /// <summary>
        /// The SimulationFileName and Invert handlers are attached only after their start values
        /// are set. Restoring the saved file name therefore neither writes it back nor reads the
        /// file, and setting Invert to false triggers no re-read.
        /// </summary>
        void ExtendedConstructor()
        {
            Invert      = new CustomDataWrapper<bool>();
            UseNamed    = new CustomDataWrapper<bool>();

            SimulationFileSideInfo = new CustomDataWrapper<string>();

            ButtonCommand               = new StCommand { CanExecuteDelegate = c => true, ExecuteDelegate = OnButton };
            DefaultCommand              = new StCommand { CanExecuteDelegate = c => true, ExecuteDelegate = OnDefault };

            ScriptCommand               = new StCommand { ExecuteDelegate = o => OnScriptCommand(o), CanExecuteDelegate = c => true };

            m_InitialTime               = new StTime(StPrecision.mSec0, 0);
            m_InitialTime.Now();

            m_FilesListInSelectedDir     = new List<string>();
            m_FilesListInSelectedDirView = CollectionViewSource.GetDefaultView(m_FilesListInSelectedDir);

            m_FolderListInSelectedDir     = new List<string>();
            m_FolderListInSelectedDirView = CollectionViewSource.GetDefaultView(m_FolderListInSelectedDir);

            ScriptFileName = new CustomDataWrapper<string>();
            TestScriptFiles = new ObservableCollection<string>();

            UpdateScriptFiles();

            // Selects the first listed script, or null when TestScripts lists none.
            ScriptFileName.Value = TestScriptFiles.FirstOrDefault();

            if (!SimuManager.Instance.ViewLoaded)
            {
                SimuManager.Instance.ViewLoaded = true;
            }

            FolderName = new CustomDataWrapper<string>();
            // The folder handler is attached before the first refresh. FolderName.Value is still
            // null at that point, so the first file listing comes from the root folder itself.
            FolderName.PropertyChanged += (s, a) => OnFolderNameChanged(a);
            RefreshListOfFolders();
            RefreshListOfFiles();

            SimulationFileName = new CustomDataWrapper<string>();

            // The simulation file chosen earlier is restored from the meet timing parameters when
            // it is non-empty; otherwise the value stays null.
            if (DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.SimuFileName != null &&
                DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.SimuFileName.Length > 0)
            {
                SimulationFileName.Value = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.SimuFileName;
            }

            AQKeyboard.AddMyAccellerators(this);

            SimulationForceArm      = true;
            SimulationForceEnable   = false;
            SimulationUseTimer      = true;

            Invert.Value            = false;
            UseNamed.Value          = false;

            SimulationFileSideInfo.Value = "";

            // Registers under the type name, which is "SimuConfigViewModel". Generated scripts
            // address ScriptCommand through this same name.
            TestScripts.Instance.RegisterForTestScripts(this.GetType().Name, this, this.GetType());

            SimulationFileName.PropertyChanged  += (s, a) => OnSimulationFileNameChanged(a);
            Invert.PropertyChanged              += (s, a) => OnInvertChanged(a);

			// Subscribes to the home event so that OnLeaveView can remove accelerators and the
			// registration.
			RegisterMyDrcMessages(true);
        }

		/// <summary>
		/// Registers or unregisters OnLeaveView for QuantumUIHomeEvent. Registering while already
		/// registered, or unregistering while not registered, returns early, so repeated calls have
		/// no effect. After an unregister the list is dropped, and a later register builds a new
		/// one.
		/// </summary>
		public void RegisterMyDrcMessages(bool fRegister)
		{ if (fRegister)
			{ if (m_MyDrcMessageList != null)
				{ return; } }
			else
			{ if (m_MyDrcMessageList == null)
				{ return; } }

			if (m_MyDrcMessageList == null)
			{ m_MyDrcMessageList = new AQDrcMessageList(); }

			m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), OnLeaveView);

			if (!fRegister)
			{ m_MyDrcMessageList = null; }
		}

        void OnFolderNameChanged(PropertyChangedEventArgs a)
        {
            // Changes to other wrapper properties are ignored; only a new folder value relists the
            // files.
            if (a.PropertyName != "Value") return;

            RefreshListOfFiles();
        }
        void OnSimulationFileNameChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
                return;

            // The new name is saved to the meet timing parameters before the file is read, so the
            // next construction of this view model restores it.
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.SimuFileName = SimulationFileName.Value;

            ReadFileInfo();
        }
        void OnInvertChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
                return;

            // Invert changes how the simulator reads the file, so the current file is read again
            // with the new flag.
            DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.SimuFileName = SimulationFileName.Value;

            ReadFileInfo();
        }
		public RaceContext RaceContext
		{
			get
			{
				// Takes the race context from DRCAccessRace on the first read and keeps it.
				// Setting null makes the next read fetch it again.
				return m_RaceContext ?? (m_RaceContext = DRCAccessRace.Instance.RaceContext);
			}
			set
			{
				m_RaceContext = value;
			}
		}
        /// <summary>
        /// Maps to the shared print pulse mode: true sets Default and false sets Off. Reading gives
        /// true only for Default, so any other mode reads as false.
        /// </summary>
        public bool PrintPulses
        {
            set
            {
                if (value)
                    DirectPrintPulse.Instance.PrintPulseMode = DirectPrintPulse.PrintMode.Default;
                else
                    DirectPrintPulse.Instance.PrintPulseMode = DirectPrintPulse.PrintMode.Off;

                this.NotifyPropertyChanged( "bPrintPulses" );
            }

            get { return (DirectPrintPulse.Instance.PrintPulseMode == DirectPrintPulse.PrintMode.Default); }
        }

        public string PlanningTimeStr
        {
            get { return m_PlanningTimeStr; }
            set
            {
                m_PlanningTimeStr = value;

                this.NotifyPropertyChanged("PlanningTimeStr");
            }
        }
        public CustomDataWrapper<string> SimulationFileSideInfo { get; private set; }
        public CustomDataWrapper<bool>   Invert                 { get; private set; }

        public CustomDataWrapper<bool>   UseNamed               { get; private set; }
        public bool     SimulationForceEnable
        {
            get { return m_SimulationForceEnable; }
            set
            {
                m_SimulationForceEnable = value;
                this.NotifyPropertyChanged("SimulationForceEnable");
            }
        }
        public bool     SimulationUseTimer
        {
            get { return m_SimulationUseTimer; }
            set
            {
                m_SimulationUseTimer = value;
                NotifyPropertyChanged("SimulationUseTimer");
            }
        }
        public bool     SimulationForceArm
        {
            get { return m_SimulationForceArm; }
            set
            {
                    m_SimulationForceArm = value;
                    NotifyPropertyChanged("SimulationForceArm");
            }
        }
        public string   SimulationFileAttributes
        {
            get { return m_SimulationFileAttributes; }
            set
            {
                m_SimulationFileAttributes = value;
                this.NotifyPropertyChanged("SimulationFileAttributes");
            }
        }
        public string   SimulationFileTitle
        {
            get { return m_SimulationFileTitle; }
            set
            {
                m_SimulationFileTitle = value;
                this.NotifyPropertyChanged("SimulationFileTitle");
            }
        }
        public CustomDataWrapper<string> SimulationFileName { get; set; }

        public CustomDataWrapper<string> FolderName         { get; set; }

        public CustomDataWrapper<string> ScriptFileName { get; set; }
        /// <summary>
        /// Setting the root raises no change event and does not relist. The refresh methods raise
        /// CurrentWorkingDir themselves.
        /// </summary>
        public string   CurrentWorkingDir
        {
            get { return m_CurrentWorkingDir; }
            set
            {   m_CurrentWorkingDir = value;
            }
        }
        public List<string> FilesListInSelectedDir
        {
            get { return m_FilesListInSelectedDir; }
            set
            {
                m_FilesListInSelectedDir = value;
                this.NotifyPropertyChanged("FilesListInSelectedDir");
            }
        }
        public List<string> FolderListInSelectedDir
        {
            get { return m_FolderListInSelectedDir; }
            set
            {
                m_FolderListInSelectedDir = value;
                this.NotifyPropertyChanged("FolderListInSelectedDir");
            }
        }
        public String SimulationFileDescription {
            get { return m_SimulationFileDescription; }
            set { m_SimulationFileDescription = value;
                this.NotifyPropertyChanged("SimulationFileDescription");
            }
        }
        public String SimulationFileRandomInfo {
            get { return m_SimulationFileRandomInfo; }
            set { m_SimulationFileRandomInfo = value;
                this.NotifyPropertyChanged("SimulationFileRandomInfo");
            }
        }
        /// <summary>
        /// Lists the names, without paths, of the *.txt files in the selected subfolder of the
        /// root. Nothing changes when the root does not exist. The list is cleared and refilled in
        /// place, so the collection view built on it stays attached and Refresh updates the bound
        /// control.
        /// </summary>
        public void RefreshListOfFiles()
        {
            if (!Directory.Exists(m_CurrentWorkingDir))
                return;

            DirectoryInfo di = new DirectoryInfo(m_CurrentWorkingDir + "\\"+ FolderName.Value);

            var fileList = di.GetFiles("*.txt");

            FilesListInSelectedDir.Clear();

            foreach ( var file in fileList )
                FilesListInSelectedDir.Add( file.Name );

            NotifyPropertyChanged("CurrentWorkingDir");
            NotifyPropertyChanged("FilesListInSelectedDir");

            m_FilesListInSelectedDirView.Refresh();
        }
        /// <summary>
        /// Lists subfolder names directly under the root, using the same in-place clear, refill and
        /// view refresh as RefreshListOfFiles.
        /// </summary>
        public void RefreshListOfFolders()
        {
            if (!Directory.Exists(m_CurrentWorkingDir))
                return;

            DirectoryInfo di = new DirectoryInfo(m_CurrentWorkingDir);

            var folderList = di.GetDirectories();

            FolderListInSelectedDir.Clear();

            foreach (var fl in folderList)
                FolderListInSelectedDir.Add(fl.Name);

            NotifyPropertyChanged("CurrentWorkingDir");
            NotifyPropertyChanged("FolderListInSelectedDir");

            m_FolderListInSelectedDirView.Refresh();
        }
        /// <summary>
        /// With bPlayNow true, the start time is set to now and shown in PlanningTimeStr. With
        /// false, the start time is parsed from PlanningTimeStr, which the user typed or an earlier
        /// play filled. A failure while parsing is logged, and the play call is then skipped.
        /// </summary>
        void PlaySimuFile(bool bPlayNow = true)
        {
            try
            { 
                if( bPlayNow)
                { m_InitialTime.Now();

                    string tmpStr =  string.Format( "{0:hh:mm:ss.}", m_InitialTime);

                    PlanningTimeStr = tmpStr;
                }
                else
                {  m_InitialTime = StTime.Parse(PlanningTimeStr);  }
                
                string simuFullFileName = CurrentWorkingDir + "\\"+ FolderName.Value + "\\" + SimulationFileName;

                // The arm, enable, timer, invert and named flags are passed as they stand at play
                // time.
                SimuManager.Instance.Simulator.PlaySimulatorFile(simuFullFileName, m_InitialTime, m_SimulationForceArm, SimulationForceEnable, SimulationUseTimer, Invert.Value, UseNamed.Value );
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
            }
        }
        private void PauseSimu()
        {
            SimuManager.Instance.Simulator.PauseSimulatorFile();
        }
        private void StopSimu()
        {
            SimuManager.Instance.Simulator.StopSimulatorFile();
        }
        /// <summary>
        /// Has the simulator read the current file using the Invert flag, then copies its results.
        /// For example, RandomHigh 50 and RandomLow 10 give "High: 50ms Low : 10ms". Any start side
        /// other than Left is shown as Right. On an exception the failure is logged; properties set
        /// before it keep their new values and the rest keep their old ones.
        /// </summary>
        private void ReadFileInfo()
        {
            try
            {
                string simuFullFileName = CurrentWorkingDir + "\\" + FolderName.Value + "\\" + SimulationFileName;

                SimuManager.Instance.Simulator.ReadSimulatorFile( simuFullFileName, Invert.Value );

                SimulationFileTitle         = SimuManager.Instance.Simulator.Name;
                SimulationFileAttributes    = SimuManager.Instance.Simulator.Info;

                string quickInfo = "High: " + SimuManager.Instance.Simulator.RandomHigh + "ms Low : " + SimuManager.Instance.Simulator.RandomLow + "ms";

                SimulationFileDescription = quickInfo;

                SimulationFileRandomInfo = SimuManager.Instance.Simulator.RandomOn.ToString();

                if (SimuManager.Instance.Simulator.StartSide == HASide.Left)
                    SimulationFileSideInfo.Value = "Left";
                else
                    SimulationFileSideInfo.Value = "Right";
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
            }
        }
        private void Browse()
        {
            FolderBrowserDialog aFD = new FolderBrowserDialog();

            aFD.ShowDialog();

            // Cancelling the dialog leaves SelectedPath empty, so the folder is kept and only the
            // file list is refreshed. A new root rebuilds the folder list and clears the subfolder.
            if (aFD.SelectedPath != "")
            {
                m_CurrentWorkingDir = aFD.SelectedPath;
                RefreshListOfFolders();
                FolderName.Value = "";
            }

            RefreshListOfFiles();
        }

        /// <summary>
        /// Runs on the home event. It removes this view model's keyboard accelerators and
        /// unregisters from the message, so the handler fires once per registration. Its four
        /// parameters are not used.
        /// </summary>
        private void OnLeaveView(long dummy1, long dummy2, object param1, object param2)
        {
			AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, string.Format("On Message{0} {1}", GetType(), MethodBase.GetCurrentMethod().Name ));

            AQKeyboard.RemoveMyAccellerators(this, false);
			RegisterMyDrcMessages(false);
        }
        /// <summary>
        /// Handles script commands of the form "Action|file|invert". For example,
        /// "PlaySimulation|100m_back.txt|invert" sets the file name (which saves it and reads the
        /// file), sets Invert true (which reads the file again inverted), then plays at the current
        /// time. Without a third token, or with any other third token, Invert becomes false.
        /// Unknown actions do nothing.
        /// </summary>
        private void OnScriptCommand(object o)
        {
            string param = o as string;
            if (param.Length == 0) return;

            var actions = param.Split('|');

            switch( actions[0])
            {
                case "PlaySimulation":
                    if( actions.Count() >1)
                    { SimulationFileName.Value = actions[1]; }
                    if(actions.Count() >2 )
                    {   if(actions[2]== "invert")
                        {   Invert.Value = true;    }
                        else
                        {   Invert.Value = false;   }
                    }
                    else
                    {   Invert.Value = false;   }

                    PlaySimuFile(true);
                    break;

                case "PauseSimulation":
                    PauseSimu();
                    break;

                case "StopSimulation":
                    StopSimu();
                    break;
            }
        }
        /// <summary>
        /// Handles the simulation start, stop and pause, and the script play, stop, edit and
        /// generate actions. Unknown parameters are ignored. Unlike OnButton, this method catches
        /// no exceptions itself.
        /// </summary>
        private void OnDefault(object o)
        {
            var param = o as string;
            switch (param)
            {
                case "Start":
                    PlaySimuFile(true);
                    break;
                case "Stop":
                    StopSimu();
                    break;
                case "Pause":
                    PauseSimu();
                    break;
                case "PlayScript":
                    // A null or empty script name plays with no file name.
                    if (!string.IsNullOrEmpty(ScriptFileName.Value))
                        TestScripts.Instance.Command("Play", ScriptFileName.Value);
                    else
                        TestScripts.Instance.Command("Play", null);
                    break;
                case "StopScript":
                    TestScripts.Instance.Command("Stop", null);
                    break;
                case "EditScript":
                    {
                    foreach (string item in TestScripts.Instance.m_scriptFileList)
                    {
                            // The first path whose file name equals the selected name is opened
                            // with its associated program.
                            if (item.Substring(item.LastIndexOf("\\") + 1) == ScriptFileName.Value)
                            {
                                Process process = new Process();
                                process.EnableRaisingEvents = false;
                                process.StartInfo.FileName = item;
                                process.Start();
                                break;
                            }
                        }
                    }
                    break;
                case "GenerateScript":
                    GenerateScript();
                    break;
            }
        }
        /// <summary>
        /// Every case runs inside the try, so failures such as a missing folder during Browse are
        /// logged. "Play" and "Now" both start at the current time, "Auto" starts at the planning
        /// time, and "Clear" only blanks the planning time.
        /// </summary>
        void OnButton(object o)
        {
            try
            {
                var param = o as string;
                switch (param)
                {
                    case "Browse":
                        Browse();
                        break;

                    case "Play":
                        PlaySimuFile(true);
                        break;

                    case "Pause":
                        PauseSimu();
                        break;

                    case "Stop":
                        StopSimu();
                        break;

                    case "Edit":
                        // Opens the simulation file path in Notepad and does not wait for it to
                        // close.
                        Process process = new Process();
                        process.EnableRaisingEvents = false;
                        process.StartInfo.FileName = "notepad";
                        process.StartInfo.Arguments = CurrentWorkingDir + "\\" + FolderName.Value + "\\" + SimulationFileName;
                        process.Start();
                        break;

                    case "Now":
                        PlaySimuFile(true);
                        break;

                    case "Auto":
                        PlaySimuFile(false);
                        break;

                    case "Clear" :
                        PlanningTimeStr = "";
                        break;
                  }
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
            }
        }
        /// <summary>
        /// Asks TestScripts to rescan, then rebuilds the shown names. The bound list is cleared
        /// before the try, so a failure leaves it empty or partly filled.
        /// </summary>
        private void UpdateScriptFiles()
        {
            TestScripts.Instance.UpdateScriptFileList();

            TestScriptFiles.Clear();

            try
            {
                // Only the file name after the last backslash is shown. EditScript later matches
                // the file names of full paths against it.
                foreach (var file in TestScripts.Instance.m_scriptFileList.Select(item => item.Substring(item.LastIndexOf("\\") + 1)))
                {
                    TestScriptFiles.Add(file);
                }
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Writes one heat block per schedule entry, ordered by SortId, and skips rounds whose name
        /// contains SWIMOFF or TEST in any letter case. It then appends the ON_END_OF_HEAT
        /// subroutine that every block calls. The result overwrites the session file, the script
        /// list is rescanned and the new script is selected.
        /// </summary>
        private void GenerateScript()
        {
            bool bFirst = true;
            string script = "";

            List<MvvmExtCstScheduleOneEntry> listsOfHeats = RaceContext.ScheduleEntries.Where(oneEntry => !oneEntry.OneRoundString.Value.ToUpper().Contains("SWIMOFF") && !oneEntry.OneRoundString.Value.ToUpper().Contains("TEST")).OrderBy(oneEntry => oneEntry.SortId.Value).ToList();
            foreach (MvvmExtCstScheduleOneEntry sCED in listsOfHeats)
            {
                script += GenerateHeat(sCED.CategoryString.Value, sCED.DistanceString.Value, sCED.StyleString.Value, sCED.OneRoundString.Value, bFirst, sCED.Heats.Count());
                bFirst = false;
            }

            script += GenerateSubRoutine();


            // A fixed file under TestScript in the working directory; the StreamWriter's false
            // argument overwrites any earlier content.
            string filename = Directory.GetCurrentDirectory() + "\\TestScript\\QSCR_CurrentSession.txt";
            StreamWriter sw = new StreamWriter(filename, false);
            sw.Write(script);
            sw.Flush();
            sw.Close();

            UpdateScriptFiles();
            // Selecting by bare file name works because UpdateScriptFiles lists file names only.
            ScriptFileName.Value = "QSCR_CurrentSession.txt";
        }
        /// <summary>
        /// Builds the loop label from the entry. For example, gender "Men", distance "100m", style
        /// "Free" and phase "Heats" give "Loop_M100mFRHE". A null or empty gender becomes "_", and
        /// PadLeft turns a one-letter style "X" into "_X".
        /// </summary>
        string GenerateHeat(string gender, string distance, string style, string phase, bool first, int nbHeat)
        {
            string script = "";
            if (gender == null)
                gender = "";
            string goblelName = string.Format("Loop_{0}{1}{2}{3}", gender.PadLeft(1, '_').Substring(0, 1).ToUpper(), distance, style.PadLeft(2, '_').Substring(0, 2).ToUpper(), phase.PadLeft(2, '_').Substring(0, 2).ToUpper());
            string formated_distance = distance;
            // Backstroke, and Medley over 4x100m, use a separate file "<distance>_back.txt", such
            // as "100m_back.txt"; every other entry uses "<distance>.txt".
            if (style == "BackStroke" || (style == "Medley" && distance == "4x100m"))
                formated_distance += "_back";


            script += string.Format("//{0} {1} {2} {3}{4}", gender, distance, style, phase, Environment.NewLine);
            script += string.Format("++;WAIT; 4{0}", Environment.NewLine);                                                                                       //;---
            // The labelled line sends PlaySimulation to this view model's ScriptCommand. No invert
            // token is written, so OnScriptCommand sets Invert false.
            script += string.Format("{2};COMMAND;SimuConfigViewModel;ScriptCommand:PlaySimulation|{0}.txt;{1}", formated_distance, Environment.NewLine, goblelName);            //GlobalNameForLoop;COMMAND;SimuConfigViewModel;ScriptCommand:PlaySimulation;
            script += string.Format("++;GOSUB;ON_END_OF_HEAT;{0}", Environment.NewLine);                                                                        //;GOSUB;ON_END_OF_HEAT;
            // The GOTO back to the label carries the heat count minus one, so 3 heats write 2; a
            // blank line separates blocks.
            script += string.Format("++;GOTO;{0};{1}{2}", goblelName, (nbHeat - 1).ToString(), Environment.NewLine + Environment.NewLine);                    //;GOTO;GlobalNameForLoop;NbHeat-1;


            return script;
        }

        /// <summary>
        /// Builds the subroutine called after each heat. It waits, issues Official on
        /// LapsTimingViewModel, plays a sound, opens the next heat on TimeTableViewModel, waits
        /// again and returns.
        /// </summary>
        string GenerateSubRoutine()
        {
            string script = "";
            script += string.Format("ON_END_OF_HEAT;BEGINSUB;{0}", Environment.NewLine);                                            //ON_END_OF_HEAT;BEGINSUB;
            script += string.Format("++;WAIT; 0{0}", Environment.NewLine);                                                          //;---
            script += string.Format("++;WAIT; 2{0}", Environment.NewLine);                                                          //;---
            script += string.Format("++;COMMAND;LapsTimingViewModel;ButtonsCommand:Official;{0}", Environment.NewLine);             //;COMMAND;LapsTimingViewModel;ButtonsCommand:Official
            script += string.Format("++;SOUND;400;400;{0}", Environment.NewLine);                                                   //;SOUND;400;400;
            script += string.Format("++;WAIT; 4{0}", Environment.NewLine);                                                          //;---
            script += string.Format("++;COMMAND;TimeTableViewModel;ShortCutsCommand:OpenNextHeat;{0}", Environment.NewLine);        //;COMMAND;TimeTableViewModel;ShortCutsCommand:OpenNextHeat;
            script += string.Format("++;WAIT; 4{0}", Environment.NewLine);                                                          //;---
            script += string.Format("++;ENDSUB;{0}", Environment.NewLine);                                                          //;ENDSUB

            return script;
        }
        public StCommand ButtonCommand { get; private set; }
        public StCommand DefaultCommand { get; private set; }
        public StCommand ScriptCommand { get; private set; }
    }
}
