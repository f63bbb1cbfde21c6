/*
 * Replays a text command file as timed timer-input pulses, standing in for a start unit and pool
 * contacts during a simulated race. ReadSimulatorFile sorts the file into info, marker,
 * random-setting and command lines. DecodeCommands and GetNextEvent turn each command line into
 * Event objects, grouped by time in m_EventsDictionary, and m_EventsDictIndex gives each group a
 * position. GenerateMessages schedules one ExecuteTask timer per event relative to m_InitialTime
 * plus m_CumulatedPause, keeps each batch under 500 tasks, and re-arms TaskPlanner to plan later
 * groups. PauseSimulatorFile toggles between cancelling the scheduled tasks and re-planning from a
 * saved position with a new pause offset.
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;
using BaseView = DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace SyreDor.Simulator
{
    /// <summary>
    /// This class is intended to act like the ST1 used in a pool.
    /// It takes the information from an external file and simulates a real time race.
    /// </summary>
    public partial class SimulatorSW
    {
        /// <summary>
        /// Bounds for the delay added to events that carry no time flag; the R line of the file
        /// sets them, and they are clamped against m_RandomMax * m_Resolution.
        /// </summary>
        private int m_RandomLow;
        private int m_RandomHigh;
        /// <summary>
        /// m_RandomMax and m_Resolution are only used as a product (1000 * 1000 = 1,000,000 by
        /// default), which bounds the random values read from the file.
        /// </summary>
        private int m_Resolution;
        private int m_RandomMax;
        /// <summary>
        /// When true, untimed events get a random delay drawn from m_RandomLow up to but excluding
        /// m_RandomHigh; when false, they get a fixed delay based on m_RandomLow.
        /// </summary>
        private bool m_RandomOn;
        /// <summary>
        /// Side of the last Start contact that was decoded and kept.
        /// </summary>
        private HASide m_StartSide;

        /// <summary>
        /// Offset added to every planned play time after a resume, so later events keep their
        /// spacing relative to the resume moment.
        /// </summary>
        private StTime m_CumulatedPause;
        /// <summary>
        /// Maps a marker name such as M1 to its time; M lines fill it, and GetNextEvent looks names
        /// up when an event string contains M followed by digits.
        /// </summary>
        private readonly Dictionary<string, StTime> m_MarkersDictionnary = new Dictionary<string, StTime>();

        private string m_Info;
        private string m_Name;
        private readonly QuantumTimer m_Timer;
        private StTime m_InitialTime;
        /// <summary>
        /// Events grouped by their time in SignedTime1mus units; SortedDictionary keeps the groups
        /// in ascending time, and the planning order relies on that.
        /// </summary>
        private readonly SortedDictionary<long, List<Event>> m_EventsDictionary = new SortedDictionary<long, List<Event>>();
        private TfSimulationArmMode m_InputArmMode;
        private TfSimulationEnableMode m_InputEnabledMode;
        private bool m_UseTimer;
        private bool m_Invert;
        /// <summary>
        /// Slot 0 holds the pause moment and is non-zero only while paused; slot 1 receives the
        /// resume moment.
        /// </summary>
        private readonly StTime[] m_PauseTimes = new StTime[2];
        /// <summary>
        /// Number of ExecuteTask timers handed to DrcApp in the current planning batch; planning
        /// stops adding groups once the total would reach 500.
        /// </summary>
        private int m_TasksLoad;
        /// <summary>
        /// Number of events planned since the activity started; it is passed to each ExecuteTask as
        /// its second argument.
        /// </summary>
        private int m_PlannedTasks;
        /// <summary>
        /// Position in m_EventsDictIndex of the next event group to plan.
        /// </summary>
        private int m_IndexDict;
        /// <summary>
        /// Position restored on resume; both ResetSimulation and SetGlobalsToDefault reset it to 0.
        /// </summary>
        private int m_LastIndexDictPlayed;
        /// <summary>
        /// Maps 0, 1, 2... to the keys of m_EventsDictionary in ascending order, so groups can be
        /// reached by position.
        /// </summary>
        private readonly SortedDictionary<int, long> m_EventsDictIndex = new SortedDictionary<int, long>();
        public SimulatorSW(QuantumTimer currentTimer)
        {
            // Uses the given timer; all simulation state then starts from the defaults.
            m_Timer = currentTimer;
            SetGlobalsToDefault();
        }

        public SimulatorSW()
        {
            m_Timer = BaseView.StTimerShell.NewTimer; //pour utiliser les paramètres de l'activité en cours
            SetGlobalsToDefault();
        }

        public int RandomLow
        {
            get => m_RandomLow;
            set => m_RandomLow = value;
        }

        public int RandomHigh
        {
            get => m_RandomHigh;
            set => m_RandomHigh = value;
        }

        public bool RandomOn
        {
            get => m_RandomOn;
            set => m_RandomOn = value;
        }

        public HASide StartSide
        {
            get => m_StartSide;
            set => m_StartSide = value;
        }

        public string Info => m_Info;

        public string Name => m_Name;

        public StTime InitialTime => m_InitialTime;

        internal SortedDictionary<long, List<Event>> EventsDictionary => m_EventsDictionary;
        internal TfSimulationArmMode InputArmMode
        {
            get => m_InputArmMode;
            set => m_InputArmMode = value;
        }
        internal TfSimulationEnableMode InputEnabledMode
        {
            get => m_InputEnabledMode;
            set => m_InputEnabledMode = value;
        }

        /// <summary>
        /// Read again on each access, so decoding always uses whichever meet context is current at
        /// that moment.
        /// </summary>
        private MvvmExtCstPoolConfig MyPoolConfig => DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig;

        /// <summary>
        /// Play the command file to prepare a simulation
        /// </summary>
        /// <param name="fileName">Name of the command file</param>
        /// <param name="startTime">Time at which the simulation has to start</param>
        /// <param name="invert">Invert Left and Right</param>
        public void PlaySimulatorFile(String fileName, StTime startTime, Boolean forceArm, Boolean forceEnable, Boolean useTimer,
                                      Boolean invert, Boolean useNamed)
        {

            // State is reset to defaults first, so m_UseTimer is true at the check below and ends
            // up equal to whether the shared timer is alive.
            SetGlobalsToDefault();

            //check if timer is running
            if (BaseView.StTimerShell.NewTimer.IsTimerAlive && m_UseTimer)
            {
                m_UseTimer = true;
            }
            else
            {
                m_UseTimer = false;
            }


            // The invert argument is only a starting value: a current heat whose finish lap side
            // is anything other than Left forces inversion below.
            m_Invert = invert;
            m_InitialTime = startTime;

            // A set flag selects the Forced or Enabled mode; otherwise the automatic modes are
            // used.
            m_InputArmMode = forceArm ? TfSimulationArmMode.Forced : TfSimulationArmMode.AutoArm;
            m_InputEnabledMode = forceEnable ? TfSimulationEnableMode.Enabled : TfSimulationEnableMode.AutoEnable;
            RaceContext currentRace = DRCAccessRace.Instance.RaceContext;
            if (currentRace.CurrentHeat != null)
            {
                OneLapInfo finishLapInfo = currentRace.CurrentHeat.LapsInfo.GetFinishLapInfo();
                if (finishLapInfo != null && finishLapInfo.Side != HASide.Left)
                {
                    m_Invert = true;
                }
            }

            // The order matters: pending timers are removed, counters reset, the file decoded into
            // m_EventsDictionary, and then the first batch is planned from position 0.
            if (File.Exists(fileName))
            {
                RemoveAllMessages();
                ResetSimulation();
                ReadSimulatorFile(fileName, m_Invert);
                GenerateMessages();
                BaseView.StTimerShell.Print.Addline($"Simulation start at {startTime}");
            }
            else
            {
                // A missing file raises before anything beyond the default reset is changed.
                throw (new Exception($"Error file : \"{fileName}  \" Doesn't exist"));
            }
        }

        public void StopSimulatorFile()
        {
            // Only the scheduling state is cleared; decoded events and markers stay in place.
            RemoveAllMessages();
            ResetSimulation();
            BaseView.StTimerShell.Print.Addline($"Simulation stopped\nAll simulation pulses un-planned");
        }

        public void PauseSimulatorFile()
        {
            // Each call toggles: if a pause moment is recorded the call resumes, otherwise it
            // pauses.
            StTime CurTime = new StTime(StPrecision.StUs100, 0);
            CurTime.Now();

            // A non-zero pause moment means the simulation is currently paused.
            if (m_PauseTimes[0].Time > 0)
            {
                m_PauseTimes[1] = CurTime;
                BaseView.StTimerShell.Print.Addline($"Simulation resumed{CurTime}");
                // The new offset starts as the time from m_InitialTime to the resume moment, and
                // the position being resumed adjusts it below.
                StTime AddPause = CurTime - m_InitialTime;
                AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, $"adding pause time of {AddPause.SignedTime1mus/1000L}ms " +
                    $"to cumulated pause which previous value was {m_CumulatedPause.SignedTime/10L}ms");
                // Clearing both slots makes the next call pause again.
                m_PauseTimes[1].Time = m_PauseTimes[0].Time = 0;
                m_IndexDict = m_LastIndexDictPlayed;
                // Recounts the events in every group before the resume position, so numbering
                // continues from there. Example: groups of 2, 1 and 3 events with position 2 give
                // 3.
                m_PlannedTasks = 0;
                for (int i = 0; i < m_IndexDict; i++)
                {
                    m_PlannedTasks += m_EventsDictionary[m_EventsDictIndex[i]].Count;
                }

                m_CumulatedPause = AddPause;
                // Steps past the restored group only when it lies strictly inside the list; at 0
                // or at the end the position is left as it is.
                if (m_IndexDict < m_EventsDictionary.Count && m_IndexDict > 0)
                {
                    m_IndexDict += 1;
                }
                //add back the seconds which have not been played. m_EventDictionnary 's keys are in us, therefore -1e6 to get back the last played 
                //index -1
                m_EventsDictIndex.TryGetValue(m_IndexDict, out long key);
                m_CumulatedPause.SignedTime1mus -= key;
                m_CumulatedPause.SignedTime1mus += 1000000L;

                AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, "resuming index : " + m_IndexDict);

                // overrideTime only makes the first event planned after the resume log its delay.
                GenerateMessages(true);
            }
            else
            {
                // Pausing records the moment and removes the pending planner and execute timers;
                // the load is zeroed because nothing remains queued.
                m_PauseTimes[0] = CurTime;
                DrcApp.Remove(new StNetTask(TaskPlanner));
                DrcApp.Remove(new StNetTask(ExecuteTask));
                m_TasksLoad = 0;
                BaseView.StTimerShell.Print.Addline($"Simulation paused {CurTime}");
                AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, "Simulation pause at index  " + m_LastIndexDictPlayed + 
                    ". Played index until now " + m_LastIndexDictPlayed);
            }
        }

        public void LoadSimulatorFile(String fileName)
        {
            // Reads and decodes without planning any pulses, using the current m_Invert, which is
            // false after construction.
            if (File.Exists(fileName))
            {
                ReadSimulatorFile(fileName, m_Invert);
            }
            else
            {
                throw (new Exception("Error file : \"" + fileName + "  \" Doesn't exist"));
            }
        }

        public void ReadSimulatorFile(String fileName, Boolean invert)
        {
            List<string> cmdFile = new List<string>();
            StreamReader lines;
            // If the file cannot be opened, the error is logged and the previous events, markers
            // and settings stay as they were.
            try
            {
                lines = new StreamReader(fileName);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                return;
            }

            // Stored before decoding because DecodeCommands and GetNextEvent read m_Invert to map
            // sides.
            m_Invert = invert;

            cmdFile.Clear();

            // Markers, events and the position index are rebuilt from scratch, so reading a file
            // discards any earlier one.
            m_MarkersDictionnary.Clear();
            m_EventsDictionary.Clear();
            m_EventsDictIndex.Clear();

            ResetSimulation();
            while (!lines.EndOfStream)
            {
                string currentLine = lines.ReadLine();

                // Skip over empty lines and comment lines. Comment lines start with '//'
                if ((currentLine == "") || (currentLine.StartsWith("//"))) continue;


                // Activity info :
                if (currentLine.Contains("Info"))
                {
                    // The checks run in order: any line containing Info is taken as the info line,
                    // then any line containing Name, before marker and random lines. Only the text
                    // between the first '=' and any second '=' is kept.
                    string[] splittedName = currentLine.Split('=');
                    m_Info = splittedName[1];
                }
                else if (currentLine.Contains("Name"))
                {
                    string[] splittedName = currentLine.Split('=');
                    m_Name = splittedName[1];
                }
                // Markers
                else if (currentLine.StartsWith("M") || currentLine.StartsWith("R"))
                {
                    // Record the current markers time
                    if (currentLine.StartsWith("M"))
                    {
                        // Marker lines have the form name;time; the name, including its leading M,
                        // becomes the key that GetNextEvent later rebuilds from M plus digits. A
                        // duplicate name makes Add throw.
                        Array array = currentLine.Split(';');
                        StTime curMarkerTime = new StTime(StPrecision.StUs100);
                        curMarkerTime.FromString((string)array.GetValue(1), "");
                        m_MarkersDictionnary.Add((string)array.GetValue(0), curMarkerTime);
                    }
                    else
                    {
                        // Random lines have the form R;on;low;high, where an on field of 1 enables
                        // random delays.
                        string[] splitString = currentLine.Split(';');
                        // Record Random values
                        m_RandomOn = (splitString[1] == "1");
                        // A non-numeric field parses as 0.
                        int.TryParse(splitString[2], out m_RandomLow);
                        int.TryParse(splitString[3], out m_RandomHigh);
                        // keep random within limits
                        if ((m_RandomLow < 0) || (m_RandomLow > (m_RandomMax * m_Resolution)))
                        {
                            // With the defaults the limit is 1000 * 1000 = 1,000,000. A low value
                            // outside 0..limit becomes the limit itself, while a high value
                            // outside it becomes 1000.
                            m_RandomLow = m_RandomMax * m_Resolution;
                        }
                        if ((m_RandomHigh < 0) || (m_RandomHigh > (m_RandomMax * m_Resolution)))
                        {
                            m_RandomHigh = 1000;
                        }
                        if (m_RandomHigh < m_RandomLow)
                        {
                            // Keeps the range usable by Random.Next: R;1;50;20 gives low 50 and
                            // high 50, and Next(50, 50) returns 50.
                            m_RandomHigh = m_RandomLow;
                        }

                    }
                    // Marker and random lines are consumed here and never reach the command list.
                    continue;
                }
                else
                {
                    // Command lines are decoded only after the whole file is read, so markers and
                    // random settings apply wherever they appear in the file.
                    cmdFile.Add(currentLine);
                }
            }
            lines.Close();

            DecodeCommands(cmdFile);
        }

        private void ResetSimulation()
        {
            // Clears only the pause and planning counters; decoded events and markers are kept.
            m_CumulatedPause = new StTime(StPrecision.StUs100, 0);
            m_PauseTimes[0] = new StTime(StPrecision.StUs100, 0);
            m_PauseTimes[1] = new StTime(StPrecision.StUs100, 0);
            m_IndexDict = 0;
            m_LastIndexDictPlayed = 0;
            m_TasksLoad = 0;
            m_PlannedTasks = 0;
        }

        /// <summary>
        /// Decodes a Simulation command file into many simulation events, with timer information.
        /// </summary>
        /// <param name="listCmdFile"> a command file formated in a List of strings.</param>
        private void DecodeCommands(IEnumerable<string> listCmdFile)
        {
            // Kept outside the loop so the outer catch can report the last line handled.
            string currentLine="";
            int lineNb = 0;
            try
            {
                // Running position used to number the groups in m_EventsDictIndex.
                int asd = 0;
                foreach (string currentLineRead in listCmdFile)
                {
                    try
                    {
                    //remove any unwanted space at the front and the back of the line
                    currentLine = currentLineRead.Trim();
                    if (currentLine.Length == 0)
                    {
                        continue;
                    }
                    // Counts only non-empty lines, for use in error messages.
                    lineNb++;

                    // Each command line starts its time at zero; times inside a line build up from
                    // one sub-event to the next.
                    StTime currentSimTime = new StTime(StPrecision.StUs100, 0L);

                    // The format is element;side;number;events, for example 1;L;3;+A-B.
                    string[] splitString = currentLine.Split(';');

                    Event currentEvent = new Event();
                    int element = currentEvent.ConvertElement(splitString[0]);
                    // 1 or L maps to Left and 2 or R to Right, swapped when m_Invert is set; any
                    // other value gives Left.
                    var startPosition = splitString[1] switch
                    {
                        "1" or "L" => !m_Invert ? HASide.Left : HASide.Right,
                        "2" or "R" => !m_Invert ? HASide.Right : HASide.Left,
                        _ => HASide.Left,
                    };
                    // A non-numeric lane number parses as 0.
                    int.TryParse(splitString[2], out int intNumber);
                    string eventList = splitString[3];
                    // GetNextEvent consumes one contact and its flags per call and returns the
                    // rest, so the loop ends when the string is used up or when an error makes it
                    // return an empty string.
                    while (eventList.Length != 0)
                    {
                        Event currentSubEvent = new Event();
                        currentSubEvent.HarnessSide = startPosition;
                        currentSubEvent.StTime = currentSimTime;
                        currentSubEvent.Element = element;
                        currentSubEvent.Number = intNumber;
                        eventList = GetNextEvent(eventList, currentSubEvent);
                        //suppression des évènements qui ne sont pas définis dans le pool actuellement chargé. Si un évènement n'apparait jamais on a pas besoin 
                        //de la créer
                        if ((currentSubEvent.ModuleId == ModuleID.None || currentSubEvent.HarnessId == HAId.None) && 
                            !currentSubEvent.Contact.Equals(Contact.Start))
                        {
                            // Events whose module or harness is not in the loaded pool are
                            // dropped, except Start; continue skips the carry-over of time and
                            // side at the end of the loop.
                            continue;
                        }
                        // Set when this contact type is not configured for this side in the pool,
                        // for example a B2 event on a side without B2.
                        var conditionContactModule = false;
                        MvvmExtCstPoolConfig poolConfig = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig; 
                        if (!poolConfig.IsB1(startPosition) && currentSubEvent.Contact == Contact.B1)
                        {
                            conditionContactModule = true;
                        }
                        if (!poolConfig.IsB2(startPosition) && currentSubEvent.Contact == Contact.B2)
                        {
                            conditionContactModule = true;
                        }
                        if (!poolConfig.IsB3(startPosition) && currentSubEvent.Contact == Contact.B3)
                        {
                            conditionContactModule = true;
                        }
                        if (!poolConfig.IsPF(startPosition) && currentSubEvent.Contact == Contact.Platform)
                        {
                            conditionContactModule = true;
                        }
                        if (!poolConfig.IsTP(startPosition) && currentSubEvent.Contact == Contact.TouchPad)
                        {
                            conditionContactModule = true;
                        }
                        // Unconfigured contacts are not stored, but their time and side still
                        // carry over to the next sub-event.
                        if (!conditionContactModule)
                        {
                            if (currentSubEvent.Contact == Contact.Start)
                            {
                                m_StartSide = currentSubEvent.HarnessSide;
                            }
                            // Events at the same SignedTime1mus join one list, so they are planned
                            // together as one group.
                            if (m_EventsDictionary.ContainsKey(currentSubEvent.StTime.SignedTime1mus))
                            {
                                m_EventsDictionary.TryGetValue(currentSubEvent.StTime.SignedTime1mus, out List<Event> lastList);
                                lastList.Add(currentSubEvent);
                                m_EventsDictionary.Remove(currentSubEvent.StTime.SignedTime1mus);
                                m_EventsDictionary.Add(currentSubEvent.StTime.SignedTime1mus, lastList);
                            }
                            else
                            {
                                List<Event> newList = new List<Event>
                                {
                                    currentSubEvent
                                };
                                m_EventsDictionary.Add(currentSubEvent.StTime.SignedTime1mus, newList);
                            }
                        }
                        // The next sub-event continues from this one's time and side, which is how
                        // relative time flags chain along a line.
                        currentSimTime = currentSubEvent.StTime;
                        startPosition = currentSubEvent.HarnessSide;
                    }
                    }
                    catch (Exception ex)
                    {
                        // A bad line is logged with its number and skipped; later lines are still
                        // decoded.
                        Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, lineNb, "Error At: " + currentLine + "\n" + ex.Message, EventLogEntryType.Error);
                    }
                }
                // SortedDictionary enumerates in ascending key order, so position 0 is the
                // earliest group, and because keys are unique every key gets its own position.
                foreach (KeyValuePair<long, List<Event>> item in m_EventsDictionary)
                {
                    if (!m_EventsDictIndex.ContainsValue(item.Key))
                    {
                        m_EventsDictIndex.Add(asd, item.Key);
                        asd++;
                    }
                }

            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, lineNb, "Error At: " + currentLine + "\n" + ex.Message, EventLogEntryType.Error);
            }
        }

        private string GetNextEvent(string eventList, Event ev)
        {
            // EOL is set by a contact letter and ends the scan; haveFlags records whether a flag
            // or marker gave an explicit time.
            bool EOL = false;
            bool haveFlags = false;
            StTime currentTime = ev.StTime;

            eventList = eventList.Trim();
            try
            {
             
                // The scan ends only on a contact letter; if the string runs out first, Substring
                // throws and the catch returns an empty string, which ends the caller's loop.
                while ((eventList.Length >= 0) && (!EOL))
                {
                    // Characters that match no case, such as spaces, are consumed without effect.
                    var tmp = eventList.Substring(0, 1);
                    eventList = eventList.Remove(0, 1);
                    // Process the event
                    switch (tmp)
                    {
                        // Start singnal
                        case "S":
                            // Uppercase contact letters mark the event armed and lowercase ones
                            // unarmed; every contact letter stamps the accumulated time and stops
                            // the scan.
                            ev.StTime = currentTime;
                            ev.IsArmed = true;
                            ev.Contact = Contact.Start;
                            EOL = true;
                            break;
                        case "s":
                            ev.StTime = currentTime;
                            ev.IsArmed = false;
                            ev.Contact = Contact.Start;
                            EOL = true;
                            break;
                        // Platform
                        case "P":
                            ev.StTime = currentTime;
                            ev.IsArmed = true;
                            ev.Contact = Contact.Platform;
                            EOL = true;
                            break;
                        case "p":
                            ev.StTime = currentTime;
                            ev.IsArmed = false;
                            ev.Contact = Contact.Platform;
                            EOL = true;
                            break;
                        //TP
                        case "T":
                            ev.StTime = currentTime;
                            ev.IsArmed = true;
                            ev.Contact = Contact.TouchPad;
                            EOL = true;
                            break;
                        case "t":
                            ev.StTime = currentTime;
                            ev.IsArmed = false;
                            ev.Contact = Contact.TouchPad;
                            EOL = true;
                            break;
                        // Block1
                        case "A":
                            ev.StTime = currentTime;
                            ev.IsArmed = true;
                            ev.Contact = Contact.B1;
                            EOL = true;
                            break;
                        case "a":
                            ev.StTime = currentTime;
                            ev.IsArmed = false;
                            ev.Contact = Contact.B1;
                            EOL = true;
                            break;
                        // Block 2
                        case "B":
                            ev.StTime = currentTime;
                            ev.IsArmed = true;
                            ev.Contact = Contact.B2;
                            EOL = true;
                            break;
                        case "b":
                            ev.StTime = currentTime;
                            ev.IsArmed = false;
                            ev.Contact = Contact.B2;
                            EOL = true;
                            break;
                        // Block 3
                        case "C":
                            ev.StTime = currentTime;
                            ev.IsArmed = true;
                            ev.Contact = Contact.B3;
                            EOL = true;
                            break;
                        case "c":
                            ev.StTime = currentTime;
                            ev.IsArmed = false;
                            ev.Contact = Contact.B3;
                            EOL = true;
                            break;

                        // Right or Left
                        case "L":
                            // L and R change the side partway through the string, swapped when
                            // m_Invert is set, and the scan continues.
                            ev.HarnessSide = HASide.Left;
                            if (m_Invert)
                            {
                                ev.HarnessSide = HASide.Right;
                            }
                            break;
                        case "R":
                            ev.HarnessSide = HASide.Right;
                            if (m_Invert)
                            {
                                ev.HarnessSide = HASide.Left;
                            }
                            break;

                        // Time Flags
                        // 1 second
                        case "=":
                            // Flags add up: +- adds 5000000 + 1000000 = 6000000 before the
                            // contact, so +-A is a B1 contact 6000000 after the previous one.
                            currentTime += 10000000L;
                            haveFlags = true;
                            break;

                        // half second
                        case "+":
                            currentTime += 5000000L;
                            haveFlags = true;
                            break;

                        // 1/10 second
                        case "-":
                            currentTime += 1000000L;
                            haveFlags = true;
                            break;

                        // 1/100 second
                        case ".":
                            currentTime += 100000L;
                            haveFlags = true;
                            break;

                        // Time Markers
                        case "M":
                            bool isInt = true;
                            string markerString = tmp;
                            // Collects the digits after M, so M12A reads marker M12 and leaves A
                            // for the next character.
                            while (isInt)
                            {
                                // Get the next character, to build the marker name
                                tmp = eventList.Substring(0, 1);
                                if (int.TryParse(tmp, out _))
                                {
                                    markerString += tmp;
                                    eventList = eventList.Remove(0, 1);
                                }
                                else
                                {
                                    isInt = false;
                                }
                            }
                            // An unknown marker leaves markertime at its default value.
                            m_MarkersDictionnary.TryGetValue(markerString, out StTime markertime);
                            if (currentTime < m_InitialTime + markertime)
                            {
                                currentTime = markertime;
                            }
                            else
                            {
                                // Caught below, logged, and turned into an empty return, so the
                                // rest of the line is dropped.
                                throw new Exception($"Error, time marker {markerString} is set before the currrent time!" +
                                    $"\nCurrent value {currentTime} > {markerString} value {m_InitialTime + markertime}" +
                                    $"\nCurrent line : {markerString}{eventList}");
                            }

                            haveFlags = true;
                            break;

                    }
                }

                // Add Default/Random value
                if (!haveFlags)
                {
                    // Applies only when no flag or marker gave a time.
                    if (m_RandomOn)
                    {
                        Random rnd = new Random();
                        // Random.Next excludes the upper bound, so with the defaults 0 and 100 the
                        // draw is 0..99 before it is multiplied by 1000.
                        int tmpRandom = rnd.Next(m_RandomLow, m_RandomHigh);
                        tmpRandom *= 1000;  // We work in 1usecs.
                        currentTime.SignedTime1mus += tmpRandom;

                    }
                    else
                    {
                        currentTime += m_RandomLow * 10000L;  // ms to 100 ns ticks, as the time flags above.
                    }
                    if (ev.StTime != m_InitialTime)
                    {
                        ev.StTime = currentTime;
                    }
                }

                // Element 1 is a lane contact: module, harness and input id come from the pool
                // configuration for the lane number and side. TouchPad and Start use the plain
                // input id, and the other contacts use the extended one.
                if (ev.Element == 1)
                {
                    ev.ModuleId = MyPoolConfig.GetModuleIdFromLaneNb(ev.Number, ev.HarnessSide);
                    ev.HarnessId = MyPoolConfig.GetHaId(ev.HarnessSide);
                    if (ev.Contact == Contact.TouchPad || ev.Contact == Contact.Start)
                    {
                        ev.TimerInputId = MvvmExtCstPoolConfig.GetInputId(ev.HarnessId, ev.ModuleId, ev.Contact);
                    }
                    else
                    {
                        ev.TimerExtendedInputId = MvvmExtCstPoolConfig.GetInputId(ev.HarnessId, ev.ModuleId, ev.Contact, null);
                    }
                }
                else
                {
                    // Any other element is treated as the start unit ST1.
                    ev.StartId = StartId.ST1;
                    ev.TimerInputId = MvvmExtCstPoolConfig.GetStartInputID(ev.StartId);
                }
                return eventList; //return remaining list of elements in the source list
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
                return "";
            }
        }

        /// <summary>
        /// Generate the event messages for the timer module. Uses the data entered by the load command file routine
        /// </summary>
        private void GenerateMessages(bool overrideTime = false)
        {
            // Stops once every group has been planned; with an empty index (count 0, position 0)
            // it goes on but the planning loop does nothing.
            if (m_IndexDict >= m_EventsDictIndex.Count && m_IndexDict>0)
            {
              return;
            }
            AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, 
                "Tasks load at beginning of planning:" + m_TasksLoad + ", index: " + m_IndexDict);
            StTime currentEventTime = new StTime(StPrecision.StUs100);

            List<Event> listEvent = new List<Event>();
            listEvent.Clear();
            //taskLoad is the number of pulses planned in the timer
            while (m_TasksLoad >= 500)
            {
                currentEventTime.Now();
                AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, 
                    "Still too early. TasksLoad at limit at " + m_TasksLoad + ". Retrying in 100ms");
                currentEventTime.SignedTime1mus += 100000L;
                // While 500 or more tasks are outstanding, it re-arms TaskPlanner after 100 and
                // returns; the loop body always returns, so it acts as a single check.
                DrcApp.Timer(new StNetTask(TaskPlanner), 0, 0, null, 100, 0, DrcCmd.TimerAt);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, $"**** TIMERAT : {GetType()} {MethodBase.GetCurrentMethod().Name}");
                return;
            }

            //cycle through all the events in the while loop below
            while (m_IndexDict < m_EventsDictIndex.Count)
            {
                // Groups are taken by position, so they are planned in time order.
                m_EventsDictionary.TryGetValue(m_EventsDictIndex[m_IndexDict], out listEvent);
                // A group is added only if it keeps the batch under 500, so a group of 500 or more
                // events can never be planned.
                if (listEvent.Count < 500 && m_TasksLoad + listEvent.Count < 500)
                {
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, $"adding {listEvent.Count} tasks to" +
                        $" current load of {m_TasksLoad}, with index {m_IndexDict} of {m_EventsDictIndex.Count - 1}." +
                        $" Planned tasks: {m_PlannedTasks}");
                    m_TasksLoad += listEvent.Count;
                    currentEventTime.Now();
                    StTime timeToPlay = currentEventTime;
                    //since the element click is at 0ms, add 300ms to account for latency(120ms has been measure, this value must be increased to 
                    //compensate things like the C# time and the litenet connection. The higher the number the lower the odds that a problem will
                    //happen but Q ARC has issues if this number is to high (it sets the timer and then missed some time)   
                    timeToPlay.Time += 300000;
                    //numbers of events ocurring at the same time
                    foreach (Event item in listEvent)
                    {
                        // The play time is the start, plus the cumulated pause, plus the event's
                        // time, plus the 300000 margin; the delay handed to DrcApp is that moment
                        // minus now.
                        timeToPlay = m_InitialTime + m_CumulatedPause + item.StTime + new StTime(StPrecision.StUs100, 300000);
                        //time needed to countdown
                        currentEventTime.Now();
                        StTime timeForEventClickDown= timeToPlay - currentEventTime;
                        // An event whose moment has already passed still fires, 10 after planning,
                        // instead of being dropped.
                        if (timeForEventClickDown.Negative)
                        {
                            DrcApp.Timer(new StNetTask(ExecuteTask), m_IndexDict, m_PlannedTasks, item, 10, 0, DrcCmd.Timer);
                            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, 
                                $"**** TIMER : {GetType()} {MethodBase.GetCurrentMethod().Name}{currentEventTime}in 10ms");
                        }
                        else
                        {
                            // SignedTime1mus / 1000 converts the remaining time to the unit
                            // DrcApp.Timer takes here; for example 450000 becomes 450.
                            DrcApp.Timer(new StNetTask(ExecuteTask), m_IndexDict, m_PlannedTasks, item, timeForEventClickDown.SignedTime1mus / 1000L, 0, DrcCmd.Timer);
                            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt,
                                $"**** TIMER : {GetType()} {MethodBase.GetCurrentMethod().Name}{currentEventTime}" +
                                $"in {timeForEventClickDown}");
                        }
                        if(m_PlannedTasks == 0 || overrideTime)
                        {
                            AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, 
                                $"first task in {(timeToPlay.SignedTime1mus - currentEventTime.SignedTime1mus) /1000L}ms. " +
                                $"TimeToPlay {timeToPlay.As24HoursDay} CurrentTime {currentEventTime}");
                        }
                        // The value before this increment is the one passed to ExecuteTask, so
                        // events are numbered 0, 1, 2... across the activity.
                        m_PlannedTasks++; //nb of tasks planned over the whole activity
                    }
                    overrideTime = false;
                    // Moves to the next group; the check below decides whether to keep planning
                    // now or wait.
                    m_IndexDict += 1;
                    if (m_IndexDict < m_EventsDictIndex.Count)
                    {
                        currentEventTime.Now();
                        StTime nextTimeToPlay = new StTime(StPrecision.StUs100);
                        // Absolute moment of the next group, using the same start and pause
                        // offsets as the play times above.
                        nextTimeToPlay.SignedTime1mus = m_InitialTime.SignedTime1mus + m_CumulatedPause.SignedTime1mus + m_EventsDictIndex[m_IndexDict];

                        // look for possible pause: We can't have 2 series of messages with more than 300ms difference 
                        // (limitation of the timer module)
                        //if big pause ahead: wait for that pause to be run, and come back later because no pulse planned for more than 300ms
                        if (m_IndexDict > 0)
                        {
                            m_EventsDictionary.TryGetValue(m_IndexDict - 1, out listEvent);
                        }
                        //if next pulse higher than 300ms don't play it a 300ms prior if we wait too long the timer crashes
                        //by doing so we limit the number of points used in the timer, only not to have the C# program to crash. Its up to the user
                        //not to enter too many commands. The limit of 300ms is also in the timer requirement.
                        if (m_IndexDict > 0 && (m_EventsDictIndex[m_IndexDict] - m_EventsDictIndex[m_IndexDict - 1]) > 300000L)
                        {
                            // When the next group lies more than 300000 after the one just
                            // planned, planning stops and TaskPlanner is re-armed for 300000
                            // before it. Example: keys 1000000 and 1500000 differ by 500000, so
                            // planning resumes at 1200000, while keys 1000000 and 1200000 are
                            // planned in the same pass.
                            nextTimeToPlay.SignedTime1mus -= 300000L;
                            currentEventTime.Now();
                            StTime pauseTime = nextTimeToPlay - currentEventTime;
                            if (pauseTime.Negative)
                            {
                                // If that moment has already passed, planning is re-armed after a
                                // short fixed delay instead.
                                pauseTime.Time = 100000; //100ms
                            }

                            DrcApp.Timer(new StNetTask(TaskPlanner), 0, 0, null, pauseTime.SignedTime1mus / 1000, 0, DrcCmd.TimerAt);
                            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, $"**** TIMERAT : {GetType()} {MethodBase.GetCurrentMethod().Name}");
                            long TimeLeft = nextTimeToPlay.SignedTime1mus - currentEventTime.SignedTime1mus;
                            TimeLeft /= 1000L;
                            AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator,
                                $"Tasks load before next time gap.:{m_TasksLoad}, next planning {TimeLeft}ms later");
                            // Returning leaves m_TasksLoad as it is; the next TaskPlanner run
                            // continues from m_IndexDict.
                            return;
                        }


                    }
                }
                else
                {
                    // Reached when the next group does not fit in the remaining budget of 500.
                    currentEventTime.Now();
                    // A group under 500 is retried after 100 so it can fit later; a larger group
                    // can never fit, so planning stops with a message and later groups stay
                    // unplanned.
                    if (listEvent.Count < 500)
                    {
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, 
                        "Cannot cycle anymore in While. TasksLoad at limit at " + m_TasksLoad + ". Retrying in 100ms");
                        currentEventTime.SignedTime1mus += 100000L;
                        DrcApp.Timer(new StNetTask(TaskPlanner), 0, 0, null, 100, 0, DrcCmd.TimerAt);
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, $"**** TIMERAT : {GetType()} {MethodBase.GetCurrentMethod().Name}");
                        return;
                    }
                    else
                    {
                        string TextePourCest = "The list of planned pulses is too dense";
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, TextePourCest);
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, TextePourCest);
                        return;
                    }
                }
            }
            // Reached when every group has been planned in this pass.
            AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator,"Tasks planned total " + m_PlannedTasks );
        }

        private StTime ConverTo1ms(StTime currentTime)
        {
            // Returns a new millisecond-precision time built from SignedTime1mus / 1000,
            // truncated, or the same instance when it is already in milliseconds; for example
            // 1234567 becomes 1234.
            if (currentTime.Precision != StPrecision.StMs1)
            {
                StTime currentTime2 =new StTime(StPrecision.StMs1,currentTime.SignedTime1mus/1000);
                return currentTime2;
            }
            return currentTime;
        }

        /// <summary>
        /// Remove all the messages we tasked from the view
        /// </summary>
        private void RemoveAllMessages()
        {
            // Removing both delegates cancels every pending pulse and any pending re-planning.
            DrcApp.Remove(new StNetTask(ExecuteTask));
            DrcApp.Remove(new StNetTask(TaskPlanner));
        }

        /// <summary>
        /// The Task planner is needed because we cannot only have so many messages posted without executing.
        /// So it planns 500 at most at a time. The rest are planned with a message to the next one
        /// </summary>
        private void TaskPlanner(long cmd, long par, object data, object sender)
        {
            // Invoked by DrcApp when a re-planning timer expires; it continues from m_IndexDict
            // with the current m_TasksLoad.
            GenerateMessages();
        }

        private void SetGlobalsToDefault()
        {
            // Defaults: random delays on with range 0..100, a random bound of 1000 * 1000,
            // automatic arming, enable mode Enabled, and no inversion.
            m_RandomLow = 0;
            m_RandomHigh = 100;
            m_RandomOn = true;
            m_RandomMax = 1000;
            m_Resolution = 1000;
            m_Info = "";
            m_Name = "";
            m_InitialTime = new StTime() { Precision = StPrecision.StUs100 };
            m_EventsDictionary.Clear();
            m_InputArmMode = TfSimulationArmMode.AutoArm;
            m_InputEnabledMode = TfSimulationEnableMode.Enabled;
            // True here so that the check in PlaySimulatorFile depends only on whether the timer
            // is alive.
            m_UseTimer = true;
            m_Invert = false;
            m_PauseTimes[0] = new StTime(StPrecision.StUs100);
            m_PauseTimes[1] = new StTime(StPrecision.StUs100);
            m_CumulatedPause = new StTime(StPrecision.StUs100, 0);
            m_TasksLoad = 0;
            m_LastIndexDictPlayed = m_IndexDict = 0;
            m_PlannedTasks = 0;
            m_EventsDictIndex.Clear();
            // The current meet context is read and its value is discarded.
            _ = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
        }
    }
}
