/*
 * Backs the form that adds or edits one race in the schedule held by the shared race context. A
 * new instance starts in add mode, with the current date and time and a race name one above the
 * highest numeric race id. Calling OnNewRaceWindowOpen with an existing entry loads its fields and
 * switches to edit mode. The Ok command writes the form into the entry stored under "name-round",
 * moving the entry when that key changed, then saves and closes the popup. Cancel asks the
 * schedule entries to cancel instead. Both paths clear the command's delegates before the popup
 * closes itself.
 */
using System;
using System.Linq;
using System.Reflection;
using DradeZa.Wpf.Framework.ViewModel;
using System.ComponentModel;
using SyreDor.DataAccess;
using SyreDor.Class;
using DradeZa.Wpf.Framework.Services;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Wpf.Framework.Commanding;

namespace SyreDor.ViewModels
{
    public class AddRaceFormViewModel : ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Key of the entry being edited, built as name, dash, round id. An empty string marks add
        /// mode, and OnButtons uses that to skip the copy and removal steps.
        /// </summary>
        private string PreviousRaceId;
        private RaceContext m_RaceContext;
        /// <summary>
        /// Stays true until OnNewRaceWindowOpen runs. Decides whether Ok assigns a new sort id or
        /// restores PreviousSortId.
        /// </summary>
        private bool IsNewRace;
        private int PreviousSortId;
        public AddRaceFormViewModel()
        {
            // In the designer the constructor returns early, so the wrappers and the command stay
            // null.
            if (DesignModeHelper.IsInDesignModeStatic)
                return;
            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            SelectedDistance = new CustomDataWrapper<int>();
            SelectedRound = new CustomDataWrapper<int>();
            SelectedCategory = new CustomDataWrapper<int>();
            SelectedStyle = new CustomDataWrapper<int>();
            IsStartInWater = new CustomDataWrapper<bool>();
            SplitTimesWithButtonsOnly = new CustomDataWrapper<bool>();
            Name = new CustomDataWrapper<string>();
            Date = new CustomDataWrapper<string>();
            Time = new CustomDataWrapper<string>();
            PrintTitle = new CustomDataWrapper<string>();
            ScbTitle = new CustomDataWrapper<string>();

            Date.Value = DateTime.Now.ToShortDateString();
            Time.Value = DateTime.Now.ToLongTimeString();
            PreviousRaceId = "";

            SelectedDistance.Value = 0;
            SelectedRound.Value = 0;
            SelectedCategory.Value = 0;
            SelectedStyle.Value = 0;
            // Proposes the next race name. With race ids 3 and 7 the name becomes "8"; with an
            // empty schedule it becomes "1".
            int iLastId = 0;
            if (RaceContext.ScheduleEntries.Count > 0)
                iLastId = (int)RaceContext.ScheduleEntries.Max(p => p.RaceIdAsInt);
            Name.Value = (++iLastId).ToString();

            ButtonsCommand = new StCommand
            {
                CanExecuteDelegate = c => true,
                ExecuteDelegate = OnButtons,
            };
            IsNewRace = true;
        }

