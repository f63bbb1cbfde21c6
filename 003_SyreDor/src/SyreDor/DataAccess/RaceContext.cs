using System;
using System.Linq;
using System.Reflection;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using SyreDor.ViewModels;
using SyreDor.Class;

namespace SyreDor.DataAccess
{
    /// <summary>
    /// Gives the race screens access to the schedule's races and heats, and passes harness status
    /// messages to the lanes of the current heat.
    /// </summary>
    public class RaceContext : ADrcContext
    {
        private readonly int m_HarnessStatusUpdatedID;

        private AQDrcMessageList m_MyDrcMessageList;

        private MvvmExtCstScheduleOneEntryObsMapString m_ScheduleEntries;

        public RaceContext()
        {
            m_HarnessStatusUpdatedID = 0;
        }

        public override void Initialize(params object[] args)
        {
            m_ScheduleEntries = null;
            // Only args[0] is always read; with two or fewer arguments, ID and the notification
            // flag are left untouched.
            RaceFT = args[0] as MvvmExtQuantumAQFT_RACES;

            if (args.Length > 2)
            {
                ID = args[1];
                bool useMvvmNotification = (bool)args[2];
                // Set to true whatever the caller passed; the flag read from args[2] only decides
                // whether bindings are notified right away.
                UseMvvmNotification = true;
                if (!useMvvmNotification)
                {

                    // Quand le context n'utilise pas la notification mvvm alors on veut simuler le tout
                    // le systeme revient a l'etat des anciens objet, à savoir des objet qui perdure
                    // pendant toute la duree du context
                    // au lieu de faire un simple singleton, on appel le notification mpour que les 
                    // binding soit correctement fait

                    //// notificaton mpour que les binding faiot leur opérateur.
                    NotifyPropertiesChanged();
                }


                // m_HarnessStatusUpdatedID is only ever set to 0 here, so this unregister never
                // runs.
                if (m_HarnessStatusUpdatedID != 0)
                {
                    DrcApp.UnRegMess(m_HarnessStatusUpdatedID);
                }
            }
            // Registration happens only once; later calls return early while the message list
            // exists.
            RegisterMyDrcMessages(true);
        }
        #region My DRC messages

        public void RegisterMyDrcMessages(bool fRegister)
        {
            // Skip if already done
            if (fRegister && m_MyDrcMessageList != null)
                return;

            // Skip if already registered
            if (!fRegister && m_MyDrcMessageList == null)
                return;

            // Init the message list
            if (m_MyDrcMessageList == null)
            {
                m_MyDrcMessageList = new AQDrcMessageList();
            }

            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QUANTUM_HARNESS_STATUS_UPDATED.ToString(), HarnessStatusUpdated);

            // Remove the message list
            if (!fRegister)
                m_MyDrcMessageList = null;
        }

        #endregion My DRC messages

        private MvvmExtQuantumAQFT_RACES RaceFT { get; set; }
        public MvvmExtCstScheduleOneEntryObsMapString ScheduleEntries
        {
            get
            {
                // Loaded lazily and kept in RAM mirror mode; the null setter below forces a reload
                // on the next read.
                if (m_ScheduleEntries == null)
                {
                    m_ScheduleEntries = RaceFT.ScheduleEntriesMvvm;
                    m_ScheduleEntries.SetDrcDataMode(DrcDataMode.RAMMirror, true, true, true);
                    NotifyPropertiesChanged();
                }
                return m_ScheduleEntries;
            }
            set
            {
                // Only null is accepted, and it only resets the cache; any other value is ignored.
                if(value == null)
                    m_ScheduleEntries = null;
            }
        }

        // This function disconnect the object from the DRC to recover a plain C# element 
        // to notify autonomously the end of binding.
        public bool ScheduleDisconnect()
        {
            // Returns whether notification was active, so the caller knows if ScheduleConnect is
            // needed afterwards.
            bool bMVVMBinding = ScheduleEntries.IsMvvmNotificationActive;

            if (bMVVMBinding)
            {
                ScheduleEntries.SetDrcDataMode(DrcDataMode.Disconnected, false, false, false);
            }
            return bMVVMBinding;
        }
        public void ScheduleConnect()
        {
            // In order to respect the init b efforeconnect refers.
            // We save the object if needed in order to initiate the _drc if there is a need to get an acces.
            if (ScheduleEntries.IsDirty)
                ScheduleEntries.Save(DrcCommitFlags.All);

            // Now we can connect normally
            ScheduleEntries.SetDrcDataMode(DrcDataMode.RAMMirror, true, true, true);
        }

