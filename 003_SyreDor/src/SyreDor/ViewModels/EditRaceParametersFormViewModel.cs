/*
 * Backs a popup for editing the current meet's race timing parameters: start arm time, arm time,
 * the no-splits flag and the race distance. The constructor loads these values from the meet's
 * global context and saves a copy of each in private fields. ButtonsCommand, given "ApplyParams"
 * or "CancelParams", compares the bound wrappers against those copies. Apply writes only the
 * changed timing values back for the current pool length, saves when the parameters are dirty, and
 * raises DistanceChanged for a new distance. Cancel restores the copies, and both paths null the
 * command delegates and close the popup.
 */
using System;
using System.ComponentModel;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.Class;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Wpf.Framework.ViewModel;
using DradeZa.Wpf.Framework.Commanding;
using System.Collections.ObjectModel;
using System.Reflection;
using SyreDor.DataAccess;
using SyreDor.Events;
using DradeZa.Quantum.UILib.Helpers;

namespace SyreDor.ViewModels
{
    public class EditRaceParametersFormViewModel : ViewModelBase, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// In the designer the constructor returns at once, so the wrappers and the command stay
        /// null and no meet globals are read.
        /// </summary>
        public EditRaceParametersFormViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            this.ButtonsCommand = new StCommand { CanExecuteDelegate = CanOnButtons, ExecuteDelegate = OnButtons };
            this.StartArmTime = new CustomDataWrapper<int>();
            this.ArmTime = new CustomDataWrapper<int>();
            this.RaceDistances = new ObservableCollection<MvvmExtCstDistance>();
            this.SelectedDistance = new CustomDataWrapper<MvvmExtCstDistance>();
            this.EnableDistanceChange = new CustomDataWrapper<bool>();
            // Starts false and only ApplyChanges ever sets it, to true, so after the popup closes
            // it tells whether a different distance was chosen.
            this.DistanceChanged = new CustomDataWrapper<bool> { Value = false};
            this.NoSplits = new CustomDataWrapper<bool>();
            // FillParamsList runs last because it writes into the wrappers created just above.
            FillParamsList();
        }
        #endregion

        #region Properties
        public CustomDataWrapper<int> StartArmTime { get; set; }
        public CustomDataWrapper<int> ArmTime { get; set; }
        public ObservableCollection<MvvmExtCstDistance> RaceDistances { get; set; }
        public CustomDataWrapper<MvvmExtCstDistance> SelectedDistance { get; set; }
        public CustomDataWrapper<bool> EnableDistanceChange { get; set; }
        public CustomDataWrapper<bool> DistanceChanged { get; set; }
        public CustomDataWrapper<bool> NoSplits { get; set; }
        /// <summary>
        /// Each read goes through the DRCAccessGlobals singleton, so it reflects whichever meet
        /// context is current at that moment, not one captured at construction.
        /// </summary>
        public GlobalsContext CurrentMeetGlobalsCtx
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            }
        }
        public Object Distances
        {
            get
            {
                return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances;
            }
        }
        /// <summary>
        /// False when the pool configuration reports IsTP on either the right or the left side;
        /// true only when neither side does.
        /// </summary>
        public bool ShowNoSplit
        {
            get
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.IsTP(HASide.Right) || CurrentMeetGlobalsCtx.PoolConfig.IsTP(HASide.Left))
                    return false;
                else
                    return true;
            }
        }
               #endregion

        #region Commands
        public StCommand ButtonsCommand { get; private set; }
        #endregion

        #region Private methods

        /// <summary>
        /// Picks the 25 m or 50 m timing fields by pool length: exactly 25 uses the 25 m pair, and
        /// any other length uses the 50 m pair.
        /// </summary>
        private void FillParamsList() 
        {
            // fill start and arm time params
            if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
            {
                StartArmTime.Value = CurrentMeetGlobalsCtx.TimingParams.StartArmTime25m;
                ArmTime.Value = CurrentMeetGlobalsCtx.TimingParams.ArmTime25m;
            }
            else
            {
                StartArmTime.Value = CurrentMeetGlobalsCtx.TimingParams.StartArmTime50m;
                ArmTime.Value = CurrentMeetGlobalsCtx.TimingParams.ArmTime50m;
            }
            
            // fill current distance
            TimingEvents tce = TimingEventsManager.Instance.OnRaceTimingEvents;
            // With no on-race timing events or no current heat, SelectedDistance is not set here.
            if ((tce != null) && (tce.m_CurrentHeat != null))
            {
                // Looks up the distance by the DistanceId of the current heat's race parent, cast
                // to ulong for use as the Distances key.
                MvvmExtCstDistance selectedDistance = CurrentMeetGlobalsCtx.Distances[(ulong)tce.m_CurrentHeat.GetRaceParent().DistanceId.Value];
                SelectedDistance.Value = selectedDistance;
            }

            // fill NoSplit value
            NoSplits.Value = CurrentMeetGlobalsCtx.TimingParams.NoSplitsWhenNoTP;

            // save Temporary values
            m_StartArmTimeTemp = StartArmTime.Value;
            // These copies are the baseline for AnyParamChanged, ApplyChanges and CancelChanges;
            // they are taken once, after every wrapper has been filled.
            m_ArmTimeTemp = ArmTime.Value;
            m_DistanceTemp = SelectedDistance.Value;
            m_NoSplit = NoSplits.Value;
        }
        /// <summary>
        /// True as soon as any of the four bound values differs from its copy; CanOnButtons uses it
        /// to enable "ApplyParams".
        /// </summary>
        private bool AnyParamChanged()
        {
            if ((m_StartArmTimeTemp != StartArmTime.Value) 
                || (m_ArmTimeTemp != ArmTime.Value)
                || (m_DistanceTemp != SelectedDistance.Value)
                || (m_NoSplit != NoSplits.Value)
                )
                return true;
            else
                return false;
        }
        /// <summary>
        /// Writes back only the fields whose value differs from its copy, choosing the 25 m or 50 m
        /// field by the same pool length test as FillParamsList. Example: in a 50 m pool, changing
        /// only ArmTime sets ArmTime50m and leaves StartArmTime50m as it was.
        /// </summary>
        private void ApplyChanges()
        {
            // apply start and arm time params
            if (m_StartArmTimeTemp != StartArmTime.Value)
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
                    CurrentMeetGlobalsCtx.TimingParams.StartArmTime25m = StartArmTime.Value;
                else
                    CurrentMeetGlobalsCtx.TimingParams.StartArmTime50m = StartArmTime.Value;
            }
            if (m_ArmTimeTemp != ArmTime.Value)
            {
                if (CurrentMeetGlobalsCtx.PoolConfig.GetPoolLength() == 25)
                    CurrentMeetGlobalsCtx.TimingParams.ArmTime25m = ArmTime.Value;
                else
                    CurrentMeetGlobalsCtx.TimingParams.ArmTime50m = ArmTime.Value;
            }

            // apply distances params
            if (m_DistanceTemp != SelectedDistance.Value)
            {
                // The distance itself is not written into the timing parameters; only the
                // DistanceChanged flag is raised.
                DistanceChanged.Value = true;
            }

            // apply NoSplit params
            if (m_NoSplit != NoSplits.Value)
            {
                CurrentMeetGlobalsCtx.TimingParams.NoSplitsWhenNoTP = NoSplits.Value;
            }
            // Save runs only when the parameter set reports itself dirty.
            if (CurrentMeetGlobalsCtx.Params.IsDirty)
                CurrentMeetGlobalsCtx.Params.Save(DrcCommitFlags.NotifyMessageOrDirtyChanged);
        }
        /// <summary>
        /// Puts start arm time, arm time and distance back to the values copied in FillParamsList.
        /// </summary>
        private void CancelChanges()
        {
            StartArmTime.Value = m_StartArmTimeTemp;
            ArmTime.Value = m_ArmTimeTemp;
            SelectedDistance.Value = m_DistanceTemp;
        }

        /// <summary>
        /// Only "ApplyParams" is gated, by AnyParamChanged; any other parameter, including null
        /// from a non-string argument, can always execute.
        /// </summary>
        private bool CanOnButtons(object o)
        {
            var params_ = o as string;
            switch (params_)
            {
                case "ApplyParams":
                    {
                        if (AnyParamChanged() == true)
                            return true;
                        else
                            return false;
                    }
            }
            return true;
        }
        private void OnButtons(object o)
        {
            // A non-string argument becomes null and matches no case, so only the log line runs.
            var params_ = o as string;
            AQDebugAccess.Instance.TimerLogMessage(
                "Cmd VM:{0} M:{1} Prm:{2}",
                GetType().Name,
                MethodBase.GetCurrentMethod().Name,
                params_
            );
            switch (params_)
            {
                case "ApplyParams":
                    {
                        // clear local commands
                        this.ButtonsCommand.CanExecuteDelegate = null;
                        // Both delegates are set to null before the popup closes, on apply as on
                        // cancel.
                        this.ButtonsCommand.ExecuteDelegate    = null;

                        AQPopupsAccess.Instance.CloseMyself(this);
                        // Apply runs after CloseMyself and compares this instance's wrappers
                        // against its copied fields.
                        ApplyChanges();
                        break;
                    }
                case "CancelParams":
                    {
                        // Values are restored before the delegates are cleared and the popup is
                        // closed.
                        CancelChanges();

                        // clear local commands
                        this.ButtonsCommand.CanExecuteDelegate = null;
                        this.ButtonsCommand.ExecuteDelegate    = null;

                        AQPopupsAccess.Instance.CloseMyself(this);
                        break;
                    }
            }

        }

        #endregion

        #region Private fields
        /// <summary>
        /// Copy fields set once in FillParamsList; nothing else in this class writes them.
        /// </summary>
        private int m_StartArmTimeTemp;
        private int m_ArmTimeTemp;
        private MvvmExtCstDistance m_DistanceTemp;
        private bool m_NoSplit ;
        #endregion

    }
}