        public RaceContext RaceContext
        {
            // Fetched once and cached, so a later reassignment of the shared RaceContext is not
            // picked up by this instance.
            get { return m_RaceContext ?? (m_RaceContext = DRCAccessRace.Instance.RaceContext); }
        }
        public object Rounds
        {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Rounds; }
        }
        public object Categories
        {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Categories; }
        }
        public object Distances
        {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Distances; }
        }
        public object Styles
        {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.Styles; }
        }
        public CustomDataWrapper<int> SelectedDistance { get; private set; }
        public CustomDataWrapper<int> SelectedRound { get; private set; }
        public CustomDataWrapper<int> SelectedCategory { get; private set; }
        public CustomDataWrapper<int> SelectedStyle { get; private set; }
        public CustomDataWrapper<string> Name { get; private set; }
        public CustomDataWrapper<string> Date { get; private set; }
        public CustomDataWrapper<string> Time { get; private set; }
        public CustomDataWrapper<string> PrintTitle { get; private set; }
        public CustomDataWrapper<string> ScbTitle { get; private set; }
        public CustomDataWrapper<bool> IsStartInWater { get; private set; }
        public CustomDataWrapper<bool> SplitTimesWithButtonsOnly { get; private set; }
        public StCommand ButtonsCommand { get; private set; }

        /// <summary>
        /// Meant to be called after construction, when an existing race is edited. It overwrites
        /// every default set by ExtendedConstructor and keeps the old key and sort id for
        /// OnButtons.
        /// </summary>
        public void OnNewRaceWindowOpen(DradeZa.Drc.Data.QuantumAQ.MvvmExtCstScheduleOneEntry RaceToEdit)
        {
            Time.Value = RaceToEdit.Time.Value;
            Date.Value = RaceToEdit.Date.Value;
            PrintTitle.Value = RaceToEdit.TitlePrint.Value;
            ScbTitle.Value = RaceToEdit.TitleScb.Value;
            SelectedDistance.Value = (int)RaceToEdit.DistanceId.Value;
            SelectedRound.Value = (int)RaceToEdit.RoundId.Value;
            SelectedCategory.Value = (int)RaceToEdit.CategoryId.Value;
            SelectedStyle.Value = (int)RaceToEdit.StyleId.Value;
            Name.Value = RaceToEdit.RaceId.Value;
            PreviousSortId = RaceToEdit.SortId.Value;
            PreviousRaceId = RaceToEdit.RaceAndRoundID;
            IsStartInWater.Value = RaceToEdit.IsStartInWater;
            SplitTimesWithButtonsOnly.Value = RaceToEdit.TPDisabledForSplits;
            IsNewRace = false;
        }

        private void OnButtons(object o)
        {
            // A parameter that is not a string becomes null and matches neither branch, so only
            // the log line runs.
            var s = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, s);
            if (s == "Ok")
            {
                // Looked up by the key built from the current name and round. A changed name or
                // round gives a different key from the one being edited: when no race stands there,
                // the entry, heats included, is copied there first; a race already there keeps its
                // heats and only its fields are overwritten.
                if (PreviousRaceId != "" && PreviousRaceId != Name.Value + "-" + SelectedRound.Value.ToString()
                    && !RaceContext.ScheduleEntries.ContainsKey(Name.Value + "-" + SelectedRound.Value.ToString()))
                    RaceContext.ScheduleEntries.CopyTo(PreviousRaceId, Name.Value + "-" + SelectedRound.Value.ToString());
                // In add mode nothing is copied first, so the entry comes straight from the
                // indexer under the new key.
                DradeZa.Drc.Data.QuantumAQ.MvvmExtCstScheduleOneEntry curRace = RaceContext.ScheduleEntries[Name.Value + "-" + SelectedRound.Value.ToString()];

                curRace.Time.Value = Time.Value;
                curRace.Date.Value = Date.Value;
                curRace.TitleScb.Value = ScbTitle.Value;
                curRace.TitlePrint.Value = PrintTitle.Value;
                curRace.DistanceId.Value = SelectedDistance.Value;
                curRace.RoundId.Value = SelectedRound.Value;
                curRace.CategoryId.Value = SelectedCategory.Value;
                curRace.StyleId.Value = SelectedStyle.Value;
                curRace.RaceId.Value = Name.Value;
                curRace.IsStartInWater = IsStartInWater.Value;
                curRace.TPDisabledForSplits = SplitTimesWithButtonsOnly.Value;
                // Removal runs only after the fields are written under the new key, so the old key
                // is dropped once its data has a home. An edit that keeps name and round keeps the
                // entry in place.
                if (PreviousRaceId != "")
                {
                    if (PreviousRaceId != Name.Value + "-" + SelectedRound.Value.ToString())
                        RaceContext.ScheduleEntries.Remove(PreviousRaceId);
                }
                // A new race gets the current entry count as its sort id, so with 5 entries it
                // gets 5. An edited race keeps its former sort id.
                if (IsNewRace)
                    curRace.SortId.Value = RaceContext.ScheduleEntries.Count;
                else
                    curRace.SortId.Value = PreviousSortId;

                // Save runs before ResetUI and before the command is torn down, so the commit
                // happens while the popup is still open.
                RaceContext.ScheduleEntries.Save();
                RaceContext.ScheduleEntries.ResetUI();
                ButtonsCommand.CanExecuteDelegate = null;
                ButtonsCommand.ExecuteDelegate = null;
                AQPopupsAccess.Instance.CloseMyself(this);

            }
            else if (s == "Cancel")
            {
                // Takes the same teardown path as Ok, but runs Cancel(true) instead of Save and
                // ResetUI.
                RaceContext.ScheduleEntries.Cancel(true);
                ButtonsCommand.CanExecuteDelegate = null;
                ButtonsCommand.ExecuteDelegate = null;
                AQPopupsAccess.Instance.CloseMyself(this);

            }
        }
    }
}