        public MvvmExtCstCompOneHeat CurrentHeat
        {
            get
            {
                return TimingEventsManager.Instance.CurrentHeat;
            }
        }

        /// <summary>
        /// Interface for the race screen 
        /// </summary>
        public string OfflineRaceID
        {
            get
            {
                // Beware there is a certain imbrication between the Ft and this property
                LapsTimingViewModel vm = Misc.GetFromDictionnary("LapsTimingViewModel") as LapsTimingViewModel;

                if (vm != null)
                {
                    // Gives an empty string, not null, when no view model is registered or no heat
                    // is being viewed.
                    if (vm.CurrentlyViewedHeat.Value != null)
                        return vm.CurrentlyViewedHeat.Value.GetRaceParent().RaceAndRoundID;
                }
                return "";
            }
        }
        public string OfflineHeatID
        {
            get
            {
                // Beware there is a certain imbrication between the Ft and this property
                LapsTimingViewModel vm = Misc.GetFromDictionnary("LapsTimingViewModel") as LapsTimingViewModel;
                if (vm != null)
                {
                    if (vm.CurrentlyViewedHeat.Value != null)
                        return vm.CurrentlyViewedHeat.Value.HeatId.Value;
                }
                return "";
            }
        }

        public bool UseMvvmNotification { get; private set; }

        public MvvmExtCstScheduleOneEntry CreateScheduleEntry(string raceAndRoundId)
        {
            // Relies on the indexer to give the entry; unlike GetOneRace, there is no key check or
            // logging.
            return ScheduleEntries[raceAndRoundId];
        }

        public MvvmExtCstCompOneHeat CreateOneHeat(string raceAndRoundId, string heatId)
        {
            // le fait de creer le heat force a rendre le binding complet sur la partir.
            MvvmExtCstCompOneHeat heat = ScheduleEntries[raceAndRoundId].Heats.CreateItem(heatId);
            heat.HeatId.Value = heatId;
            heat.ImportedFrom = "MANUAL";

            return heat;
        }

        /// <summary>
        /// Accessor for one race
        /// </summary>
        /// <param name="raceAndRoundID"> race ID</param>
        /// <returns></returns>
        public MvvmExtCstScheduleOneEntry GetOneRace(String raceAndRoundID)
        {
            try
            {
                if (ScheduleEntries.ContainsKey(raceAndRoundID))
                    return ScheduleEntries[raceAndRoundID];
                // An unknown ID is only logged, and the caller gets null instead of an exception.
                throw new Exception("Wrong RaceAndRoundID:" + raceAndRoundID);
            }
            catch (Exception e)
            {
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "RaceContext - GetOneRace : " + e.Message);
            }
            return null;
        }
        /// <summary>
        /// Assessor for one heat
        /// </summary>
        /// <param name="raceAndRoundID"> RaceAndRoundID</param>
        /// <param name="heatId"> heatId</param>
        /// <returns></returns>
        public MvvmExtCstCompOneHeat GetOneHeat(String raceAndRoundID, string heatId)
        {
            MvvmExtCstScheduleOneEntry race = GetOneRace(raceAndRoundID);
            try
            {
                // A missing race was already logged by GetOneRace, so it returns null with no
                // second message.
                if (race == null)
                    return null;
                if (race.Heats.ContainsKey(heatId))
                    return race.Heats[heatId];
                throw new Exception("Wrong HeatId:" + heatId);
            }
            catch (Exception e)
            {
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "RaceContext - GetOneHeat : " + e.Message);
            }
            return null;
        }
        private void HarnessStatusUpdated(long cmd, long par, object data, object sender)
        {
            // Only cmd values of 1 or below are passed on; larger values and the case of no
            // current heat are dropped.
            if (CurrentHeat == null || cmd > 1)
                return;

            AQDebugAccess.Instance.DebugMessage(DebugCategory.HarnessStatus, string.Format("On Message{0} {1}", GetType(), MethodBase.GetCurrentMethod().Name));
            if (CurrentHeat != null)
            {
                // ToList takes a snapshot, so the loop does not break if the lane collection
                // changes during the updates.
                foreach (MvvmExtCstCompOneLane item in CurrentHeat.LaneResults.ToList())
                {
                    item.HarnessStatusUpdated(cmd);
                }
            }
        }

        private void NotifyPropertiesChanged()
        {
            OnPropertyChanged("ScheduleEntries");
        }

        protected override void OnDispose()
        {
            // Unsubscribes before base disposal, so no harness message reaches a disposed context.
            RegisterMyDrcMessages(false);
            base.OnDispose();
        }
    }
}
