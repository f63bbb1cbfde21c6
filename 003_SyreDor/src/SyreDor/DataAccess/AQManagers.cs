/*
 * Keeps the state that the UI reads about the timing hardware and its data files, each type
 * reached through a lazily created static Instance. The harness and input-contact managers turn
 * timer-core events, or a repeating DrcApp task, into per-module status lists indexed by ModuleID.
 * Both also offer a lane-based overload that maps a pool side and a lane through the current pool
 * configuration. TimingEventsManager keeps one TimingEvents per heat, moves it between an open
 * list and a released list under a mutex, sends each raw input pulse to the current heat's events
 * or to a dummy set, and keeps a capped list of start pulses for editing. DirectPrintPulse prints
 * pulses while its mode is Default, SimuManager holds one software simulator, and
 * DRCAccessCompetitors opens and closes the competitors data file that its contexts are built on.
 */
using SyreDor.Class;
using SyreDor.Events;
using SyreDor.Simulator;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseControl;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Wpf.Framework.BusinessObjects;
using DradeZa.Wpf.Framework.Notify;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
#pragma warning disable 1591
namespace SyreDor.DataAccess
{
    #region « HarnessStatusManager »
    /// <summary>
    /// Holds a per-module connection status for each of the two harnesses, refreshed from
    /// timer-core harness status events. Every instance subscribes its own handler in its
    /// constructor, including instances made through the public constructor instead of Instance.
    /// </summary>
    class HarnessStatusManager : BusinessObject
    {
        /// <summary>
        /// One entry per module index, 0 to 11. Each value is the sum of two status bits, so it is
        /// 0, 1 or 2, and 0 is the connected value the constructor starts with.
        /// </summary>
        private readonly List<int> m_Ha1StatusList;
        private readonly List<int> m_Ha2StatusList;
        /// <summary>
        /// Set by HarnessHasJustBeenConnected to the connect time pushed 2000 units ahead.
        /// </summary>
        readonly StTime m_LastTimeHarnessHA1Connected;
        readonly StTime m_LastTimeHarnessHA2Connected;
        private static HarnessStatusManager m_Instance;
        public static HarnessStatusManager Instance
        {
            get
            {
                // Created on first access, and the constructor subscribes the new instance to
                // harness status events at that moment.
                return m_Instance ?? (m_Instance = new HarnessStatusManager());
            }
        }

        public HarnessStatusManager()
        {
            //Initialize list of status to 0 ("Connected")
            m_Ha1StatusList = new List<int>(12);
            m_Ha2StatusList = new List<int>(12);
            // Twelve entries for each harness, matching the 12 bits the event handler reads from
            // each status word.
            for (int index = 0; index < 12; index++)
            {
                m_Ha1StatusList.Add(0);
                m_Ha2StatusList.Add(0);
            }

            //Last Time Harness HA1/HA2 connected initialization 
            m_LastTimeHarnessHA1Connected = new StTime(StPrecision.Sec);
            m_LastTimeHarnessHA2Connected = new StTime(StPrecision.Sec);

            // Subscribing here means the lists start receiving updates as soon as the instance
            // exists, with no separate start call.
            SubscribePulses();
        }


        // Subscribe user events
        private void SubscribePulses()
        {
            // No matching unsubscribe exists in this class, so the handler stays attached for the
            // life of the timer object.
            StTimerShell.NewTimer.OnHarnessStatusUI += new HarnessStatusHandler(NewTimer_OnHarnessStatusUI);
        }

        //Identify the DRC for the current team
        private MvvmExtCstPoolConfig MyPoolConfig
        {
            get
            {
                // Read on every call, so the lane lookups follow whichever meet context is current
                // at the time of the call.
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig;
            }
        }

