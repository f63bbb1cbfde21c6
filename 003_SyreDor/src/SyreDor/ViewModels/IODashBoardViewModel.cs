/*
 * Backs a dashboard of six buttons, each bound to the IODashBoard object of one of the first six
 * IO setup entries, and opens a button's context menu when the shared command fires. Outside
 * design mode, construction fills the six wrappers and registers for two DRC messages. A change to
 * the Timing tab re-reads the same six entries so the buttons follow the current setup, and the
 * home event unregisters both handlers. The command parameter is a button name, which is looked up
 * in the view stored under "IODashBoardView".
 */
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.Interfaces;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.ViewModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Reflection;
using DradeZa.Wpf.Framework;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;

namespace SyreDor.ViewModels
{
    public class IODashBoardViewModel : ViewModelBase
    {
        /// <summary>
        /// Holds the DRC message registrations and is non-null exactly while this instance is
        /// registered. RegisterMyDrcMessages relies on this to ignore repeated register or
        /// unregister calls.
        /// </summary>
        private AQDrcMessageList m_MyDrcMessageList;
        /// <summary>
        /// ButtonN carries the MyIOSCB of IOs[N-1], or null when that object is not an IODashBoard.
        /// </summary>
        public CustomDataWrapper<IODashBoard> Button1 { get; set; }
        public CustomDataWrapper<IODashBoard> Button2 { get; set; }
        public CustomDataWrapper<IODashBoard> Button3 { get; set; }
        public CustomDataWrapper<IODashBoard> Button4 { get; set; }
        public CustomDataWrapper<IODashBoard> Button5 { get; set; }
        public CustomDataWrapper<IODashBoard> Button6 { get; set; }
        public StCommand ButtonsCommand { get; private set; }

        #region Constructors
        public IODashBoardViewModel()
        {
            // Detect if we are in design mode
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                // In the designer the wrappers and the command are never created and no messages
                // are registered, so bindings see null.
                return;
            }

            ExtendedConstructor();
        }

        private void ExtendedConstructor()
        {
            this.Button1 = new CustomDataWrapper<IODashBoard>();
            this.Button2 = new CustomDataWrapper<IODashBoard>();
            this.Button3 = new CustomDataWrapper<IODashBoard>();
            this.Button4 = new CustomDataWrapper<IODashBoard>();
            this.Button5 = new CustomDataWrapper<IODashBoard>();
            this.Button6 = new CustomDataWrapper<IODashBoard>();

            // Reads entries 0 through 5, so the IO setup context must hold at least six IOs. The
            // as-cast leaves Value null for any entry whose MyIOSCB is of another type.
            Button1.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[0].MyIOSCB as IODashBoard;
            Button2.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[1].MyIOSCB as IODashBoard;
            Button3.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[2].MyIOSCB as IODashBoard;
            Button4.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[3].MyIOSCB as IODashBoard;
            Button5.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[4].MyIOSCB as IODashBoard;
            Button6.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[5].MyIOSCB as IODashBoard;

            this.ButtonsCommand = new StCommand { ExecuteDelegate = o => this.ShowContextMenu(o) };
            this.RegisterMyDrcMessages(true);
        }
        #endregion

        #region DRC Messages Registration
        /// <summary>
        /// Registers (true) or unregisters (false) both handlers as a pair. For example, calling it
        /// with true twice registers once, because the second call finds a list and returns;
        /// calling it with false before any registration does nothing.
        /// </summary>
        public void RegisterMyDrcMessages(bool fRegister)
        {
            if ((fRegister) && (m_MyDrcMessageList != null))
            {
                return;
            }

            if ((!fRegister) && (m_MyDrcMessageList == null))
            {
                return;
            }

            if (this.m_MyDrcMessageList == null)
            {
                this.m_MyDrcMessageList = new AQDrcMessageList();
            }

            this.m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.QuantumUIHomeEvent.ToString(), this.OnLeaveView);
            this.m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.MEET_SELECTED_TAB_CHANGED.ToString(), this.OnSelectedTabChanged);

            // Dropping the list after unregistering lets a later call with true build a fresh list
            // and register again.
            if (!fRegister)
            {
                this.m_MyDrcMessageList = null;
            }
        }

        private void OnLeaveView(long l,long params1, object dummy1, object dummy2)
        {
            AQDebugAccess.Instance.DebugMessage(DebugCategory.OnMessage, "On Message" + GetType()?.ToString() + " " + MethodBase.GetCurrentMethod().Name);

            // After the home event this view model stops refreshing its buttons on tab changes,
            // until something registers it again.
            this.RegisterMyDrcMessages(false);
        }

        private void OnSelectedTabChanged(long prevSelectedTab, long selectedTab, object dummy1, object dummy2)
        {
            // The message's two long arguments carry tab values. Only a change to Timing refreshes
            // the buttons, and that selected tab is recorded in RaceViewModel's static field.
            var mySelectedTab = (RaceTabs)selectedTab;
            var myPrevSelectedTab = (RaceTabs)prevSelectedTab;

            if (mySelectedTab == RaceTabs.Timing)
            {
                RaceViewModel.m_PreviousSelectedTab = (int)mySelectedTab;
                // Uses the same lookup as construction, so IO setup changes made while another tab
                // was shown appear when Timing is selected again.
                Button1.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[0].MyIOSCB as IODashBoard;
                Button2.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[1].MyIOSCB as IODashBoard;
                Button3.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[2].MyIOSCB as IODashBoard;
                Button4.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[3].MyIOSCB as IODashBoard;
                Button5.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[4].MyIOSCB as IODashBoard;
                Button6.Value = DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[5].MyIOSCB as IODashBoard;
            }
        }
        #endregion

        private void ShowContextMenu(object btnName)
        {
            // Each lookup below stops silently when it fails: no registered view, no child Button
            // with that name, or a button without a ContextMenu.
            var myBtnName = btnName as string;

            var myIODashBoardView = Misc.GetFromDictionnary("IODashBoardView") as IODashBoardView;
            if (myIODashBoardView == null)
            {
                return;
            }

            var myButton = myIODashBoardView.FindChild<Button>(myBtnName);
            if (myButton == null)
            {
                return;
            }

            if (myButton.ContextMenu == null)
            {
                return;
            }

            // Anchoring the menu to the button itself opens it directly beneath the button that
            // was pressed.
            myButton.ContextMenu.PlacementTarget = myButton;
            myButton.ContextMenu.Placement = PlacementMode.Bottom;
            myButton.ContextMenu.IsOpen = true;
        }

    }
}
