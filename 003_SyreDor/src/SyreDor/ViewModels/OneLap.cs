/*
 * Backs one row of the laps timing grid: Refresh copies one lap of a lane (names, rank, status,
 * touchpad, platform, split and backup times) into bindable wrappers, and it reports through a
 * counter whether the row needs re-sorting or redrawing. When a cell is edited,
 * ReReadPulsesListsDict picks the contact for the column and builds m_ComboPulsesListDict, which
 * maps each combo position to either a negative action code or a pulse sequence id.
 * UpdateListsStrEditing then fills ComboPulseList with matching texts and remembers the column's
 * contact. Choosing an entry changes ComboPulseIndex, which OnComboPulseIndexChanged turns into a
 * competitor status change, an edit popup routed to OnNewEditedTime, or a Changed* call on the
 * lap. Refresh binds m_DRCOneLap, and the selection handler does nothing until that lap is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Data;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Events;
using SyreDor.ExtensionMethod;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Class;
using Misc=DradeZa.Quantum.UILib.BaseView.Misc;


namespace SyreDor.ViewModels
{
    //
    // Summary:
    //     Utility class to encapsulate one line in the Laps classement list
    public class OneLap : INotifyPropertyChanged
    {
        /// <summary>
        /// Action codes stored as values in m_ComboPulsesListDict next to real pulse sequence ids;
        /// the negative numbers let one int value mean either a menu action or a pulse. Empty (-1)
        /// is a dictionary value, not to be confused with ComboPulseIndex being -1, which means no
        /// selection.
        /// </summary>
        public enum SpecialComboIndex
        {
            Empty = -1,
            Edit = -2,
            TakeBackupTime = -3,
            OK = -4,
            DSQ = -5,
            DNS = -6,
            DNF = -7,
        }

        /// <summary>
        /// Collection this row lives in; its default collection view is used to commit an edit
        /// after a time is changed through the popup.
        /// </summary>
        private readonly ObservableCollection<OneLap> m_ParentCollection;
        /// <summary>
        /// Lap model shown by this row, assigned by Refresh; the selection handler and
        /// OnNewEditedTime act on it.
        /// </summary>
        public MvvmExtCstCompOneLap m_DRCOneLap;
        private readonly ObservableCollection<string> m_ComboPulseList;
        /// <summary>
        /// Combo position to value map: keys are 0..n-1 in insertion order, because each entry is
        /// added with the current Count as its key; values are pulse SeqIDs or SpecialComboIndex
        /// codes.
        /// </summary>
        private Dictionary<int, int> m_ComboPulsesListDict;
        /// <summary>
        /// Contact of the column whose combo was last filled; Invalid means the lane column, whose
        /// entries are competitor statuses rather than pulses.
        /// </summary>
        private Contact m_PulseCodeSetter = Contact.Invalid;
        private string m_WarningFlagTooltip = "";

        /// <summary>
        /// Creates every wrapper empty, so bindings have objects before the first Refresh, and
        /// subscribes to ComboPulseIndex so a user selection is acted on at once.
        /// </summary>
        public OneLap(ObservableCollection<OneLap> parentCollection)
        {
            RequiresRefreshAll = false;
            m_ParentCollection = parentCollection;
            WarningFlag = new CustomDataWrapper<bool>();
            Lane = new CustomDataWrapper<int>();
            Rank = new CustomDataWrapper<string>();
            Time = new CustomDataWrapper<string>();
            SortId = new CustomDataWrapper<int>();
            // -1 marks "no sort position yet"; Refresh compares against this value to count sort
            // changes.
            SortId.Value = -1;
           
            Name = new CustomDataWrapper<string>();
            Nation = new CustomDataWrapper<string>();
            Club = new CustomDataWrapper<string>();
            TeamName = new CustomDataWrapper<string>();
            B1Time = new CustomDataWrapper<string>();
            B2Time = new CustomDataWrapper<string>();
            B3Time = new CustomDataWrapper<string>();
            BupTime = new CustomDataWrapper<string>();
            DtBupTime = new CustomDataWrapper<string>();
            DtBupTimeOverLimit = new CustomDataWrapper<bool>();
            DtBupTimeUnderLimit = new CustomDataWrapper<bool>();
            RTime = new CustomDataWrapper<string>();
            ComboPulseIndex = new CustomDataWrapper<int>();
            m_ComboPulseList = new ObservableCollection<string>();
            ComboPulseIndex.PropertyChanged += OnComboPulseIndexChanged;
                   
        }


       /// <summary>
       /// Runs on every property change of ComboPulseIndex and applies the chosen combo entry to
       /// the bound lap, using the dictionary and contact left by ReReadPulsesListsDict.
       /// </summary>
       private void OnComboPulseIndexChanged(object s, PropertyChangedEventArgs a)
        {
            try
            {
                // Only a change of the selected index matters; other notifications from the
                // wrapper are ignored.
                if (a.PropertyName != "Value")
                    return;

                // ReReadPulsesListsDict sets the index to -1 while rebuilding the dictionary, so
                // that reset must not be treated as a choice.
                if (ComboPulseIndex.Value == -1)
                    return;

                if (m_DRCOneLap == null)
                    return;

                AQDebugAccess.Instance.DebugMessage(DebugCategory.LapView, "PulseIndexChanged:{0}, id {1} ",
                    m_PulseCodeSetter.ToString(), ComboPulseIndex.Value);
                // Taken before acting so that a successful edit can be committed on the grid's
                // view afterwards.
                var collectionView = CollectionViewSource.GetDefaultView(m_ParentCollection) as IEditableCollectionView;

                // Translates the combo position to its stored value; for example, in the official
                // column with a backup time, position 2 gives TakeBackupTime (-3) and position 3
                // gives the first pulse's SeqID.
                int pulseId = m_ComboPulsesListDict[ComboPulseIndex.Value];
                // Invalid contact means the lane column was opened, so the value is a status code
                // rather than a pulse.
                if (m_PulseCodeSetter == Contact.Invalid)
                {
                    if (pulseId == (int)SpecialComboIndex.DNF)
                        m_DRCOneLap.GetLaneParent().SetCompetitorStatus(CompetitorStatus.DNF);
                    else if (pulseId == (int)SpecialComboIndex.DNS)
                        m_DRCOneLap.GetLaneParent().SetCompetitorStatus(CompetitorStatus.DNS);
                    else if (pulseId == (int)SpecialComboIndex.DSQ)
                        m_DRCOneLap.GetLaneParent().SetCompetitorStatus(CompetitorStatus.DSQ);
                    else if (pulseId == (int)SpecialComboIndex.OK)
                        m_DRCOneLap.GetLaneParent().SetCompetitorStatus(CompetitorStatus.OK);
                    // The competitor status affects the classement, so the ranking for this lap is
                    // computed again before leaving.
                    m_DRCOneLap.GetHeatParent().ComputeRanking(m_DRCOneLap.Lap.Value, false);
                    return;
                }
                else
                {
                    // Edit opens a popup to type a time by hand instead of choosing an existing
                    // pulse.
                    if (pulseId == (int) SpecialComboIndex.Edit)
                    {
                        var view = new EditTimeView();
                        // The laps view is looked up by name only to give the popup an owner
                        // window; without it the popup opens without one.
                        StUserControl parent = Misc.GetFromDictionnary("LapsTimingView") as StUserControl;
                        if (parent != null)
                        {
                            view.Owner = Window.GetWindow(parent);
                        }
                        var vm = view.DataContext as EditTimeViewModel;
                        // The popup is told which contact is being edited so its text matches the
                        // column.
                        vm.InitString(m_PulseCodeSetter);
                        AQPopupsAccess.Instance.CreateMyPopup(view, this, "PopupCommand", true);
                        // EditedTime is read right after CreateMyPopup returns, and a non-null
                        // value is taken as the user's entry.
                        if (vm.EditedTime != null)
                        {
                            OnNewEditedTime(m_PulseCodeSetter, vm.EditedTime);
                            collectionView.CommitEdit();
                        }
                        var viewModel = Misc.GetFromDictionnary("LapsTimingViewModel") as LapsTimingViewModel;
                        // Clears the editing flag on the main laps view model once the popup is
                        // done.
                        viewModel.ShowEditingCO.Value = false;
                        return;
                    }
                    else
                    {
                        // A real pulse was picked: the bound lap is told which pulse now stands
                        // for this contact; B1 to B3 share one call that also receives the
                        // contact.
                        switch (m_PulseCodeSetter)
                        {
                            case Contact.TouchPad:
                                m_DRCOneLap.ChangedTouchpad(pulseId);
                                break;
                            case Contact.Platform:
                                m_DRCOneLap.ChangedPlatform(pulseId);
                                break;
                            case Contact.B1:
                            case Contact.B2:
                            case Contact.B3:
                                m_DRCOneLap.ChangedBx(pulseId, m_PulseCodeSetter);
                                break;
                        }
                    }
                }
                // Flags the row so the next Refresh reports a change, and resets the contact so a
                // later index change without a fresh list counts as a lane status choice.
                RequiresRefreshAll = true;
                m_PulseCodeSetter = Contact.Invalid;
            }
            catch (Exception e)
            {
                // Errors are logged rather than thrown, so a failed choice leaves the grid
                // running.
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message,
                    EventLogEntryType.Error);
            }
        }


       

      
        public CustomDataWrapper<bool> WarningFlag { get; set; }
        public CustomDataWrapper<int> Lane { get; set; }
        public CustomDataWrapper<string> Rank { get; set; }
        public CustomDataWrapper<string> TeamName { get; set; }
        public CustomDataWrapper<string> Name { get; set; }
        public CustomDataWrapper<string> Nation { get; set; }
        public CustomDataWrapper<string> Club { get; set; }
        public CustomDataWrapper<string> RTime { get; set; }
        public CustomDataWrapper<string> Time { get; set; }
        public CustomDataWrapper<string> B1Time { get; set; }
        public CustomDataWrapper<string> B2Time { get; set; }
        public CustomDataWrapper<string> B3Time { get; set; }
        public CustomDataWrapper<string> BupTime { get; set; }
        public CustomDataWrapper<string> DtBupTime { get; set; }
        public CustomDataWrapper<bool> DtBupTimeOverLimit { get; set; }
        public CustomDataWrapper<bool> DtBupTimeUnderLimit { get; set; }        
        public CustomDataWrapper<int> SortId { get; set; }
        /// <summary>
        /// Set when a change needs a full redraw; Refresh turns it into a counter increment and
        /// then clears it.
        /// </summary>
        public Boolean RequiresRefreshAll { get; set; }

        public Dictionary<int, int> ComboPulsesListDict
        {
            get { return m_ComboPulsesListDict; }
        }

        /// <summary>
        /// Stores a hand-entered time as an OFFICIAL_EDITED pulse for this lane, lap and contact,
        /// then makes the lap use that pulse. The entered time is relative and is turned into an
        /// absolute time first. A null edit or a missing timing event does nothing; failures are
        /// logged with the place marker of the last step reached.
        /// </summary>
        public void OnNewEditedTime(Contact contact, StTime editedTime)
        {
            // Progress marker written into the log when an exception occurs, so the failing step
            // can be told apart.
            int place = 0;
            try
            {
                if (editedTime == null)
                    return;
                var te = m_DRCOneLap.GetCurrentTimingEvent();
                if (te == null)
                    return;

                int lap = m_DRCOneLap.Lap.Value;
                // Copies the lane number from the lane model, since the pulse searches below match
                // on Lane.Value.
                Lane.Value = m_DRCOneLap.GetLaneParent().Lane.Value;

                var tree = te.MyPoolEventMvvmTree;
                place = 20;
                // Platform times after the start are measured from the lap's official time pulse,
                // so the edit is added to that time; every other case, including lap 0, is
                // measured from the event start time. For example, an entry of 0.50 on a platform
                // at lap 2 becomes that lap's official pulse time plus 0.50.
                if (contact == Contact.Platform && lap > 0)
                    editedTime = m_DRCOneLap.OfficialTimePulse.TimeOfPulse.Value  + editedTime;
                else
                    editedTime = te.StartTime + editedTime;
                uint newSeq = 0;
                place = 30;
                //But we may be editing an already edited time. In this case, just modify that one
                if (tree.Any(p => p.Lane.Value == Lane.Value && p.Lap.Value == lap && 
                                  p.ContactType.Value == contact && p.PulseType == P_Type.OFFICIAL_EDITED))
                {
                    // Takes the first matching edited pulse, overwrites its time and keeps its
                    // SeqID, so repeated edits reuse one pulse instead of adding new ones.
                    var item =
                        tree.Where(
                            ll =>
                                ll.Lane.Value == Lane.Value && ll.Lap.Value == lap && 
                                ll.ContactType.Value == contact &&
                                ll.PulseType == P_Type.OFFICIAL_EDITED).ToList();
                    item.ElementAt(0).TimeOfPulse.Value = editedTime;
                    newSeq = item.ElementAt(0).SeqID.Value;
                    place = 40;
                }
                else
                {
                    MvvmExtCstPoolEventsOnePulse elem = null;
                    try
                    {
                        place = 50;
                        // Finds the first pulse, in the tree's order, whose time is at or after
                        // the new time, falling back to the last pulse; its SeqID is passed to
                        // AddBackupPulseDRC next to the new pulse. An empty tree leaves elem null
                        // and no pulse is added.
                        elem = tree.FirstOrDefault(p => p.TimeOfPulse.Value.Time >= editedTime.Time);
                        if (elem == null)
                        {
                            elem = tree.LastOrDefault();
                        }
                    }
                    catch (Exception e)
                    {
                        Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, place,
                            e.Message,
                            EventLogEntryType.Error);
                    }

                    if (elem != null)
                    {
                        AQDebugAccess.Instance.DebugMessage(DebugCategory.Results, "Creating backup time : {0}",
                            editedTime);
                        // Adds the new OFFICIAL_EDITED pulse to the timing event and receives its
                        // sequence id, used below to point the lap at it.
                        newSeq = te.AddBackupPulseDRC(P_Type.OFFICIAL_EDITED, editedTime, lap, Lane.Value, contact,
                            elem.SeqID.Value);
                    }
                }
                // Platform edits update the lap's second time slot and tie the platform pulse's
                // reference to the first slot before notifying the lap; touchpad edits only notify
                // the lap; B1 to B3 edits are stored but not pushed to the lap here.
                if (contact == Contact.Platform)
                {
                    m_DRCOneLap.Time[1].Item.Value = newSeq;
                    m_DRCOneLap.PlatformTimePulse.ReferenceSeqId.Value = m_DRCOneLap.Time[0].Item.Value;
                    m_DRCOneLap.ChangedPlatform((int) newSeq);
                }
                else if (contact == Contact.TouchPad)
                {
                    m_DRCOneLap.ChangedTouchpad((int) newSeq);
                }

                RequiresRefreshAll = true;
                place = 60;
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, place, e.Message,
                    EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Shortcut to the current meet's globals, read in Refresh for the backup delta limits.
        /// </summary>
        public GlobalsContext CurrentMeetGlobalsCtx
        {
            get { return DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx; }
        }

        public CustomDataWrapper<int> ComboPulseIndex { get; set; }
        public ObservableCollection<string> ComboPulseList
        {
            get { return m_ComboPulseList; }
        }

        public string WarningFlagTooltip
        {
            get { return m_WarningFlagTooltip; }
            set { m_WarningFlagTooltip = value; }
        }

        public Boolean ShowInList { get; set; }

        /// <summary>
        /// Fills ComboPulseList with one text per dictionary entry, walking m_ComboPulsesListDict
        /// so texts follow the order of its entries; it also records the column's contact for the
        /// selection handler. Action codes become translated labels with an English fallback; pulse
        /// ids become formatted net times.
        /// </summary>
        private void UpdateListsStrEditing(Contact contact, int lap, MvvmExtCstCompOneLane onelane)
        {
            try
            {
                if (m_ComboPulsesListDict == null)
                    m_ComboPulsesListDict = new Dictionary<int, int>();

                // Stored before the list is rebuilt so the next selection is routed to the right
                // contact; lap and onelane are not read here.
                m_PulseCodeSetter = contact;
                ComboPulseList.Clear();
                foreach (KeyValuePair<int, int> kvp in m_ComboPulsesListDict)
                {
                    if (kvp.Value == (int)SpecialComboIndex.DNF)
                    {
                        ComboPulseList.Add(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("LapsTimingViewDNFStr", "DNF"));
                    }
                    else if (kvp.Value == (int)SpecialComboIndex.DNS)
                    {
                        ComboPulseList.Add(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("LapsTimingViewDNSStr", "DNS"));
                    }
                    else if (kvp.Value == (int)SpecialComboIndex.DSQ)
                    {
                        ComboPulseList.Add(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("LapsTimingViewDSQStr", "DSQ"));
                    }
                    else if (kvp.Value == (int)SpecialComboIndex.OK)
                    {
                        ComboPulseList.Add(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("LapsTimingViewOKStr", "OK"));
                    }
                    else if (kvp.Value == (int)SpecialComboIndex.TakeBackupTime)
                    {
                        ComboPulseList.Add(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("LapsTimingViewTakeBackupStr", "Take backup time"));
                    }
                    else if (kvp.Value == (int)SpecialComboIndex.Edit)
                    {
                        ComboPulseList.Add(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("LapsTimingViewEditStr", "Edit"));
                    }
                    else if (kvp.Value == (int)SpecialComboIndex.Empty)
                    {
                        ComboPulseList.Add(DradeZa.Quantum.Translation.TranslateProvider.GetTranslation("LapsTimingViewEmptyStr", "Empty"));
                    }
                    else
                    {
                        // Real pulse ids are looked up in the current event's pulse tree by their
                        // sequence number; an id missing from the tree adds no text.
                        var lappool = this.m_DRCOneLap.GetCurrentTimingEvent().MyPoolEventMvvmTree;
                        int id = kvp.Value;
                        MvvmExtCstPoolEventsOnePulse pulse = null;
                        if (lappool.ContainsKey((UInt64)id))
                        {
                            pulse = lappool[(UInt64)id];
                        }

                        if (pulse != null)
                        {
                            // Spaces are stripped from the formatted net time; an armed pulse gets
                            // a "+" in front, and an official pulse also gets its type text,
                            // giving "<type> +<time>" for a pulse that is both.
                            var timeStr = pulse.NetTime.Value.AQFormated();
                            timeStr = Regex.Replace(timeStr, " ", "");
                            var isArmed = pulse.Armed.Value;
                            var isOfficial = pulse.IsOfficialTime.Value;


                            if (isArmed)
                                timeStr = "+" + timeStr;

                            if (isOfficial)
                            {
                                timeStr = pulse.PulseTypeStr.Value + " " + timeStr;
                            }

                            ComboPulseList.Add(timeStr);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message,
                    EventLogEntryType.Error);
            }
        }


        /// <summary>
        /// In the Combobox, you can select a pulse to be shown as official. That is why this function needs to get the ids
        /// of those planned pulses
        /// </summary>
        /// <param name="lap"></param>
        /// <param name="coll"></param>
        /// <param name="onelane"></param>
        /// <param name="viewAll"></param>
        /// <returns>The formatted value of the selected column for this lane/lap</returns>
        public string ReReadPulsesListsDict(int lap, LapsTimingViewModel.LapsHeadersEnum coll, MvvmExtCstCompOneLane onelane, bool viewAll)
        {



            try
            {
                // The lane column and any header not listed keep Invalid, which later makes a
                // choice act as a competitor status.
                var ct = Contact.Invalid;
                switch (coll)
                {
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_OfficialHeader_TX:
                        ct = Contact.TouchPad;
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_ReactHeader_TX:
                        ct = Contact.Platform;
                        break;

                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B1Header_TX:
                        ct = Contact.B1;
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B2Header_TX:
                        ct = Contact.B2;
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B3Header_TX:
                        ct = Contact.B3;
                        break;

                }
                var one = onelane.GetLap(lap);

                if (m_ComboPulsesListDict == null)
                    m_ComboPulsesListDict = new Dictionary<int, int>();

                int lane = onelane.Lane.Value;

                // Clearing the map and then setting the index to -1 leaves no selection; the
                // handler ignores -1, so this reset changes nothing on the lap.
                m_ComboPulsesListDict.Clear();
                ComboPulseIndex.Value = -1;


                // Keeps pulses of this lane on the requested lap, or on any lap above 0 when
                // viewAll is set, whose contact equals the column's contact; at lap 0 the platform
                // column also accepts touchpad pulses.
                var temp =
                    onelane.GetCurrentTimingEvent().MyPoolEventMvvmTree.Where(
                        extendedPulse =>
                        {
                            if (extendedPulse.Lane.Value == lane)
                            {
                                if (extendedPulse.Lap.Value == lap || 
                                    (viewAll == true && extendedPulse.Lap.Value > 0 ))
                                {
                                    if ((extendedPulse.ContactType.Value == ct) ||
                                        // Race start has to be visible in starting list.
                                        (
                                          lap == 0
                                          &&
                                          (
                                           ct == Contact.Platform && extendedPulse.ContactType.Value == Contact.TouchPad 
                                          )
                                        )
                                       )
                                    {
                                        return true;
                                    }
                                }
                            }
                            return false;
                        }
                        );

               

                var templist = new List<MvvmExtCstPoolEventsOnePulse>();
                foreach (var extendedPulse in temp)
                {
                    // Each match is fetched again from the tree by its SeqID, and that object is
                    // the one kept in the list.
                    templist.Add(onelane.GetCurrentTimingEvent().MyPoolEventMvvmTree[extendedPulse.SeqID.Value]);
                }
                // Ordering by net time makes the combo list pulses from earliest to latest after
                // the action entries.
                var orderedList = templist.OrderBy(
                    extendedPulse => extendedPulse.NetTime.Value);


                switch (coll)
                {
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B1Header_TX:
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B2Header_TX:
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B3Header_TX:
                        // With the Count key, action entries take the first positions; for
                        // example, the official column with a backup pulse gives Edit at 0, Empty
                        // at 1 and TakeBackupTime at 2, so the first pulse lands at 3.
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.Empty);
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_ReactHeader_TX:
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.Edit);
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.Empty);
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_OfficialHeader_TX:
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.Edit);
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.Empty);
                        if (one.BackupTimesPulse != null)
                        {
                            m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.TakeBackupTime);
                        }
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_LaneHeader_TX:
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.OK);
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.DSQ);
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.DNF);
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)SpecialComboIndex.DNS);
                        break;
                }
                foreach (var extendedPulse in orderedList)
                {
                    // Avoid duplicate keys...
                    if (!m_ComboPulsesListDict.Any(p => p.Value.Equals( extendedPulse.SeqID.Value)))
                        m_ComboPulsesListDict.Add(m_ComboPulsesListDict.Count, (int)extendedPulse.SeqID.Value);
                }


              // Texts are built after the map is complete so each position in ComboPulseList lines
              // up with the dictionary entry it shows.
              UpdateListsStrEditing(ct, lap, onelane);

                // ComboPulseList is the same collection object each time, so the change is
                // announced for bindings that listen on this row.
                NotifyPropertyChanged("ComboPulseList");


                // Returns the column's current value: competitor status for the lane column, the
                // platform delta for the reaction column, or the formatted net time of the pulse
                // for the other columns. It is empty when that pulse is null, when the column has
                // no case or when an exception was logged.
                string ret = "";

                switch (coll)
                {
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_LaneHeader_TX:
                        ret = one.GetLaneParent().GetCompetitorStatus().ToString();
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_ReactHeader_TX:

                        if (one.PlatformTimePulse != null)
                        {
                            ret = one.PlatformTimePulse.NetTime.Value.AQDeltaFormated();
                        }
                                

                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_OfficialHeader_TX:
                        if (one.OfficialTimePulse != null)
                        {
                            ret = one.OfficialTimePulse.NetTime.Value.AQFormated();
                        }
                        break;

                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B1Header_TX:
                        if (one.B1Pulse != null)
                        {
                            ret = one.B1Pulse.NetTime.Value.AQFormated();
                        }
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B2Header_TX:
                        if (one.B2Pulse != null)
                        {
                            ret = one.B2Pulse.NetTime.Value.AQFormated();
                        }
                        break;
                    case LapsTimingViewModel.LapsHeadersEnum.LapsTimingView_B3Header_TX:
                        if (one.B3Pulse != null)
                        {
                            ret = one.B3Pulse.NetTime.Value.AQFormated();
                        }
                        break;
                }

                return ret;
            }
            catch (Exception e)
            {
                Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, e.Message,
                    EventLogEntryType.Error);
            }

            return "";
        }

        /// <summary>
        /// Copies one lap of a lane into the row's wrappers and decides visibility and sort
        /// position. The caller's counter is increased when the sort id changes or a full refresh
        /// was flagged. A null lane or a lap index beyond the lane's laps leaves the row unchanged.
        /// </summary>
        internal void Refresh(int lap, MvvmExtCstCompOneLane item, ref int sortIdChangedCounter)
        {
            GlobalsContext globalsCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            if (item == null)
                return;

            if (item.Laps.Count <= lap)
                return;


            var one = item.GetLap(lap);
            // Binds the row to this lap; the selection handler and OnNewEditedTime use it
            // afterwards.
            m_DRCOneLap = one;


            SortId.Value = -1;

            Rank.Value = one.Rank.Value.ToString();
            // With ExAequo above 0 the rank is left blank.
            if (one.ExAequo > 0)
                Rank.Value = "";
            // Every time column is reset to "--" first, so a column with no valid pulse shows "--"
            // and the visibility test below can rely on that text.
            Time.Value = "--";
            B1Time.Value = "--";
            B2Time.Value = "--";
            B3Time.Value = "--";
            BupTime.Value = "--";
            DtBupTime.Value = "--";
            DtBupTimeOverLimit.Value = false;
            DtBupTimeUnderLimit.Value = false;
            RTime.Value = "--";

            Name.Value = one.CompetitorName.Value;
            Nation.Value = item.CompetitorNation.Value;
            Club.Value = item.CompetitorClub.Value;
            TeamName.Value = item.GetCompetitorName(0);

            WarningFlag.Value = one.WarningFlag;
            if (WarningFlag.Value)
            {
                WarningFlagTooltip = one.WarningFlagMessage;
            }
            else
            {
                WarningFlagTooltip = "";
            }

            var statusId = item.StatusId.Value;
            // A lane that is off with a status shows the status abbreviation as rank and its
            // description as time; statuses 1 to 3 on an active lane show only the description as
            // time and keep the numeric rank; all other cases show pulse times.
            if (!item.IsLaneON.Value && statusId != 0)
            {
                Rank.Value = globalsCtx.Status[(ulong)statusId].StatusDescAbbrev.Value;
                Time.Value = globalsCtx.Status[(ulong)statusId].StatusDesc.Value;
            }
            else if ((statusId == 2) || (statusId == 1) || (statusId == 3))
            {
                Time.Value = globalsCtx.Status[(ulong)statusId].StatusDesc.Value;
            }
            else
            {
                // A pulse counts only if present with a SeqID above 0; otherwise its column keeps
                // "--".
                if (one.OfficialTimePulse != null && one.OfficialTimePulse.SeqID.Value > 0)
                {
                    Time.Value = one.OfficialTimePulse.NetTime.Value.AQFormated();
                    Time.Value = Time.Value.Trim();
                    if (!one.OfficialTimePulse.ContactType.Equals(Contact.TouchPad) ||
                        (one.OfficialTimePulse.PulseType != P_Type.OFFICIAL_PULSE))
                    {
                        Time.Value = one.OfficialTimePulse.PulseTypeStr.Value + " " + Time.Value;
                    }

                    // The rank-one competitor on the finish lap gets the lane's record type text
                    // in front, giving "<record>-<time>".
                    if ((one.Rank.Value == 1) && (one.Lap.Value == one.GetHeatParent().LapsInfo.GetFinishLapInfo().Lap) &&
                        !string.IsNullOrEmpty(one.GetLaneParent().RecordType.Value))
                    {
                        Time.Value = one.GetLaneParent().RecordType.Value + "-" + Time.Value;
                    }
                }
                if (one.B1Pulse != null && one.B1Pulse.SeqID.Value > 0)
                {
                    B1Time.Value = one.B1Pulse.NetTime.Value.AQFormated();
                }
                if (one.B2Pulse != null && one.B2Pulse.SeqID.Value > 0)
                {
                    B2Time.Value = one.B2Pulse.NetTime.Value.AQFormated();
                }
                if (one.B3Pulse != null && one.B3Pulse.SeqID.Value > 0)
                {
                    B3Time.Value = one.B3Pulse.NetTime.Value.AQFormated();
                }
                if (one.BackupTimesPulse != null && one.BackupTimesPulse.SeqID.Value > 0)
                {
                    BupTime.Value = one.BackupTimesPulse.NetTime.Value.AQFormated();
                }
                if (one.PlatformTimePulse != null && one.PlatformTimePulse.SeqID.Value > 0)
                {
                    RTime.Value = one.PlatformTimePulse.NetTime.Value.AQDeltaFormated();
                }
                // Backup delta: over-limit is flagged only for a positive delta above
                // DeltaBackupOver, under-limit only for a negative delta below minus
                // DeltaBackupUnder, both at Cs1 precision. With either limit at L, a delta of -L
                // flags neither, while anything beyond L in the matching direction does.
                var deltaBupTime = one.DeltaTime;
                if (deltaBupTime != null)
                {
                    DtBupTime.Value = deltaBupTime.AQDeltaFormated();
                    var overLimitLimit = CurrentMeetGlobalsCtx.TimingParams.DeltaBackupOver;
                    DtBupTimeOverLimit.Value = !deltaBupTime.Negative && (deltaBupTime > new StTime(StPrecision.Cs1, overLimitLimit));
                    overLimitLimit = CurrentMeetGlobalsCtx.TimingParams.DeltaBackupUnder;
                    DtBupTimeUnderLimit.Value = deltaBupTime.Negative && (deltaBupTime < new StTime(StPrecision.Cs1, -overLimitLimit));
                }
            }

            // Previous visibility is kept so a change can be detected below.
            bool showInList = ShowInList;
            // Rows with no times and no warning, or on a lane that is off, are hidden; the lap 0
            // row of a lane with status 0 is always shown, even without times.
            if (Time.Value == "--" && B1Time.Value == "--" && B2Time.Value == "--" && B3Time.Value == "--" &&
                BupTime.Value == "--" && RTime.Value == "--" && !WarningFlag.Value)
            {
                ShowInList = false;
            }
            else if (!item.IsLaneON.Value)
            {
                ShowInList = false;

            }
            else
            {
                ShowInList = true;

            }
            // lap 0 lane cell
            if (lap == 0 && statusId == 0)
            {
                ShowInList = true;
            }
            // A change in visibility adds or removes a row, so a full refresh is flagged.
            if (showInList != ShowInList)
            {
                RequiresRefreshAll = true;
            }


            int sortId = one.SortId.Value;
            // In the starting list the sort position comes from the lane's visual position in the
            // pool layout instead of the lap's sort id.
            if (m_DRCOneLap.Lap.Value == (Int32)SpecialLaps.StartingList)
            {
                sortId = item.GetHeatParent().MyPoolConfig.GetVisualPositionFromLaneNb(item.Lane.Value);
            }
            // Because SortId was set to -1 earlier in this method, any sortId other than -1 counts
            // as a change here.
            if (SortId.Value != sortId)
            {
                SortId.Value = sortId;
                sortIdChangedCounter++;
            }
            else
            {
                // With no sort change, a pending full-refresh flag still raises the counter once
                // and is then cleared.
                if (RequiresRefreshAll)
                {
                    sortIdChangedCounter++;
                    RequiresRefreshAll = false;
                }
            }

        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for this row; the wrapper properties raise their own
        /// notifications, so here it is only used for ComboPulseList.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
