/*
 * Offers a podium of the top three places for one heat. When BasedOnSummary is false the podium
 * uses heat rank; when it is true it uses summary rank from the race parent's summary list.
 * Setting MyHeat or toggling BasedOnSummary rebuilds Lanes and switches RaceTitle between
 * HeatTitle and SummaryTitle. Those two titles raise no change notification and are read only
 * during that rebuild, so they must be set before MyHeat to appear. "Send" posts an IOData podium
 * command whose PodiumInfo holds the lanes whose rank checkbox is ticked, plus the rank mode. "Ok"
 * and "Cancel" both detach the accelerators, clear the button delegates and close the popup.
 */
using SyreDor.Class;
using SyreDor.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Translation;
using System.Windows;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Drc.Data;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Wpf.Framework.ViewModel;

namespace SyreDor.ViewModels
{
  public class SCBPodiumViewModel : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
  {
    #region Binding Properties
    /// <summary>
    /// Backing field for MyHeat; it is only assigned by the setter, and only with a non-null heat.
    /// </summary>
    private MvvmExtCstCompOneHeat m_Heat;
    public ObservableCollection<MvvmExtCstCompOneLane> Lanes { get; set; }
    public CustomDataWrapper<string> RaceTitle { get; set; }
    public string SummaryTitle { get; set; }
    public string HeatTitle { get; set; }
    public MvvmExtCstCompOneHeat MyHeat
    {
      get
      {
        return m_Heat;
      }
      set
      {
        // A null heat is ignored, leaving the current list and titles in place.
        if (value == null)
          return;
        m_Heat = value;
        // FillLaneList reads BasedOnSummary, so the flag's current value decides whether heat or
        // summary ranks fill the list.
        FillLaneList();
        InitializesHeaders();
      }
    }
    public CustomDataWrapper<bool> Check1 { get; set; }
    public CustomDataWrapper<bool> Check2 { get; set; }
    public CustomDataWrapper<bool> Check3 { get; set; }
    public CustomDataWrapper<bool> BasedOnSummary { get; set; }
    public CustomDataWrapper<string> RankHeader { get; set; }
    public CustomDataWrapper<string> NameHeader { get; set; }
    public CustomDataWrapper<string> NationHeader { get; set; }
    #endregion

    #region Commands
    public StCommand ButtonsCommand { get; private set; }
    #endregion
    #region Commands
    public StCommand ShortCutsCommand { get; private set; }
    #endregion
    // **************************************************
    public SCBPodiumViewModel()
    {
      if (DesignModeHelper.IsInDesignModeStatic)
        return;
      ExtendedConstructor();
    }
    // **************************************************
    private void ExtendedConstructor()
    {
      NationHeader = new CustomDataWrapper<string>();
      NameHeader = new CustomDataWrapper<string>();
      RankHeader = new CustomDataWrapper<string>();
      Check1 = new CustomDataWrapper<bool>();
      Check2 = new CustomDataWrapper<bool>();
      Check3 = new CustomDataWrapper<bool>();
      BasedOnSummary = new CustomDataWrapper<bool>();
      RaceTitle = new CustomDataWrapper<string>();
      Lanes = new ObservableCollection<MvvmExtCstCompOneLane>();

      // The handler is attached once here. Each later toggle rebuilds the list from MyHeat and
      // refreshes the title.
      BasedOnSummary.ValueChanged += BasedOnSummary_ValueChanged;

      // ***** Init Commands
      ButtonsCommand = new StCommand
      {
        CanExecuteDelegate = CanOnButtons,
        ExecuteDelegate = OnButtons,
      };
      ShortCutsCommand = new StCommand
      {
        ExecuteDelegate = OnShortCutsCommand,
      };
      // ***** Keyboard
      AQKeyboard.AddMyAccellerators(this);
    }

    private void BasedOnSummary_ValueChanged(bool obj)
    {
      FillLaneList();
      InitializesHeaders();
    }

    // *************************
    // ***** Command CanExe/OnExe delegates *******
    // *************************
    private bool CanOnButtons(Object o)
    {
      // Every parameter yields true, so the buttons are always enabled.
      string sProperty = o as string; ;
      switch (sProperty)
      {
        case "Ok":
          return true;
        case "Cancel":
          return true;
        case "Send":
          return true;
        default:
          return true;
      }
    }