        //HasJustBeenConnected
        public void HarnessHasJustBeenConnected(HAId haid)
        {
            // Harness status reporting is switched on in the timer before the connect time is
            // stamped.
            StTimerShell.NewTimer.EnableDisableHarnessStatus(true);
            // Any value other than HA1 takes the HA2 branch.
            if (haid == HAId.HA1)
            {
                // Now() stamps the current time at second precision, and the following line pushes
                // it forward.
                m_LastTimeHarnessHA1Connected.Now();
                m_LastTimeHarnessHA1Connected.SignedTime += 2000;//Add 2 seconds to avoid disconnected red squares between pulses
            }
            else
            {
                m_LastTimeHarnessHA2Connected.Now();
                m_LastTimeHarnessHA2Connected.SignedTime += 2000;//Add 2 seconds to avoid disconnected red squares between pulses
            }
        }
        //GetStatus(HarnessID, ModuleID)
        public int GetStatus(HAId harnessId, ModuleID moduleId)
        {
            // An out-of-range module index, or a harness other than HA1 or HA2, yields 0. That is
            // the same value as connected, so callers cannot tell these cases apart from a live
            // module.
            if (harnessId == HAId.HA1)
            {
                //Fix defects: SyreDor#12604
                int index = (int)moduleId;
                // The cast ModuleID value is used directly as the list index, so valid values are
                // 0 to 11.
                if (index < 0 || index >= m_Ha1StatusList.Count)
                    return 0;

                return m_Ha1StatusList[index];
            }
            else if (harnessId == HAId.HA2)
            {
                //Fix defects: SyreDor#12604
                int index = (int)moduleId;
                if (index < 0 || index >= m_Ha2StatusList.Count)
                    return 0;

                return m_Ha2StatusList[index];
            }
            return 0;
        }
        //GetStatus(HASide , lane)
        public int GetStatus(HASide haSide, int lane)
        {
            // The pool side picks the harness, and the lane number on that side picks the module
            // through the current pool configuration. The result is then read by the ModuleID
            // overload, with the same 0 fallback.
            HAId harnessId = MyPoolConfig.GetHaId(haSide);
            ModuleID moduleId = MyPoolConfig.GetModuleIdFromLaneNb(lane, haSide);
            return GetStatus(harnessId, moduleId);
        }
        //NewTimer_OnHarnessStatusUI
        private void NewTimer_OnHarnessStatusUI(object sender, TfHarnessStatusEvtArgs harnessInfo)
        {
            // Bit i of each of the two status words for a harness becomes module i, and the two
            // bits are added. For example, module 5 with bit 5 set in StatusH1_1 and clear in
            // StatusH1_2 gets 1, and with bit 5 set in both it gets 2.
            int i;
            for (int index = 0; index < m_Ha1StatusList.Count; index++)
            {
                i = index;
                // The shift binds tighter than &, so this reads as (StatusH1_1 >> i) & 1. The
                // value is assigned first so the bit from the second word can be added onto it.
                m_Ha1StatusList[index] = (harnessInfo.StatusH1_1 >> i & 1);
                m_Ha1StatusList[index] += (harnessInfo.StatusH1_2 >> i & 1);
            }

            // Both lists hold 12 entries, so the HA1 count also bounds the HA2 loop.
            for (int index = 0; index < m_Ha1StatusList.Count; index++)
            {
                i = index;
                m_Ha2StatusList[index] = (harnessInfo.StatusH2_1 >> i & 1);
                m_Ha2StatusList[index] += (harnessInfo.StatusH2_2 >> i & 1);
            }

            // The update message is posted only after both lists are rewritten, so listeners that
            // call GetStatus see the new values.
            AQTasksAccess.Instance.AQPostMessage(DRCMsg.QUANTUM_HARNESS_STATUS_UPDATED.ToString(),
                       0,
                       0,
                       null,
                       null,
                       DrcCmd.QUANTUM_HARNESS_STATUS,
                        MethodBase.GetCurrentMethod().Name,
                       this,
                       DebugCategory.HarnessStatus);

            #region Harness Status Debug Info
            //Harness Status Debug Info
            if (((harnessInfo.StatusH1_1 & 0xFFF) != harnessInfo.StatusH1_2))
            {
                // The outer test compares only the low 12 bits of the first word, one per module,
                // with the second word. A mismatch is logged unless the pair is exactly 0x8FFF and
                // 0.
                if (harnessInfo.StatusH1_1 != 0x8FFF || harnessInfo.StatusH1_2 != 0)
                {
                    string text = "ModuleStatus HA1 mismatch: " + harnessInfo.StatusH1_1.ToString("x") + " / " + harnessInfo.StatusH1_2.ToString("x") + " -- ";
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, text);
                }
            }

