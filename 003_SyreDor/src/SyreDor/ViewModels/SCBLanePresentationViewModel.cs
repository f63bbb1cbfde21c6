/*
 * Shows the lanes of one heat that have a competitor, ordered by lane number, and sends a
 * lane-presentation command for the selected lane. Setting MyHeat rebuilds Lanes and selects the
 * first entry. "Send" posts an IOData command carrying the heat and the selected lane number, then
 * moves the selection to the next lane. Sending the last lane falls through to "Ok", which
 * detaches the keyboard accelerators, clears the button delegates and closes the popup. In design
 * mode the constructor returns early, so no wrapper, collection or command is created.
 */
using SyreDor.Class;
using SyreDor.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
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
  public class SCBLanePresentationViewModel : ViewModelBase, System.ComponentModel.INotifyPropertyChanged
  {
    #region Binding Properties
    /// <summary>
    /// Backing field for MyHeat; it is only assigned by the setter, and only with a non-null heat.
    /// </summary>
    private MvvmExtCstCompOneHeat m_Heat;
    public ObservableCollection<MvvmExtCstCompOneLane> Lanes { get; set; }
    public CustomDataWrapper<MvvmExtCstCompOneLane> SelectedLane { get; set; }
    public MvvmExtCstCompOneHeat MyHeat
    {
      get
      {
        return m_Heat;
      }
      set
      {
        // A null heat is ignored, so the previous heat, lane list and selection stay as they are.
        if (value == null)
          return;
        m_Heat = value;
        Lanes.Clear();
        // Lanes are ordered by Lane.Value, so results for lanes 3, 1, 2 are listed as 1, 2, 3.
        foreach (MvvmExtCstCompOneLane lc in MyHeat.LaneResults.OrderBy(c => c.Lane.Value))
        {
          // The count check guards the [0] index; a lane is kept only if its first competitor
          // entry has an id above zero.
          if (lc.CompetitorId.Count>0)
          if (lc.CompetitorId[0].CompetitorId.Value>0)
          {
            Lanes.Add(lc);
            lc.UpdateCompetitorData(-1);
          }
        }
        // If no lane qualifies, SelectedLane is left unchanged rather than cleared.
        if (Lanes.Count > 0)
          SelectedLane.Value = Lanes[0];
        this.NotifyPropertyChanged("MyHeat");
      }
    }

    public CustomDataWrapper<string> LaneHeader { get; set; }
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
    public SCBLanePresentationViewModel()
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
      LaneHeader = new CustomDataWrapper<string>();
      SelectedLane = new CustomDataWrapper<MvvmExtCstCompOneLane>();
      Lanes = new ObservableCollection<MvvmExtCstCompOneLane>();

      // Only LaneHeader gets a translated text here, with "Lane" as the fallback.
      InitializesHeaders();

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

    // *************************
    // ***** Command CanExe/OnExe delegates *******
    // *************************
    private bool CanOnButtons(Object o)
    {
      // Every parameter, including null and unknown strings, yields true, so the buttons are
      // always enabled.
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
      // A parameter that is not a string becomes null, reaches the default case and is only
      // logged.
      string sProperty = o as string;
      AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", this.GetType().Name, System.Reflection.MethodBase.GetCurrentMethod().Name, sProperty);
      switch (sProperty)
      {
        #region Send
        case "Send":
          if (MyHeat == null)
            return;
          if (SelectedLane.Value==null)
            return;
          IOData mess2 = new IOData(null, IODType.Command, IODSCommand.LanePresentation);
          mess2.Heat = MyHeat;
          mess2.Lane = SelectedLane.Value.Lane.Value;
          AQTasksAccess.Instance.AQPostMessage(DRCMsg.IO_DATA.ToString(), 0, 0, mess2, this, DrcCmd.V1, MethodBase.GetCurrentMethod().Name, this);
          // Advances the selection through the collection's default view. With lanes 1, 2, 3 and
          // lane 2 sent, the selection becomes lane 3. After lane 3 is sent, the view moves past
          // the end, CurrentItem is null, SelectedLane becomes null and the popup closes via "Ok".
          ICollectionView collectionView = CollectionViewSource.GetDefaultView(Lanes);
          if (collectionView != null)
          {
            collectionView.MoveCurrentTo(SelectedLane.Value);
            collectionView.MoveCurrentToNext();
            SelectedLane.Value = (MvvmExtCstCompOneLane)collectionView.CurrentItem;
            if (collectionView.CurrentItem == null)
            {
              OnButtons("Ok");
              return;
            }
          }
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
        // Does the same as "Ok"; messages already posted by "Send" are not withdrawn.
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
      // Shortcuts go through the same handler as the buttons, so a shortcut parameter such as
      // "Send" acts exactly like that button.
      string sProperty = o as string; ;
      OnButtons(sProperty);
    }

    // *************************
    // **********************
    private void InitializesHeaders()
    {
      LaneHeader.Value = TranslateProvider.GetTranslation("SCBLanePresentationView_LaneHeader_TX", "Lane");
    }
  }
}
