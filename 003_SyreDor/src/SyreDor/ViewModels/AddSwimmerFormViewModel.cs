/*
 * Backs a popup that lists the meet's competitors, filters them by up to three semicolon-separated
 * search terms, and lets the user add, delete, save or cancel changes and place a chosen
 * competitor into a relay slot of a heat's start list. The data-bound values live in wrapper
 * objects created in ExtendedConstructor. FillCompetitorsList rebuilds FilteredCompetitors from
 * the competitor store whenever the filter changes, and after Cancel, Delete or Add, and it resets
 * SelectedCompetitorIndex. Every button and accelerator goes through ButtonsCommand with a string
 * parameter: CanOnButtons decides enablement from the store's dirty state and the selection, and
 * OnButtons performs the action. The competitor store and the globals are read from singleton
 * accessors on each access.
 */
using DradeZa.Quantum.UILib.Helpers;
using SyreDor.Class;
using SyreDor.DataAccess;

using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace SyreDor.ViewModels
{
    public class AddSwimmerFormViewModel : DradeZa.Wpf.Framework.ViewModel.ViewModelBase, INotifyPropertyChanged
    {
        /// <summary>
        /// Filled on the first read of RaceContext and then reused.
        /// </summary>
        private RaceContext m_RaceContext;
        /// <summary>
        /// FillCompetitorsList clears and refills this same instance in place rather than replacing
        /// it.
        /// </summary>
        private ObservableCollection<MvvmExtCstCompetitor> m_FilteredCompetitors;

        #region Helpers

        /// <summary>
        /// Reading always gives null. Assigning a competitor moves SelectedCompetitorIndex to its
        /// position in the filtered list, or to -1 when IndexOf finds no match.
        /// </summary>
        public MvvmExtCstCompetitor InitialSelectedComp
        {
            get { return null; }
            set { SelectedCompetitorIndex.Value = m_FilteredCompetitors.IndexOf(value); }
        }

        public ObservableCollection<MvvmExtCstCompetitor> FilteredCompetitors
        {
            get { return m_FilteredCompetitors; }
            set { m_FilteredCompetitors = value; }
        }

        /// <summary>
        /// Start-list entry whose RelayGroup and RelayLane choose the lane and relay slot that
        /// AddToStartList fills.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<OneCompetitor> SelectedCompInList
        {
            get;
            private set;
        }

        /// <summary>
        /// Selected row in FilteredCompetitors, where -1 means no selection. CanOnButtons disables
        /// AddToStartList and Delete while it is -1.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> SelectedCompetitorIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// The competitor that AddToStartList and Delete act on. It is only read in this class, and
        /// its public setter lets it be assigned from outside.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<MvvmExtCstCompetitor> SelectedCompetitor
        {
            get;
            set;
        }

        /// <summary>
        /// Set to the meet's first category at construction when any categories exist.
        /// </summary>
        private DradeZa.Drc.DataDirectAcces.CustomDataWrapper<MvvmExtCstCategory> SelectedCategory
        {
            get;
            set;
        }

        /// <summary>
        /// Heat whose pool configuration, lanes and competitor list AddToStartList uses.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<MvvmExtCstCompOneHeat> SelectedHeat
        {
            get;
            private set;
        }

        /// <summary>
        /// Position in the heat's competitor list. AddToStartList advances it after each placement,
        /// so consecutive adds fill consecutive entries.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int> SelectedCompInListIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Pulsed by the Search action.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool> IsSearchTextFocused
        {
            get;
            set;
        }

        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> FullNameHeader
        {
            get;
            private set;
        }

        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> ScbNameHeader
        {
            get;
            private set;
        }

        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> BirhtYearHeader
        {
            get;
            private set;
        }

        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> CategoryHeader
        {
            get;
            private set;
        }

        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> NationalityHeader
        {
            get;
            private set;
        }

        /// <summary>
        /// Search input. It starts as an empty string, so the Length test in FillCompetitorsList
        /// shows all competitors, and a handler attached in ExtendedConstructor refills the list on
        /// every PropertyChanged.
        /// </summary>
        public DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string> FilterText
        {
            get;
            private set;
        }


        /// <summary>
        /// Read from the singleton on every access, so it reflects whatever context the accessor
        /// holds at that moment.
        /// </summary>
        public CompetitorsContext CompetitorsContext
        {
            get { return SyreDor.DataAccess.DRCAccessCompetitors.Instance.CompetitorsContext; }
        }

        public GlobalsContext CurrentMeetGlobalsCtx
        {
            get { return SyreDor.DataAccess.DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; }
        }

        /// <summary>
        /// After the first read, this instance keeps returning the cached context.
        /// </summary>
        public RaceContext RaceContext
        {
            get { return m_RaceContext ?? (m_RaceContext = SyreDor.DataAccess.DRCAccessRace.Instance.RaceContext); }
        }


        /// <summary>
        /// One command for all buttons; the parameter string selects the case in CanOnButtons and
        /// OnButtons.
        /// </summary>
        public DradeZa.Wpf.Framework.Commanding.StCommand ButtonsCommand
        {
            get;
            private set;
        }


        #endregion

        #region Constructor

        /// <summary>
        /// In design mode the constructor returns before any wrapper is created, so every wrapper
        /// property stays null there.
        /// </summary>
        public AddSwimmerFormViewModel()
        {
            // DO NOT REMOVE FOR DESIGN MODE
            if (DradeZa.Quantum.UILib.Helpers.DesignModeHelper.IsInDesignModeStatic)
                return;

            ExtendedConstructor();
        }

        /// <summary>
        /// Every wrapper must exist before FillCompetitorsList runs, because that method reads
        /// FilterText and writes SelectedCompetitorIndex.
        /// </summary>
        private void ExtendedConstructor()
        {
            SelectedCompetitorIndex = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int>();
            SelectedCompetitorIndex.Value = -1;
            SelectedCompetitor = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<MvvmExtCstCompetitor>();
            SelectedCategory = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<MvvmExtCstCategory>();
            SelectedHeat = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<MvvmExtCstCompOneHeat>();
            SelectedCompInList = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<OneCompetitor>();
            SelectedCompInListIndex = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<int>();
            IsSearchTextFocused = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<bool>();
            FilterText = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string>() { Value = "" };
            FullNameHeader = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string>();
            ScbNameHeader = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string>();
            BirhtYearHeader = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string>();
            CategoryHeader = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string>();
            NationalityHeader = new DradeZa.Drc.DataDirectAcces.CustomDataWrapper<string>();

            m_FilteredCompetitors = new ObservableCollection<MvvmExtCstCompetitor>();
            // When the meet has no categories, SelectedCategory.Value keeps its default.
            if (CurrentMeetGlobalsCtx.Categories.Count > 0)
                SelectedCategory.Value = CurrentMeetGlobalsCtx.Categories.FirstOrDefault();

            ButtonsCommand = new DradeZa.Wpf.Framework.Commanding.StCommand()
            {
                CanExecuteDelegate = CanOnButtons,
                ExecuteDelegate = OnButtons
            };

            // Any PropertyChanged from FilterText rebuilds the filtered list.
            FilterText.PropertyChanged += (s, a) =>
            {
                FillCompetitorsList();
            };

            UpdateHeaderNames();

            FillCompetitorsList();
            // Registers this view model's keyboard accelerators; the Close action removes them
            // again.
            AQKeyboard.AddMyAccellerators(this);
        }

        /// <summary>
        /// Each header text is looked up by translation key, with the second argument as its
        /// default text.
        /// </summary>
        private void UpdateHeaderNames()
        {
            FullNameHeader.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("AddSwimmer_FullNameHeader_TX", "Full Name");
            ScbNameHeader.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("AddSwimmer_ScbNameHeader_TX", "ScoreBoard Name");
            BirhtYearHeader.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("AddSwimmer_BirhtYearHeader_TX", "Birth Year");
            CategoryHeader.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("AddSwimmer_CategoryHeader_TX", "Category");
            NationalityHeader.Value = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("AddSwimmer_NationalityHeaderer_TX", "Nation");
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Drops the can-execute delegate when the window closes, so the command stops querying
        /// this view model.
        /// </summary>
        protected override void OnWindowClose()
        {
            base.OnWindowClose();
            ButtonsCommand.CanExecuteDelegate = null;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Rebuilds FilteredCompetitors. The filter is split on ';' and each term is trimmed. Each
        /// of the first three terms must appear, case-insensitively, in the name, scoreboard name
        /// or nation, or in the birth year; each step narrows the previous result and orders it by
        /// name, and terms after the third are ignored. Example: "ann; 1990" first keeps
        /// competitors matching "ann", then those among them that also match "1990". An empty term,
        /// such as the one after a trailing ';', matches everyone because Contains("") is true.
        /// </summary>
        void FillCompetitorsList()
        {
            m_FilteredCompetitors.Clear();
            SelectedCompetitorIndex.Value = -1;

            if (FilterText.Value.Length > 0)
            {
                string[] filterText = FilterText.Value.Split(';');

                for (var i = 0; i < filterText.Count(); i++)
                {
                    filterText[i] = filterText[i].Trim();
                }

                // Step 1: first term in name, scoreboard name, nation or birth year
                var competitors1 = CompetitorsContext.Competitors.Where(Competitors => Competitors.Name.Value.ToLower().Contains(filterText[0].ToLower()) ||
                                                                                Competitors.SCBName1.Value.ToLower().Contains(filterText[0].ToLower()) ||
                                                                                Competitors.Nation.Value.ToLower().Contains(filterText[0].ToLower()) ||
                                                                                Competitors.BirthYear.Value.Contains(filterText[0].ToLower()))
                                                                        .OrderBy(Competitors => Competitors.Name.Value);


                // With a single term, the first-step result is final and the first row is
                // selected.
                if (filterText.Count() < 2)
                {
                    foreach (var c in competitors1)
                        m_FilteredCompetitors.Add(c);

                    SelectedCompetitorIndex.Value = 0;
                    return;
                }

                // Step 2: second term in name, scoreboard name, nation or birth year
                var competitors2 = competitors1.ToList().Where(Competitors => Competitors.Name.Value.ToLower().Contains(filterText[1].ToLower()) ||
                                                                Competitors.SCBName1.Value.ToLower().Contains(filterText[1].ToLower()) ||
                                                                Competitors.Nation.Value.ToLower().Contains(filterText[1].ToLower()) ||
                                                                Competitors.BirthYear.Value.Contains(filterText[1].ToLower()))
                                                                .OrderBy(Competitors => Competitors.Name.Value);
                // With two terms, the list stops after the second narrowing.
                if (filterText.Count() < 3)
                {
                    foreach (var c in competitors2)
                        m_FilteredCompetitors.Add(c);

                    SelectedCompetitorIndex.Value = 0;
                    return;
                }


                // Step 3: third term in name, scoreboard name, nation or birth year

                var competitors3 = competitors2.ToList();

                foreach (var c in competitors3.Where(Competitors => Competitors.Name.Value.ToLower().Contains(filterText[2].ToLower()) ||
                                                                    Competitors.SCBName1.Value.ToLower().Contains(filterText[2].ToLower()) ||
                                                                    Competitors.Nation.Value.ToLower().Contains(filterText[2].ToLower()) ||
                                                                    Competitors.BirthYear.Value.Contains(filterText[2].ToLower()))
                                                                    .OrderBy(Competitors => Competitors.Name.Value))
                    m_FilteredCompetitors.Add(c);

                SelectedCompetitorIndex.Value = 0;
            }
            else
            {
                // With an empty filter, every competitor is listed, sorted by name.
                foreach (var c in CompetitorsContext.Competitors.OrderBy(Competitors => Competitors.Name.Value))
                    m_FilteredCompetitors.Add(c);

                SelectedCompetitorIndex.Value = 0;
            }
        }


        /// <summary>
        /// Apply and Cancel are enabled only when there are unsaved competitor changes, and Close
        /// only when there are none. AddToStartList needs a selected row and no unsaved changes,
        /// and Delete needs a selected row. Any other parameter (SelectPrev, SelectNext, Add,
        /// Search) is enabled. Cancel and Close are also enabled when the competitor collection is
        /// null, and every button is enabled if reading the store throws.
        /// </summary>
        private bool CanOnButtons(object o)
        {
            string param = o as string;

            if (CompetitorsContext == null)
                return false;

            try
            {
                MvvmExtCstCompetitorObsMapBin competitorsSnapShot = CompetitorsContext.Competitors;     // optimization to access only the property context once

                switch (param)
                {
                    case "Apply":
                        {
                            if (competitorsSnapShot != null)
                                return (CompetitorsContext.Competitors.IsDirty);
                            return (false);
                        }

                    case "Cancel":
                        {
                            if (competitorsSnapShot != null)
                                return (CompetitorsContext.Competitors.IsDirty);
                            break;
                        }

                    case "Close":
                        {
                            if (competitorsSnapShot != null)
                                return (!CompetitorsContext.Competitors.IsDirty);
                            break;
                        }

                    case "AddToStartList":
                        {
                            if (competitorsSnapShot != null)
                                return (SelectedCompetitorIndex.Value != -1 && !CompetitorsContext.Competitors.IsDirty);
                            else
                                return (false);
                        }

                    case "Delete":
                        {
                          
                               return (SelectedCompetitorIndex.Value != -1);
                
                        }

                    default:
                        break;
                }

                return (true);
            }
            catch (Exception)
            {
                return (true);
            }
        }

        /// <summary>
        /// Runs the action named by the parameter; each call is logged with the view model type,
        /// method name and parameter.
        /// </summary>
        private void OnButtons(object o)
        {
            string param = o as string;
            AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, param);
          
            switch (param)
            {
                // Saves with broadcast and journal flags, then clears the filter so its handler
                // refills the full list.
                case "Apply":
                    {
                        CompetitorsContext.Competitors.Save(DradeZa.Drc.DataDirectAcces.DrcCommitFlags.BroadcastAndJournalize);
                        FilterText.Value = "";
                        break;
                    }

                // Calls Cancel(true) on the competitor store, then rebuilds the list from the
                // store's resulting contents.
                case "Cancel":
                    {
                        CompetitorsContext.Competitors.Cancel(true);
                        FillCompetitorsList();
                        break;
                    }

                // Removes the accelerators and both command delegates before closing, so the
                // closed popup no longer reacts to keys or commands.
                case "Close":
                    {
                        AQKeyboard.RemoveMyAccellerators(this, true);
                        ButtonsCommand.CanExecuteDelegate = null;
                        ButtonsCommand.ExecuteDelegate = null;
                        AQPopupsAccess.Instance.CloseMyself(this);
                        break;
                    }

                case "AddToStartList":
                    {
                        try
                        {
                            // RelayGroup picks the lane and RelayLane picks the relay slot within
                            // it; a RelayLane that does not parse gives slot 0. Example: group 4
                            // with relay lane "2" writes the competitor's BinKey into the third
                            // CompetitorId entry of lane 4.
                            int g = SelectedCompInList.Value.RelayGroup.Value;
                            int.TryParse(SelectedCompInList.Value.RelayLane.Value, out int r);

                            var visualPosition = SelectedHeat.Value.MyPoolConfig.GetVisualPositionFromLaneNb(g);
                            var currentIndexInlanes = SelectedCompInListIndex.Value;

                            if (SelectedCompetitor.Value != null)
                            {
                                // First check if it is a new selectedCompetitor
                                // if the competitor id is 0, we have to guess the new one
                                if (SelectedCompetitor.Value.CompetitorId.Value == 0)
                                {
                                    // The new id is saved right away, so the store holds it before
                                    // the competitor is placed in a lane.
                                    SelectedCompetitor.Value.CompetitorId.Value = CompetitorsContext.DetermineCompetitorId();

                                    CompetitorsContext.Competitors.Save(DradeZa.Drc.DataDirectAcces.DrcCommitFlags.BroadcastAndJournalize);
                                }

                                // Get the right lane
                                MvvmExtCstCompOneLane theLane = SelectedHeat.Value.GetLane(g);
                                if (theLane != null)
                                {
                                    // Get the right relay
                                    theLane.CompetitorId.ElementAt(r).CompetitorId.Value = (int)SelectedCompetitor.Value.ObjectInfo.BinKey;
                                }
                                // Signal parent to refresh UI
                                AQPopupsAccess.Instance.CmdToPopupParent(this, "StartListChanged");

                                // The saved heat index is written back after the parent refresh.
                                // Then both indices advance by one unless they are already on
                                // their last entry. Example: with 8 heat entries, index 3 becomes
                                // 4 and index 7 stays 7, so repeated adds walk down the heat and
                                // the filtered list together.
                                SelectedCompInListIndex.Value = currentIndexInlanes;
                                // Increase the SelectedCompInListIndex
                                if (SelectedCompInListIndex.Value != SelectedHeat.Value.CompetitorsList.Value.Count - 1)
                                    SelectedCompInListIndex.Value++;

                                if (SelectedCompetitorIndex.Value != FilteredCompetitors.Count - 1)
                                    SelectedCompetitorIndex.Value++;
                            }
                        }
                        catch { }
                        break;
                    }

                case "SelectPrev":
                    {
                        // A negative index (no selection) is first raised to 0, and the index
                        // never drops below 0.
                        if (SelectedCompetitorIndex.Value < 0)
                            SelectedCompetitorIndex.Value = 0;

                        if (SelectedCompetitorIndex.Value > 0)
                            SelectedCompetitorIndex.Value--;

                        break;
                    }

                case "SelectNext":
                    {
                        // After that, the index steps forward unless it is on the last row.
                        // Example: from -1 with five rows it becomes 0 and then 1, so the second
                        // row ends up selected.
                        if (SelectedCompetitorIndex.Value < 0)
                            SelectedCompetitorIndex.Value = 0;

                        if (SelectedCompetitorIndex.Value < m_FilteredCompetitors.Count - 1)
                            SelectedCompetitorIndex.Value++;

                        break;
                    }

                case "Delete":
                    {
                        // Removes SelectedCompetitor from the store, then rebuilds the filtered
                        // list.
                        CompetitorsContext.Competitors.Remove(SelectedCompetitor.Value);
                        FillCompetitorsList();
                        break;
                    }

                case "Add":
                    {
                        // The new competitor gets a placeholder name and birth year. The filter is
                        // then set to that name, so the list narrows to the new entry.
                        var newCompetitor = CompetitorsContext.CreateOneCompetitor();

                        if (newCompetitor != null)
                        {
                            newCompetitor.BirthYear.Value = "1990";
                            newCompetitor.Name.Value = "<NEW NAME>";                            

                            FilterText.Value = newCompetitor.Name.Value;
                            FillCompetitorsList();
                        }
                        break;
                    }

                case "Search":
                    {
                        // Setting false before true makes the value change even when it was
                        // already true, so bindings see a new true each time.
                        IsSearchTextFocused.Value = false;
                        IsSearchTextFocused.Value = true;
                        break;
                    }

                default:
                    break;
            }
        }

       #endregion
    }
}