            // The same mismatch rule is applied to the HA2 pair of words.
            if (((harnessInfo.StatusH2_1 & 0xFFF) != harnessInfo.StatusH2_2))
            {
                if (harnessInfo.StatusH2_1 != 0x8FFF || harnessInfo.StatusH2_2 != 0)
                {
                    string text = "ModuleStatus HA2 mismatch: " + harnessInfo.StatusH2_1.ToString("x") + " / " + harnessInfo.StatusH2_2.ToString("x") + " -- ";
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, text);
                }
            }
            #endregion Harness Status Debug Info
        }

    }
    #endregion « HarnessStatusManager »

    partial class InputContactStatusManager : BusinessObject
    {
        /// <summary>
        /// The three lists are built in StartPolling, not in the constructor, so they are null
        /// until polling starts.
        /// </summary>
        private List<int> HA1InputContactStatusList;
        private List<int> HA2InputContactStatusList;
        /// <summary>
        /// Six ready flags, read by GetReady with ids 0 to 5, all starting at 0.
        /// </summary>
        private List<int> ReadyStatusList;
        /// <summary>
        /// Guards the three lists. It is created by StartPolling, so before that GetStatus returns
        /// 0 from its null check, and GetReady returns 0 through its catch.
        /// </summary>
        private Mutex mutex = null;

        private static InputContactStatusManager m_Instance;
        public static InputContactStatusManager Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new InputContactStatusManager();

                return m_Instance;
            }
        }

        public InputContactStatusManager()
        {
        }

        /// <summary>
        /// Every call resets the statuses to their starting values: all 24 contact entries to 1 and
        /// all ready flags to 0. It then removes the refresh task before scheduling it again, the
        /// same Remove call that StopPolling uses to end polling.
        /// </summary>
        public void StartPolling()
        {
            //Initialize list of status to 1 ("Locked")
            HA1InputContactStatusList = new List<int>(12);
            HA2InputContactStatusList = new List<int>(12);
            for (int index = 0; index < 12; index++)
            {
                HA1InputContactStatusList.Add(1);
                HA2InputContactStatusList.Add(1);
            }

            ReadyStatusList = new List<int>();
            for (int index = 0; index < 6; index++)
            {
                ReadyStatusList.Add(0);
            }

            mutex = new Mutex();

            // Resets any earlier RepeatRate to 500 on each start, and that value is passed to
            // DrcApp.Timer just below.
            RepeatRate = 500;
            DrcApp.Remove(new StNetTask(OnRefreshInputContactStatus));
            DrcApp.Timer(new StNetTask(OnRefreshInputContactStatus), 0, 0, null, 5000, RepeatRate, DrcCmd.FORCE_ARG);
        }

        public void StopPolling()
        {
            DrcApp.Remove(new StNetTask(OnRefreshInputContactStatus));
        }

        //RepeatRate
        private int m_repeatRate;
        /// <summary>
        /// Delay between PollStatus drc commands with polling level 0.
        /// 500 by default. Must be greater than 100.
        /// </summary>
        public int RepeatRate
        {
            get
            {
                // Both the getter and the setter map values below 100 to 500. For example, setting
                // 50 reads back 500, while 100 is kept as 100.
                if (m_repeatRate < 100)
                    return 500;

                return m_repeatRate;
            }
            set
            {
                m_repeatRate = value;
                if (m_repeatRate < 100)
                    m_repeatRate = 500;
            }
        }

        //Identify the DRC for the current team
        public MvvmExtCstPoolConfig MyPoolConfig
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.PoolConfig;
            }
        }

        /// <summary>
        /// Waits at most 50 ms for the mutex. A timeout, a null mutex or an exception while waiting
        /// returns 0 without touching the lists. After a successful wait, every return path
        /// releases the mutex first: the one that reads an entry, the out-of-range index path and
        /// the unknown-harness path.
        /// </summary>
        public int GetStatus(HAId harnessId, ModuleID moduleId)
        {
            //Fix defects: SyreDor#12604
            int index = (int)moduleId;

            try
            {
                if (mutex == null)
                    return 0;

                if (!mutex.WaitOne(50))
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }


            // The status values read here start at 1 and keep whatever the refresh task stores. An
            // index outside 0 to 11 gives 0.
            if (harnessId == HAId.HA1)
            {

                if (index < 0 || index >= HA1InputContactStatusList.Count)
                {
                    mutex.ReleaseMutex();
                    return 0;
                }

                int res = HA1InputContactStatusList[index];
                mutex.ReleaseMutex();
                return res;
            }
            else if (harnessId == HAId.HA2)
            {

                if (index < 0 || index >= HA2InputContactStatusList.Count)
                {
                    mutex.ReleaseMutex();
                    return 0;
                }

                int res = HA2InputContactStatusList[index];
                mutex.ReleaseMutex();
                return res;
            }

            mutex.ReleaseMutex();
            return 0;
        }

        public int GetStatus(HASide haSide, int lane)
        {
            // Uses the same side and lane mapping as the harness manager, then the guarded
            // ModuleID read.
            HAId harnessId = MyPoolConfig.GetHaId(haSide);
            ModuleID moduleId = MyPoolConfig.GetModuleIdFromLaneNb(lane, haSide);
            return GetStatus(harnessId, moduleId);
        }

        /// <summary>
        /// Uses the same 50 ms wait as GetStatus but has no null check. Before StartPolling the
        /// mutex is null, so the resulting exception is caught and 0 is returned.
        /// </summary>
        public int GetReady(int id)
        {
            //Fix defects: SyreDor#12604
            try
            {
                if (!mutex.WaitOne(50))
                    return 0;
            }
            catch (Exception)
            {
                return 0;
            }

            // Valid ids are 0 to 5 once StartPolling has run. Any other id releases the mutex and
            // returns 0.
            if (id >= 0 && id < ReadyStatusList.Count())
            {
                int res = ReadyStatusList[id];
                mutex.ReleaseMutex();
                return res;
            }
            mutex.ReleaseMutex();
            return 0;
        }
    };
    #region Timing Events Managers
    /// <summary>
    /// Access class for timing events manager
    /// 
    /// It also managers the list of starting pulses
    /// </summary>
    public class TimingEventsManager : BusinessObject
    {
        /// <summary>
        /// Signature used to hand a not-armed pulse to the WPF dispatcher through BeginInvoke.
        /// </summary>
        public delegate void NextPulseInfoDelegate(TfInputPulseEventArgs pulseinfo);
        public delegate void NextTSPulseDelegate(uint key);
        #region Singleton Implementation
        static TimingEventsManager m_Instance = null;
        public static TimingEventsManager Instance
        {
            get
            {
                // The subscription is made here, once, right after the private constructor runs,
                // so only the singleton receives pulse events.
                if (m_Instance == null)
                {
                    m_Instance = new TimingEventsManager();
                    m_Instance.SubscribePulses();
                }
                return m_Instance;
            }
        }
        #endregion
        #region « OnRaceTimingEvents »
        /// <summary>
        /// Fallback event set that collects pulses while no heat is current. It is created lazily
        /// by DummyTimingEvents.
        /// </summary>
        TimingEvents m_DummyEvents = null;
        /// <summary>
        /// The events last returned for the current heat. TimingEventCloseAll clears it.
        /// </summary>
        TimingEvents m_LastOnlineEvents = null;
        /// <summary>
        /// Serialises changes to m_Events and m_ClosedEvents in the Get, Release and
        /// CloseAllReleased methods. Each wait is capped at 1000 ms.
        /// </summary>
        readonly Mutex m_Mutex = new Mutex();
        /// <summary>
        /// Open events, looked up by comparing each one's m_CurrentHeat with the requested heat.
        /// </summary>
        List<TimingEvents> m_Events = new List<TimingEvents>();
        /// <summary>
        /// Released events kept so a later request for the same heat can reuse them. They are
        /// closed for good by TimingEventCloseAllReleased.
        /// </summary>
        List<TimingEvents> m_ClosedEvents = new List<TimingEvents>();
        /// <summary>
        /// The running heat, whose events receive the live pulses.
        /// </summary>
        MvvmExtCstCompOneHeat m_CurrentHeat;

        /// <summary>
        /// Returns on race events or null if none
        /// </summary>
        internal TimingEvents OnRaceTimingEvents
        {
            get
            {
                // Returns the current heat's MyTimingEvent, which may itself be null. It falls
                // back to the dummy set when there is no current heat or when reading the heat's
                // events throws.
                try
                {
                    MvvmExtCstCompOneHeat myHeat = CurrentHeat;
                    if (myHeat != null)
                    {
                        m_LastOnlineEvents = myHeat.MyTimingEvent;
                        return m_LastOnlineEvents;
                    }
                }
                catch
                {
                }
                return DummyTimingEvents;
            }
        }
        internal MvvmExtCstCompOneHeat CurrentHeat
        {
            get
            {
                try
                {
                    return m_CurrentHeat;
                }
                catch
                {
                }
                return null;
            }
            set
            {
                m_CurrentHeat = value;
            }
        }


        /// <summary>
        /// Get on a race pulse or null if not found
        /// </summary>
        /// <param name="seqId"></param>
        /// <returns></returns>
        public MvvmExtCstPoolEventsOnePulse OnRaceGetPulse(uint seqId)
        {
            // Because of the fallback in OnRaceTimingEvents, a lookup with no current heat
            // searches the dummy events.
            TimingEvents eventManager = OnRaceTimingEvents;
            if (eventManager != null)
                return eventManager.GetPulse(seqId);

            return null;
        }
        #endregion

        #region « Timing Events »
        /// <summary>
        /// Default empty or dummy timing events
        /// </summary>
        public TimingEvents DummyTimingEvents
        {
            get
            {
#pragma warning disable IDE1005 // Delete useless code
                // Built once, with an empty path, no heat and a true flag, and logged when
                // created.
                if (m_DummyEvents == null)
                {
                    m_DummyEvents = new TimingEvents("", null, true);
                    AQDebugAccess.Instance.DebugMessage(DebugCategory.TimingEvents, MethodBase.GetCurrentMethod().Name);
                }
#pragma warning restore IDE1005 // Delete useless code
                return m_DummyEvents;
            }
        }

        /// <summary>
        /// Require an access to TimingEvents. They are created or loaded if they exists
        /// If there are already other TimingEvents instances, but not managed, the most recent content is read from file
        /// </summary>
        /// <param name="heat"></param>
        /// <returns></returns>
        private TimingEvents TimingEventCreate(MvvmExtCstCompOneHeat heat)
        {
            // Called only from TimingEventGet, inside its mutex wait. A released instance for the
            // heat is reused if it still has a DrcFile; otherwise events are loaded from the
            // RawPulses path in the competition folder. Any exception is logged, and whatever rc
            // held at that point is returned, possibly null.
            TimingEvents rc = null;
            try
            {
                //Try to get closed event
                if (m_ClosedEvents != null)
                {
                    rc = m_ClosedEvents.Find(p => p.m_CurrentHeat == heat);

                    if (rc != null)
                    {
                        m_ClosedEvents.Remove(rc);
                        // A released instance whose file is gone has already been taken out of the
                        // released list, and it is dropped here instead of being reused.
                        if (rc.DrcFile == null)
                            rc = null;
                    }
                }

                if (rc == null)
                {
                    rc = new TimingEvents(Path.Combine(heat.GetFileParent().GetCompetitionFolder(), "RawPulses"), heat, false);
                }

                if (m_Events == null)
                    m_Events = new List<TimingEvents>();

                rc.RefreshStartTime();

                // Each pulse is rebound to the heat and its pool configuration before its net time
                // is recomputed, so reused events reflect the current heat settings.
                foreach (MvvmExtCstPoolEventsOnePulse pulse in rc.MyPoolEventMvvmTree)
                {
                    pulse.UpdatePartialMembers(heat, heat.MyPoolConfig);
                    pulse.CallUpdateNetTime();
                }

                // The events are added to the open list only after the refresh and rebinding
                // succeed. An exception before this point leaves them off the open list.
                m_Events.Add(rc);
                string sAction = MethodBase.GetCurrentMethod().Name + ": " + rc.FileName;
                AQDebugAccess.Instance.DebugMessage(DebugCategory.TimingEvents, sAction);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
            return rc;
        }

        public TimingEvents TimingEventGet(MvvmExtCstCompOneHeat heat)
        {
            
            try
            {
                m_Mutex.WaitOne(1000);
                if (m_Events == null)
                    m_Events = new List<TimingEvents>();

                // Finds the heat's open events. A missing entry, or one whose DrcFile is null, is
                // replaced through TimingEventCreate, which may reuse a released instance.
                TimingEvents rc = m_Events.Find(p => p.m_CurrentHeat == heat);
                if (rc == null || rc.DrcFile == null)
                {
                    rc = TimingEventCreate(heat);
                }
                m_Mutex.ReleaseMutex();
                return rc;
            }
            catch (Exception ex)
            {
                // On any exception the failure is logged and the caller gets null.
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
            return null;
        }

        /// <summary>
        /// Release an access to a list of timing events from a heat
        /// And close it if it is not current could
        /// Return
        ///   =  1 if closed
        ///   =  0 if in use and not closed
        /// </summary>
        /// <param name="heat"></param>
        public int TimingEventRelease(MvvmExtCstCompOneHeat heat)
        {
            //In case of null timing
            if (heat == null)
                return 0;

            // A null heat, the current heat, or a missing open list returns 0 without changing any
            // list. Every other call returns 1, even when the heat had no open events.
            if (heat.IsCurrentHeat.Value)
                return 0;

            if (m_Events == null)
                return 0;

            if (m_ClosedEvents == null)
                m_ClosedEvents = new List<TimingEvents>();

            m_Mutex.WaitOne(1000);
            string sAction = MethodBase.GetCurrentMethod().Name + ": ";

            TimingEvents rc = m_Events.Find(p => p.m_CurrentHeat == heat);
            if (rc != null)
            {
                // The pulse tree is saved with the OBSMAP commit flag before the events move to
                // the released list, so the file is up to date while the instance waits for reuse
                // or its final close.
                MvvmExtCstPoolEventsOnePulseObsMapBin o = rc.MyPoolEventMvvmTree;
                if (o != null)
                {
                    o.Save(DradeZa.Drc.DataDirectAcces.DrcCommitFlags.OBSMAP);
                }
                m_Events.Remove(rc);
                m_ClosedEvents.Add(rc);
                sAction += rc.FileName;
            }

            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimingEvents, sAction);
            m_Mutex.ReleaseMutex();
            return 1;
        }

        /// <summary>
        /// Close all items from closed event manager
        /// </summary>
        public int TimingEventCloseAllReleased()
        {
            m_Mutex.WaitOne(1000);
            string sAction = MethodBase.GetCurrentMethod().Name;
            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimingEvents, sAction);
            // The return value counts events that are still open, not the ones just closed. For
            // example, with two open and three released events, the three are closed and 2 is
            // returned.
            int nb = m_Events.Count;
            foreach (TimingEvents item in m_ClosedEvents)
            {
                item.Close();
            }
            m_ClosedEvents.Clear();
            m_Mutex.ReleaseMutex();
            return nb;
        }

        /// <summary>
        /// Close all items from open event manager and closed
        /// </summary>
        public int TimingEventCloseAll()
        {
            // Clears the current-heat flag, then moves every open event to the released list and
            // closes them all. Since m_Events is empty by the time TimingEventCloseAllReleased
            // counts it, the result is 0.
            if (CurrentHeat != null)
            {
                CurrentHeat.SetCurrentHeat(false, false);
            }
            // Forgets the last online events so that nothing refers to the events about to be
            // closed.
            m_LastOnlineEvents = null;

            foreach (TimingEvents item in m_Events)
            {
                m_ClosedEvents.Add(item);
            }
            m_Events.Clear();

            return TimingEventCloseAllReleased();
        }
        #endregion

        #region « Starting pulses »

        /// <summary>
        /// Set while the starting pulse list is changed by code
        /// </summary>
        public bool m_StartPulsesListChangedByCode = false;


        /// <summary>
        /// The list of all starting pulses received
        /// </summary>
        public ObservableCollection<OneStartPulse> m_StartPulsesList = new ObservableCollection<OneStartPulse>();

        /// <summary>
        /// Materialize the real time update from source
        /// </summary>
        private TimingEventsManager()
        {
            //Add manual point at position
            OneStartPulse one = new OneStartPulse();
            // Seeds the list with one placeholder entry showing "Edit". Inserts always go to index
            // 0 and trimming never removes the last item, so this entry stays at the bottom.
            one.DayTime.Value = "Edit";
            // The flag is true only while this class itself is changing the collection.
            m_StartPulsesListChangedByCode = true;
            m_StartPulsesList.Add(one);
            m_StartPulsesListChangedByCode = false;
        }

        /// <summary>
        /// Insert a start pulse to start puse list
        /// </summary>
        /// <param name="startPulse"></param>
        public void InsertEditedStartPulse(OneStartPulse startPulse)
        {
            // The newest pulse goes to the top. When the count passes 16, the item just above the
            // last one is removed. For example, 16 entries plus one insert gives 17, index 15 is
            // removed, and 15 pulses remain above the Edit entry.
            m_StartPulsesListChangedByCode = true;
            startPulse.Refresh();
            m_StartPulsesList.Insert(0, startPulse);
            //Remove, last one
            while (m_StartPulsesList.Count > 16)
            {
                m_StartPulsesList.RemoveAt(m_StartPulsesList.Count - 2);
            }
            m_StartPulsesListChangedByCode = false;
        }
        #endregion

        #region « Pulse methods »
        // Subscribe user events
        private void SubscribePulses()
        {
            // Three handlers are attached for armed, not-armed and timestamp inputs. No matching
            // unsubscribe exists in this class.
            StTimerShell.NewTimer.OnArmedInputUI += new InputPulseHandler(NewTimer_OnArmedInputUI);
            StTimerShell.NewTimer.OnNotArmedInputUI += new InputPulseHandler(NewTimer_OnNotArmedInputUI);
            StTimerShell.NewTimer.OnTimeStampInputUI += new TsInputPulseHandler(NewTimer_OnTimeStampInputUI);
        }

        /// <summary>
        /// Timestamp event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pulseInfo"></param>
        public void NewTimer_OnTimeStampInputUI(object sender, TfTsInputPulseEventArgs pulseInfo)
        {
            // Timestamp pulses are added directly, without going through the dispatcher. step only
            // reaches 10 after the add, so a logged step of 0 means the add threw.
            int step = 0;
            try
            {
                if (OnRaceTimingEvents != null)
                {
                    OnRaceTimingEvents.AddRawPulse(pulseInfo);
                }
                else
                {
                    //add in a dummy event
                    if (DummyTimingEvents != null)
                    {
                        DummyTimingEvents.AddRawPulse(pulseInfo);
                    }
                }
                step = 10;
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step, ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Starting pulse event from timer core.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pulseInfo"></param>
        void NewTimer_OnNotArmedInputUI(object sender, TfInputPulseEventArgs pulseInfo)
        {
            try
            {
                // Handling is queued on the application dispatcher at SystemIdle priority. The
                // start-pulse ObservableCollection is therefore changed on that dispatcher's
                // thread, once nothing more urgent is pending.
                Application.Current.Dispatcher.BeginInvoke(
                    new NextPulseInfoDelegate(NextNotArmedPulseInfo),
                    DispatcherPriority.SystemIdle,
                    pulseInfo);
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }
        public void NextNotArmedPulseInfo(TfInputPulseEventArgs pulseInfo)
        {
            // Only the start inputs of either harness add an entry to the start-pulse list, marked
            // not armed and not selected. Every pulse, start or not, is then recorded as a raw
            // pulse with false flags.
            if (pulseInfo.InputID == TfInputID.StartHA1
                || pulseInfo.InputID == TfInputID.StartHA2)
            {
                OneStartPulse one = new OneStartPulse();
                one.Armed.Value = false;
                one.m_Args = pulseInfo;
                one.Selected.Value = false;
                InsertEditedStartPulse(one);
            }

            if (OnRaceTimingEvents != null)
            {
                OnRaceTimingEvents.AddRawPulse(pulseInfo, false, false);
            }
            else
            {
                //add in a dummy event
                if (DummyTimingEvents != null)
                {
                    DummyTimingEvents.AddRawPulse(pulseInfo, false, false);
                }
            }
        }

        /// <summary>
        /// Starting pulse event from timer core.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pulseInfo"></param>
        void NewTimer_OnArmedInputUI(object sender, TfInputPulseEventArgs pulseInfo)
        {
            // Unlike the not-armed path, this runs on the calling thread with no dispatcher hop.
            // Start inputs add an armed, selected entry. step records progress so the logged
            // number shows where an exception hit: 10 or 11 for the list insert, 20 or 21 for the
            // current events, and 30 or 31 for the dummy set.
            int step = 0;
            try
            {
                if (pulseInfo.InputID == TfInputID.StartHA1
                    || pulseInfo.InputID == TfInputID.StartHA2)
                {
                    step = 10;
                    OneStartPulse one = new OneStartPulse();
                    one.Armed.Value = true;
                    one.m_Args = pulseInfo;
                    one.Selected.Value = true;
                    one.Refresh();
                    step++;
                    InsertEditedStartPulse(one);
                }

                if (OnRaceTimingEvents != null)
                {
                    step = 20;
                    OnRaceTimingEvents.AddRawPulse(pulseInfo, true, false);
                    step++;
                }
                else
                {
                    //add in a dummy event
                    if (DummyTimingEvents != null)
                    {
                        step = 30;
                        DummyTimingEvents.AddRawPulse(pulseInfo, true, false);
                        step++;
                    }
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, step, ex.Message, EventLogEntryType.Error);
            }
        }
        #endregion
    }
    #endregion


    /// <summary>
    /// Manage direct printing of every pulse
    /// </summary>
    class DirectPrintPulse : BusinessObject
    {
        /// <summary>
        /// Off detaches the print handlers and Default attaches them. These are the only two modes
        /// the setter acts on.
        /// </summary>
        public enum PrintMode
        {
            Off = 0,
            Default = 1,
        }

        #region Singleton Implementation
        static DirectPrintPulse m_Instance = null;
        public static DirectPrintPulse Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new DirectPrintPulse();
                }
                return m_Instance;
            }
        }
        #endregion

        #region « PrintPulseMode »
        PrintMode m_PrintMode;
        private DirectPrintPulse()
        {
            // Starting in Off runs UnSubscribePulses with no handlers attached. Removing a
            // delegate that was never added leaves a standard event unchanged.
            PrintPulseMode = PrintMode.Off;
        }

        /// <summary>
        /// Change the mode to notify events about printing every pulse.
        /// </summary>
        public PrintMode PrintPulseMode
        {
            get
            {
                return m_PrintMode;
            }
            set
            {
                // Off detaches the handlers. Default detaches and then reattaches them, so setting
                // Default twice still leaves one handler per event. Any other value keeps the
                // current subscription, but the value is still stored.
                if (value == PrintMode.Off)
                {
                    UnSubscribePulses();
                }
                else
                {
                    if (value == PrintMode.Default)
                    {
                        UnSubscribePulses();
                        SubscribePulses();
                    }
                }

                m_PrintMode = value;
            }
        }
        #endregion

        /// <summary>
        /// Subscribe to all events to discard and not discard them
        /// </summary>
        private void SubscribePulses()
        {
            StTimerShell.NewTimer.OnArmedInputUI += new InputPulseHandler(NewTimer_OnArmedInputUI);
            StTimerShell.NewTimer.OnNotArmedInputUI += new InputPulseHandler(NewTimer_OnNotArmedInputUI);
            StTimerShell.NewTimer.OnTimeStampInputUI += new TsInputPulseHandler(NewTimer_OnTimeStampInputUI);
        }

        /// <summary>
        /// Unsubscribe to all events to discard and not discard them
        /// </summary>
        private void UnSubscribePulses()
        {
            StTimerShell.NewTimer.OnArmedInputUI -= new InputPulseHandler(NewTimer_OnArmedInputUI);
            StTimerShell.NewTimer.OnNotArmedInputUI -= new InputPulseHandler(NewTimer_OnNotArmedInputUI);
            StTimerShell.NewTimer.OnTimeStampInputUI -= new TsInputPulseHandler(NewTimer_OnTimeStampInputUI);
        }

        /// <summary>
        /// Timestamp event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="pulseInfo"></param>
        private void NewTimer_OnTimeStampInputUI(object sender, TfTsInputPulseEventArgs pulseInfo)
        {
            // Timestamp pulses print as the input id and the 24-hour day time, with no armed
            // marker.
            string text = string.Format("{0} - {1:hh:mm:ss.dcmdcm}", pulseInfo.InputID, pulseInfo.DayTimeAtPulse.As24HoursDay);
            StTimerShell.Print.Addline(text, StPrinter.PrinterColorEnum.Normal);
        }

        private void NewTimer_OnNotArmedInputUI(object sender, TfInputPulseEventArgs pulseInfo)
        {
            PrintPulse(sender, pulseInfo, false);
        }

        private void NewTimer_OnArmedInputUI(object sender, TfInputPulseEventArgs pulseInfo)
        {
            PrintPulse(sender, pulseInfo, true);
        }


        /// <summary>
        /// Armed pulses get four spaces and not-armed pulses get "NOT " before "armed", so both
        /// kinds of line end at the same width.
        /// </summary>
        private void PrintPulse(object sender, TfInputPulseEventArgs pulseInfo, bool armed)
        {
            string text = string.Format("{0} - {1:hh:mm:ss.dcmdcm} : ", pulseInfo.InputID, pulseInfo.DayTimeAtPulse.As24HoursDay);
            string sArmed = "    ";
            if (!armed)
                sArmed = "NOT ";

            text += sArmed + "armed";
            StTimerShell.Print.Addline(text, StPrinter.PrinterColorEnum.Normal);
        }
    }

    /// <summary>
    /// Holds the software simulator
    /// </summary>
    public class SimuManager : BusinessObject
    {
        private static SimuManager m_Instance;
        public static SimuManager Instance
        {
            get
            {
                // Created on first access. The simulator is built together with the instance
                // through the field initializer and can be replaced through Simulator.
                return m_Instance ?? (m_Instance = new SimuManager());
            }
        }

        internal SimulatorSW Simulator
        {
            get
            {
                return m_Simulator;
            }
            set
            {
                m_Simulator = value;
            }
        }

        public bool ViewLoaded { get; set; }

        private SimulatorSW m_Simulator = new SimulatorSW();

        public SimuManager()
        {
        }
    }

    /// <summary>
    /// Drc Access, context manager
    /// </summary>
    public class DRCAccessCompetitors : ADrcContextManager
    {
        private static DRCAccessCompetitors m_Instance;
        public static DRCAccessCompetitors Instance
        {
            get
            {
                return m_Instance ?? (m_Instance = new DRCAccessCompetitors());
            }
        }

        /// <summary>
        /// Setting CompetitorsContext to null disposes the current context, clears the name and
        /// closes the file. A fresh file object is then assigned before the name changes, because
        /// the name's change handler calls Open, which uses DrcFile. The explicit Open does nothing
        /// if the file is already open. Each registered context is then initialised against the new
        /// file.
        /// </summary>
        public void ChangeDrcFile(string newFile)
        {
            CompetitorsContext = null;
            DrcFile = new MvvmExtQuantumAQFT_COMPETITORS();
            DrcFileName.Value = newFile;
            Open();
            foreach (var ctx in DrcContexts)
            {
                ctx.Initialize(DrcFile, newFile);
                AQDebugAccess.Instance.DebugMessage(DebugCategory.Context, "Ctx.Initialize {0}", ctx.MyType);
            }
        }
        /// <summary>
        /// Runs the default constructor first, which already assigns and opens the default path,
        /// then replaces the name with fileName.
        /// </summary>
        private DRCAccessCompetitors(string fileName)
            : this()
        {
            DrcFileName.Value = fileName;
        }
        /// <summary>
        /// Private constructor, to force use of singleton
        /// </summary>
        private DRCAccessCompetitors()
        {
            // The order matters here. The file object and the change handler must exist before the
            // default path is assigned, so that assignment can open the DRCCompetitors file in the
            // swimming data folder.
            DrcFileName = new CustomDataWrapper<string>();
            DrcFile = new MvvmExtQuantumAQFT_COMPETITORS();
            DrcFileName.PropertyChanged += (sender, args) => { Open(); };
            DrcFileName.Value = Path.Combine(App.DRCSwimmingDataFolder, "DRCCompetitors");
        }

        private MvvmExtQuantumAQFT_COMPETITORS DrcFile { get; set; }
        public CustomDataWrapper<string> DrcFileName { get; private set; }

        /// <summary>
        /// Close drc object for others apps accesss
        /// </summary>
        public void Close()
        {
            // Unloads and disposes the data, then nulls DrcFile. Opening again needs a new file
            // object, as ChangeDrcFile creates.
            if (DrcFile != null)
            {
                DrcFile.Data.UnLoad();
                DrcFile.Data.Dispose();
                DrcFile = null;
            }
        }
        /// <summary>
        /// Open drc if not opened
        /// </summary>
        public void Open()
        {
            // A null or empty name returns at once. This is why clearing the name in the
            // CompetitorsContext setter does not try to open anything.
            if (string.IsNullOrEmpty(DrcFileName.Value))
                return;

            if (!DrcFile.IsOpen())
            {
                // A negative return code becomes an exception carrying that code. Zero or a
                // positive code counts as opened.
                int rc = DrcFile.Open(DrcFileName.Value, "A1_0", "A2_0", "LF#", "Competitors", true);
                if (rc < 0)
                    throw new Exception("Unable to open Drc data file Error code: " + rc);
            }
        }

        public CompetitorsContext CompetitorsContext
        {
            get
            {
                // Every read goes through GetContext with the current file object and file name.
                return GetContext<CompetitorsContext>(DrcFile, DrcFileName.Value);
            }
            set
            {
                // Only null is acted on, and assigning any other context is ignored. Clearing
                // detaches the competitors and disposes the context, then empties the name before
                // closing, so the Open called by the name handler stops at its empty-name check.
                if (value == null)
                {
                    CompetitorsContext ctx = CompetitorsContext;
                    if (ctx != null)
                    {
                        ctx.Competitors = null;
                        ctx.Dispose();
                    }

                    DrcFileName.Value = null;
                    Close();

                    DrcFile = null;
                }
            }
        }
    }
}
#pragma warning restore 1591