    private void OnButtons(Object o)
    {
      string sProperty = o as string;
      AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, sProperty);
      switch (sProperty)
      {
        #region Send
        case "Send":
          // Without a heat, "Send" does nothing. Unlike lane presentation, a successful send
          // leaves the popup open.
          if (MyHeat == null)
            return;
          IOData mess2 = new IOData(null, IODType.Command, IODSCommand.Podium);
          mess2.Heat = MyHeat;
          PodiumInfo podiumInf = new PodiumInfo();
          if (BasedOnSummary.Value)
          {
            // Only lanes whose rank matches a ticked box are kept, sorted by summary rank. With
            // Check1 and Check3 ticked and summary ranks 1, 2 and 3 listed, the podium carries
            // ranks 1 and 3, in that order. Lanes tied on a rank are all included when that rank's
            // box is ticked.
            podiumInf.lanes = Lanes.Where(c=>((Check1.Value && c.SummaryRank.Value == 1)
                                           || (Check2.Value && c.SummaryRank.Value == 2)
                                           || (Check3.Value && c.SummaryRank.Value == 3))).OrderBy(c => c.SummaryRank.Value).ToList();
            podiumInf.Mode = PodiumInfo.mode.UseSummaryRank;
          }
          else
          {
            // This is the same selection as the summary case, but driven by heat rank, and the
            // mode tells the receiver which rank was used.
            podiumInf.lanes = Lanes.Where(c => ((Check1.Value && c.Rank.Value == 1)
                                               || (Check2.Value && c.Rank.Value == 2)
                                               || (Check3.Value && c.Rank.Value == 3))).OrderBy(c => c.Rank.Value).ToList();
            podiumInf.Mode = PodiumInfo.mode.UseHeatRank;
          }
          // The podium data travels in the message's Obj slot, alongside the heat.
          mess2.Obj = podiumInf;
          AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, mess2, this, DrcCmd.V1, MethodBase.GetCurrentMethod().Name, this);
          break;
        #endregion
        #region Ok
        // Accelerators and delegates are removed before closing, so the closed view model no
        // longer reacts to shortcuts or button commands.
        case "Ok":
          AQKeyboard.RemoveMyAccellerators(this, true);
          ButtonsCommand.CanExecuteDelegate = null;
          ButtonsCommand.ExecuteDelegate = null;
          AQPopupsAccess.Instance.CloseMyself(this);
          break;
        #endregion
        #region Cancel
        case "Cancel":
          AQKeyboard.RemoveMyAccellerators(this, true);
          ButtonsCommand.CanExecuteDelegate = null;
          ButtonsCommand.ExecuteDelegate = null;
          AQPopupsAccess.Instance.CloseMyself(this);
          break;
        #endregion
        #region default
        default:
          break;
          #endregion
      }
    }
    // *************************
    // ***** KeyShortCuts commands 
    public void OnShortCutsCommand(Object o)
    {
      // Shortcuts reuse the button handler, so a shortcut parameter such as "Send" acts exactly
      // like that button.
      string sProperty = o as string; ;
      OnButtons(sProperty);
    }

    // *************************
    // **********************
    private void InitializesHeaders()
    {
      // Only the rank header is translated here, with "Rank" as the fallback. The name and nation
      // headers are created but never given text.
      RankHeader.Value = TranslateProvider.GetTranslation("SCBPodiumView_RankHeader_TX", "Rank");

      if (BasedOnSummary.Value)
        RaceTitle.Value = SummaryTitle;
      else
        RaceTitle.Value = HeatTitle;
    }
    // *********************
    private void FillLaneList()
    {
      // Clearing first makes each call replace the list rather than append to it.
      Lanes.Clear();
      if (!BasedOnSummary.Value)
      {
        // Keeps switched-on lanes ranked below 4 and orders them by rank. For example, ranks 5, 2,
        // 1, 3 become 1, 2, 3.
        foreach (MvvmExtCstCompOneLane lc in MyHeat.LaneResults.Where(l => l.Rank.Value < 4 && l.IsLaneON.Value).OrderBy(l => l.Rank.Value))
        {
          // The count check guards the [0] index; only lanes whose first competitor has an id
          // above zero are shown.
          if (lc.CompetitorId.Count>0)
          if (lc.CompetitorId[0].CompetitorId.Value > 0)
          {
            lc.UpdateCompetitorData(0);
            Lanes.Add(lc);
          }
        }
      }
      else
      {
        // The summary branch takes its lanes from the race parent's summary list and applies the
        // same filters and ordering by SummaryRank.
        foreach (MvvmExtCstCompOneLane lc in MyHeat.GetRaceParent().SummaryList().Where(l => l.SummaryRank.Value < 4 && l.IsLaneON.Value).OrderBy(l => l.SummaryRank.Value))
        {
          if (lc.CompetitorId.Count>0)
          if (lc.CompetitorId[0].CompetitorId.Value > 0)
          {
            lc.UpdateCompetitorData(0);
            Lanes.Add(lc);
          }
        }
      }
    }
  }
}
