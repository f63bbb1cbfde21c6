/*
 * Drives a popup that lists timing pulses and lets the operator move pulses to another lap, then
 * reattaches each moved pulse to that lap in the events screen's current heat. Callers fill the
 * list through AddOnePulse or AddArrayOfPulse and set CurrentHeat, whose LapsInfo decides lap
 * stepping. ValidateThisPulse instead takes its heat from the EventsViewModel held in the shared
 * Misc dictionary. The selection is read from the PulseModifyView's ListView at the moment a
 * command runs, and lap commands fall back to every pulse when nothing is selected. Ok or Cancel
 * detach the command and close the popup.
 */
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SyreDor.ViewModels
{
    public class PulseModifyViewModel : ViewModelBase
    {
        /// <summary>
        /// Backs ListOfPulses. It is only appended to, so a pulse added twice appears twice.
        /// </summary>
        private readonly List<MvvmExtCstPoolEventsOnePulse> m_ListOfPulse = new List<MvvmExtCstPoolEventsOnePulse>();

        #region Public Properties
        public CustomDataWrapper<string> SetLapStr { get; set; }
        public MvvmExtCstCompOneHeat CurrentHeat { get; set; }
        public CustomDataWrapper<string> SeqIDHeader { get; set; }
        public CustomDataWrapper<string> LaneHeader { get; set; }
        public CustomDataWrapper<string> ContactHeader { get; set; }
        public CustomDataWrapper<string> SideHeader { get; set; }
        public CustomDataWrapper<string> TimeHeader { get; set; }
        public CustomDataWrapper<string> LapHeader { get; set; }
        public CustomDataWrapper<string> ArmedHeader { get; set; }
        public CustomDataWrapper<string> IsOfficialHeader { get; set; }
        public CustomDataWrapper<string> DistanceHeader { get; set; }
        public CustomDataWrapper<string> TimeOfPulseHeader { get; set; }
        /// <summary>
        /// Returns the list itself, not a copy, so later additions are visible through it.
        /// </summary>
        public IEnumerable ListOfPulses => this.m_ListOfPulse;
        public StCommand ButtonsCommand { get; private set; }
        #endregion

        #region Constructor(s)
        public PulseModifyViewModel()
        {
            // Detect if we are in design mode
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }

            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            SetLapStr = new CustomDataWrapper<string>();
            this.SeqIDHeader = new CustomDataWrapper<string>();
            this.LaneHeader = new CustomDataWrapper<string>();
            this.ContactHeader = new CustomDataWrapper<string>();
            this.SideHeader = new CustomDataWrapper<string>();
            this.TimeHeader = new CustomDataWrapper<string>();
            this.LapHeader = new CustomDataWrapper<string>();
            this.ArmedHeader = new CustomDataWrapper<string>();
            this.IsOfficialHeader = new CustomDataWrapper<string>();
            this.DistanceHeader = new CustomDataWrapper<string>();
            this.TimeOfPulseHeader = new CustomDataWrapper<string>();

            // Default text for LapSet. It is parsed as an integer and passed to
            // GetLapInfoFromDistance.
            SetLapStr.Value = "1";

            // Headers are translated once here and are not refreshed later.
            InitializesHeaders();

            this.ButtonsCommand = new StCommand { CanExecuteDelegate = CanOnButtons, ExecuteDelegate = OnButtons };
        }
        #endregion

        #region ButtonsCommand
        /// <summary>
        /// Every button is enabled except Validate, which needs exactly one selected row; rows are
        /// counted without the fallback to all rows. For example, zero selected returns false, one
        /// returns true, and the loop returns false as soon as it reaches a second.
        /// </summary>
        private bool CanOnButtons(object o)
        {
            string ox = o as string;

            switch (ox)
            {
                case "Ok":
                    return true;
                case "Cancel":
                    return true;
                case "Validate":
                    var nbRowSelected = 0;
                    foreach (var obj in GetSelectedPulses(false))
                    {
                        ++nbRowSelected;
                        if (nbRowSelected > 1)
                        {
                            // Can't have more that one row selected !!!
                            return false;
                        }
                    }
                    if (nbRowSelected == 0)
                    {
                        return false;
                    }
                    return true;
            }
            return true;

        }

        private void OnButtons(object o)
        {
            string ox = o as string;
            Class.AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, ox);

            switch (ox)
            {
                // Steps each selected pulse (or every pulse when none is selected) to the previous
                // lap on its own side, counting by LapNbForSide, and then revalidates it. For
                // example, a pulse on its side's first lap has no previous lap and is set to lap
                // 0.
                case "LapMinusOne":
                    if (this.CurrentHeat != null)
                    {
                        foreach (var obj in GetSelectedPulses())
                        {
                            var myTmpOneLapInfo = this.CurrentHeat.LapsInfo.GetLapInfo(obj.Lap.Value);
                            if (myTmpOneLapInfo != null)
                            {
                                // Find the previous lap for this same lane
                                myTmpOneLapInfo = this.CurrentHeat.LapsInfo.GetPrevLapForMySide(obj.HaSide.Value, myTmpOneLapInfo.LapNbForSide);
                                if (myTmpOneLapInfo != null)
                                {
                                    obj.Lap.Value = myTmpOneLapInfo.Lap;
                                    obj.UpdatePartialMembers(this.CurrentHeat);
                                }
                                else
                                {
                                    obj.Lap.Value = 0;
                                }
                                obj.UpdatePartialMembers(this.CurrentHeat);
                                this.ValidateThisPulse(obj);
                            }
                            else
                            {
                                // Find the last lap for this same lane
                                myTmpOneLapInfo = this.CurrentHeat.LapsInfo.GetLastLapForSide(obj.HaSide.Value);
                                if (myTmpOneLapInfo != null)
                                {
                                    obj.Lap.Value = myTmpOneLapInfo.Lap;
                                    obj.UpdatePartialMembers(this.CurrentHeat);
                                }
                                else
                                {
                                    obj.Lap.Value = 0;
                                }
                                obj.UpdatePartialMembers(this.CurrentHeat);
                                this.ValidateThisPulse(obj);
                            }
                        }
                    }
                    break;
                // Steps to the next lap on the same side. At the side's last lap the value stays
                // unchanged but the pulse is still revalidated, and a pulse whose lap is not in
                // LapsInfo is skipped entirely.
                case "LapPlusOne":
                    if (this.CurrentHeat != null)
                    {
                        foreach (var obj in GetSelectedPulses())
                        {
                            var myTmpOneLapInfo = this.CurrentHeat.LapsInfo.GetLapInfo(obj.Lap.Value);
                            if (myTmpOneLapInfo != null)
                            {
                                // Find the next lap for this same lane
                                myTmpOneLapInfo = this.CurrentHeat.LapsInfo.GetNextLapForMySide(obj.HaSide.Value, myTmpOneLapInfo.LapNbForSide);
                                if (myTmpOneLapInfo != null)
                                {
                                    obj.Lap.Value = myTmpOneLapInfo.Lap;
                                    obj.UpdatePartialMembers(this.CurrentHeat);
                                }
                                this.ValidateThisPulse(obj);
                            }
                        }
                    }
                    break;
                // The lookup depends only on the parsed number, so every affected pulse gets the
                // same lap. Text that does not parse does nothing. A number with no matching lap
                // leaves the laps unchanged but still revalidates each pulse.
                case "LapSet":
                    if (this.CurrentHeat != null)
                    {
                        var myDistValue = 0;
                        if (Int32.TryParse(SetLapStr.Value, out myDistValue))
                        {
                            foreach (var obj in GetSelectedPulses())
                            {
                                var myTmpOneLapInfo = this.CurrentHeat.LapsInfo.GetLapInfoFromDistance(myDistValue);
                                if (myTmpOneLapInfo != null)
                                {
                                    obj.Lap.Value = myTmpOneLapInfo.Lap;
                                    obj.UpdatePartialMembers(this.CurrentHeat);
                                }
                                this.ValidateThisPulse(obj);
                            }
                        }
                    }
                    break;
                case "Validate":
                    // CanOnButtons allows this only with exactly one selected row, so
                    // FirstOrDefault returns that row without the select-all fallback.
                    var myPulse = GetSelectedPulses(false).FirstOrDefault();
                    this.ValidateThisPulse(myPulse);
                    break;
                case "Ok":
                    // Ok and Cancel behave identically. Clearing both delegates before closing
                    // detaches the command from this instance's methods.
                    this.ButtonsCommand.CanExecuteDelegate = null;
                    this.ButtonsCommand.ExecuteDelegate = null;
                    Class.AQPopupsAccess.Instance.CloseMyself(this);
                    break;
                case "Cancel":
                    this.ButtonsCommand.CanExecuteDelegate = null;
                    this.ButtonsCommand.ExecuteDelegate = null;
                    Class.AQPopupsAccess.Instance.CloseMyself(this);
                    break;
            }
        }
        #endregion

        #region ValidateThisPulse
        /// <summary>
        /// Moves the pulse's sequence ID onto its current lap. First, every lap time in the pulse's
        /// lane that holds this SeqID is reset to 0. Then the lap whose number matches pulse.Lap
        /// receives the ID through the method for its contact type. If the view model, timing
        /// event, heat or lane is missing, nothing changes. If the lap is missing, for example lap
        /// 0, the ID is only cleared.
        /// </summary>
        private void ValidateThisPulse(MvvmExtCstPoolEventsOnePulse pulse)
        {
            var myEventsViewModel = Misc.GetFromDictionnary("EventsViewModel") as EventsViewModel;
            if (myEventsViewModel == null)
            {
                return;
            }

            var myTimingEvents = myEventsViewModel.GetMyTimingEvent();
            if (myTimingEvents == null)
            {
                return;
            }

            // This is the heat held by the timing event, not this.CurrentHeat, which drives the
            // lap stepping.
            var myCurrentHeat = myTimingEvents.m_CurrentHeat;
            if (myCurrentHeat == null)
            {
                return;
            }

            // Lanes are matched by lane number only, and the first match is used.
            var myOneLane = myCurrentHeat.LaneResults.FirstOrDefault(ll => ll.Lane.Value == pulse.Lane.Value);
            if (myOneLane == null)
            {
                return;
            }
            foreach (var lap in myOneLane.Laps.ToList())
            {
                foreach (var obj in lap.Time.ToList())
                {
                    if (obj.Item.Value == pulse.SeqID.Value)
                    {
                        obj.Item.Value = 0;
                    }
                }
            }

            var myOneLap = myOneLane.Laps.FirstOrDefault(llap => llap.Lap.Value == pulse.Lap.Value);
            if (myOneLap == null)
            {
                return;
            }

            // Contact types other than touchpad, platform and B1 to B3 receive no lap after the
            // clear above.
            switch (pulse.ContactType.Value)
            {
                case Contact.TouchPad:
                    myOneLap.ChangedTouchpad((int)pulse.SeqID.Value);
                    break;
                case Contact.Platform:
                    myOneLap.ChangedPlatform((int)pulse.SeqID.Value);
                    break;
                case Contact.B1:
                case Contact.B2:
                case Contact.B3:
                    myOneLap.ChangedBx((int)pulse.SeqID.Value, pulse.ContactType.Value);
                    break;
            }
        }
        #endregion

        #region AddOnePulse
        public void AddOnePulse(MvvmExtCstPoolEventsOnePulse pulse)
        {
            this.m_ListOfPulse.Add(pulse);
        }
        #endregion

        #region AddArrayOfPulse
        /// <summary>
        /// Appends in the given order and keeps duplicates.
        /// </summary>
        public void AddArrayOfPulse(IEnumerable<MvvmExtCstPoolEventsOnePulse> ar)
        {
            this.m_ListOfPulse.AddRange(ar);
        }
        #endregion

        private void InitializesHeaders()
        {
            // Each header takes the translation for its key; the second argument is the default
            // text passed with the key.
            SeqIDHeader.Value = TranslateProvider.GetTranslation("EventsView_SeqIdHeader_TX", "SeqID");
            LaneHeader.Value = TranslateProvider.GetTranslation("EventsView_LaneHeader_TX", "Lane");
            ContactHeader.Value = TranslateProvider.GetTranslation("EventsView_ContactHeader_TX", "Contact");
            SideHeader.Value = TranslateProvider.GetTranslation("EventsView_SideHeader_TX", "Side");
            TimeHeader.Value = TranslateProvider.GetTranslation("EventsView_TimeHeader_TX", "Time");
            LapHeader.Value = TranslateProvider.GetTranslation("EventsView_LapHeader_TX", "Lap");
            ArmedHeader.Value = TranslateProvider.GetTranslation("EventsView_ArmedHeader_TX", "Armed");
            IsOfficialHeader.Value = TranslateProvider.GetTranslation("EventsView_IsOfficialHeader_TX", "Off.");
            DistanceHeader.Value = TranslateProvider.GetTranslation("EventsView_DistanceHeader_TX", "Dist.");
            TimeOfPulseHeader.Value = TranslateProvider.GetTranslation("EventsView_TimeOfPulseHeader_TX", "DayTime");
        }

        /// <summary>
        /// Get the selected pulses.
        /// If no pulses are selected, get all pulses.
        /// </summary>
        private IEnumerable<MvvmExtCstPoolEventsOnePulse> GetSelectedPulses(bool fReturnAllIfNoneSelected = true)
        {
            // A new list is built on every call, so callers iterate a snapshot of the selection
            // rather than the ListView's own collection.
            var myListOfPulses = new List<MvvmExtCstPoolEventsOnePulse>();
            var myPulseModifyView = Misc.GetFromDictionnary("PulseModifyView") as Views.PulseModifyView;
            if (myPulseModifyView == null)
            {
                // Without a registered view the result is empty: lap commands do nothing and
                // Validate stays disabled.
                return myListOfPulses;
            }
            if (myPulseModifyView.ListView.SelectedItems.Count > 0)
            {
                // For example, with rows A, B and C and only B selected, only B is returned. With
                // nothing selected, A, B and C come back unless the caller passed false.
                myListOfPulses.AddRange(myPulseModifyView.ListView.SelectedItems.Cast<object>().Select(item => item as MvvmExtCstPoolEventsOnePulse));
            }
            else if (fReturnAllIfNoneSelected)
            {
                myListOfPulses.AddRange(myPulseModifyView.ListView.Items.Cast<object>().Select(item => item as MvvmExtCstPoolEventsOnePulse));
            }

            return myListOfPulses;
        }
    }
}
