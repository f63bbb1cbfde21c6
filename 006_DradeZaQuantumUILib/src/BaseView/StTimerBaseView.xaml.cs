/*
 * Hosts the shell's working area: one main view plus edge-docked views in DockPanelBase, named
 * tabs in TabBase, and a printer panel published through StTimerShell.Print. The per-edge lists
 * record what AddDockView placed, so RemoveDockView can find elements by edge and index. While
 * loaded, the view listens to the shared timer's keep-alive event and turns it into the role and
 * on-air badge in TimerStateTitle and TimerStateBkgnd. Leaving the main view, through the leave
 * command or the HOME script command, asks that view's CanLeaveView before posting a home event
 * and showing the menu screen.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Drc;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseControl;
using DradeZa.Wpf.Framework.Commanding;
using System;
using System.Diagnostics;
using DradeZa.Wpf.Framework.Services;
using Dock = System.Windows.Controls.Dock;

namespace DradeZa.Quantum.UILib.BaseView
{
    /// <summary>
    /// Interaction logic for StTimerBaseView.xaml
    /// </summary>
    public partial class StTimerBaseView : UserControl
    {
        /// <summary>
        /// The single main view; ChangeDockMainView replaces it, and LeaveCmd_Executed requires it
        /// to be set.
        /// </summary>
        public StUserControl CurrentView { get; set; }
        
        /// <summary>
        /// The per-edge lists mirror the DockPanelBase children added by AddDockView;
        /// RemoveDockView's index is a position in one of these lists, not in Children.
        /// </summary>
        public List<StUserControl> CurrentTopViews { get; set; }

        public List<StUserControl> CurrentBottomViews { get; set; }

        public List<StUserControl> CurrentLeftViews { get; set; }

        public List<StUserControl> CurrentRightViews { get; set; }

        public List<StUserControl> CurrentTabViews { get; set; }

        /// <summary>
        /// All five dependency properties register with null metadata, so they start at their type
        /// defaults (null or false) until set; the constructor turns the printer panel on and
        /// expanded and gives it a title.
        /// </summary>
        public static readonly DependencyProperty PrinterTitleProperty =
                    DependencyProperty.Register("PrinterTitle", typeof(string),
                    typeof(StTimerBaseView), null);
        /// <summary>
        /// Get the current Top panel Title
        /// </summary>
        public string PrinterTitle
        {
            get { return (string)GetValue(PrinterTitleProperty); }
            set { SetValue(PrinterTitleProperty, value); }
        }

        public static readonly DependencyProperty MainTitleProperty =
            DependencyProperty.Register("MainTitle", typeof(string),
            typeof(StTimerBaseView), null);
        /// <summary>
        /// Get the Current Main View Title
        /// </summary>
        public string MainTitle
        {
            get { return (string)GetValue(MainTitleProperty); }
            set { SetValue(MainTitleProperty, value); }
        }

        public static readonly DependencyProperty ShowPrinterProperty =
                    DependencyProperty.Register("ShowPrinter", typeof(bool),
                    typeof(StTimerBaseView), null);
        /// <summary>
        /// Is the printer Panel Visible
        /// </summary>
        public bool ShowPrinter
        {
            get { return (bool)GetValue(ShowPrinterProperty); }
            set { SetValue(ShowPrinterProperty, value); }
        }

        public static readonly DependencyProperty ExpandPrinterProperty =
            DependencyProperty.Register("ExpandPrinter", typeof(bool),
            typeof(StTimerBaseView), null);
        /// <summary>
        /// Is the printer Panel Expanded
        /// </summary>
        public bool ExpandPrinter
        {
            get { return (bool)GetValue(ExpandPrinterProperty); }
            set { SetValue(ExpandPrinterProperty, value); }
        }

        /// <summary>
        /// Badge text and brush, written by TimerOnKeepAliveUI and cleared by ChangeDockMainView.
        /// </summary>
        public static readonly DependencyProperty TimerStateTitleProperty =
            DependencyProperty.Register("TimerStateTitle", typeof(string),
            typeof(StTimerBaseView), null);
        public string TimerStateTitle
        {
            get { return (string)GetValue(TimerStateTitleProperty); }
            set { SetValue(TimerStateTitleProperty, value); }
        }

        public static readonly DependencyProperty TimerStateBkgndProperty =
                    DependencyProperty.Register("TimerStateBkgnd", typeof(Brush),
                    typeof(StTimerBaseView), null);
        public Brush TimerStateBkgnd
        {
            get { return (Brush)GetValue(TimerStateBkgndProperty); }
            set { SetValue(TimerStateBkgndProperty, value); }
        }


        /// <summary>
        /// Constructor
        /// </summary>
        public StTimerBaseView()
        {
            Misc.AddToDictionnary("BaseView", this);
            InitializeComponent();
            CurrentTabViews = new List<StUserControl>();

            // ucPrinter is a named element from the XAML, so it exists only after
            // InitializeComponent has run; publishing it earlier would hand the shell null.
            StTimerShell.Print = this.ucPrinter;
            ExpandPrinter = true;
            ShowPrinter = true;
            this.CurrentBottomViews = new List<StUserControl>();
            this.CurrentTopViews = new List<StUserControl>();
            this.CurrentLeftViews = new List<StUserControl>();
            this.CurrentRightViews = new List<StUserControl>();
            this.PrinterTitle = "Printer";
            this.ScriptCommand = new StCommand();
            this.ScriptCommand.ExecuteDelegate = (o) => { this.OnScriptCommand(o); };
            TestScripts.Instance.RegisterForTestScripts("StTimerBaseView", this, this.GetType());
        }

        public StCommand ScriptCommand { get; private set; }

        /// <summary>
        /// Only the parameter "HOME" does anything: it runs the leave handler with null arguments,
        /// which that handler does not read. nErrorStep is never advanced here, so the logged step
        /// is 0; an error such as having no current view is logged rather than thrown.
        /// </summary>
        private void OnScriptCommand(object o)
        {
            int nErrorStep = 0;
            try
            {

                string parameters = o as string;
                if (parameters == "HOME")
                {
                    this.LeaveCmd_Executed(null, null);
                }
             }
            catch (Exception e)
            {
                ServiceProvider.Logger.Display(EventLogEntryType.Error, 0, "StTimerBaseView.OnScriptCommand,step:{0}, error: {1}", nErrorStep, e.Message.ToString());
            }
        }


        /// <summary>
        /// Removes every InputBinding declared on this control; nothing in this class adds them
        /// back.
        /// </summary>
        public void DisableEscapeKeyToLeave()
        {
            this.InputBindings.Clear();
        }

        /// <summary>
        /// Change the current main Window ( no name for dock v1.4m)
        /// </summary>
        /// <param name="viewTitle">Title of the view</param>
        /// <param name="element">Docking Element in the main view</param>
        public void ChangeDockMainView(string viewTitle, StUserControl element)
        {
            // The old view is removed and the new one appended, so after this call the main view
            // is the last child; the timer badge stays cleared until the next keep-alive.
            if (CurrentView != null)
            {
                DockPanelBase.Children.Remove(CurrentView);
            }
            DockPanelBase.Children.Add(element);
            CurrentView = element;
            MainTitle = viewTitle;
            TimerStateTitle = "";
            TimerStateBkgnd = TimerStateBkgnd = Brushes.Transparent;
        }

        /// <summary>
        /// Add a View to one of the dock place holder
        /// </summary>
        /// <param name="element">Docking Element</param>
        /// <param name="DockPlace">Docking Place for the Element</param>
        public void AddDockView(StUserControl element, Dock DockPlace)
        {
            // A Dock value outside the four cases records the element in no list, but the element
            // is still placed in the panel below.
            switch (DockPlace)
            {
                case Dock.Bottom:
                    CurrentBottomViews.Add(element);
                    break;
                case Dock.Left:
                    CurrentLeftViews.Add(element);
                    break;
                case Dock.Right:
                    CurrentRightViews.Add(element);
                    break;
                case Dock.Top:
                    CurrentTopViews.Add(element);
                    break;
            }
            System.Windows.Controls.DockPanel.SetDock(element, DockPlace);
            // Docked elements go just before the main view, so the main view stays the last child
            // and DockPanel lays out the edge views ahead of it. Example: Children [Top1, Main]
            // plus a Left view gives [Top1, Left, Main]. With no main view the element is
            // appended.
            int mainPos = CurrentView != null ? this.DockPanelBase.Children.IndexOf(CurrentView) : -1;
            if (mainPos >= 0)
            {
                this.DockPanelBase.Children.Insert(mainPos, element);
            }
            else
            {
                this.DockPanelBase.Children.Add(element);
            }
        }

        /// <summary>
        /// tabText defaults to name, and name goes into TabItem.Name, which WPF only accepts as a
        /// valid identifier-style name. An index of -1 appends; any other value goes to Insert and
        /// must lie within 0..Count. The new tab becomes selected.
        /// </summary>
        public void AddTab(UserControl detail, string name, string tabText = null, int index = -1)
        {
            if (tabText == null)
            {
                tabText = name;
            }
            var it = new TabItem();
            it.Content = detail;
            it.Header = tabText;
            it.Name = name;
            if (index == -1)
            {
                TabBase.Items.Add(it);
            }
            else
            {
                TabBase.Items.Insert(index, it);
            }
            TabBase.SelectedItem = it;
        }

        public void RemoveTab(string name)
        {
            // Starts from an unattached TabItem, so with no match Remove gets an item that is not
            // in the list and the tabs stay as they are; with several matches the last one found
            // is removed. Every item must be a TabItem, since the loop casts each one.
            var it = new TabItem();
            foreach (TabItem tab in TabBase.Items)
            {
                if (tab.Name == name)
                {
                    it = tab;
                }
            }
            TabBase.Items.Remove(it);
        }

        /// <summary>
        /// Renames every tab with that name; entries that are not TabItems are skipped.
        /// </summary>
        public void ChangeTabText(string tabViewName, string text)
        {
            foreach (var tabView in TabBase.Items)
            {
                TabItem ti = tabView as TabItem;
                if (ti != null && ti.Name == tabViewName)
                {
                    ti.Header = text;
                }
            }
        }

        /// <summary>
        /// Both overloads set IsSelected on each match, so with several matches the last one ends
        /// up selected.
        /// </summary>
        public void SelectTabView(string tabName)
        {
            foreach (var tabView in TabBase.Items)
            {
                TabItem ti = tabView as TabItem;
                if (ti != null && ti.Name == tabName)
                {
                    ti.IsSelected = true;
                }
            }
        }

        public void SelectTabView(UserControl ctrl)
        {
            foreach (var tabView in TabBase.Items)
            {
                TabItem ti = tabView as TabItem;
                if (ti != null && ti.Content == ctrl)
                {
                    ti.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Returns the Name of the first selected tab, or "" when no tab is selected or Items is
        /// empty.
        /// </summary>
        public string GetSelectedTabViewName()
        {
            foreach (var tabView in TabBase.Items)
            {
                TabItem tab = tabView as TabItem;
                if (tab != null && tab.IsSelected)
                {
                    return tab.Name;
                }
            }

            return "";
        }

        /// <summary>
        /// Remove a view to one of the dock place holder
        /// </summary>
        /// <param name="index"></param>
        /// <param name="dockPlace">Docking Place for the Element</param>
        public void RemoveDockView(int index, Dock dockPlace)
        {
            // An index outside the chosen list returns before the panel is touched. For a Dock
            // value matching no case, element stays a new StUserControl that is not in Children,
            // so the final Remove changes nothing.
            StUserControl element = new StUserControl();
            switch (dockPlace)
            {
                case Dock.Bottom:
                    if (index < CurrentBottomViews.Count && index >= 0)
                    {
                        element = CurrentBottomViews[index];
                        CurrentBottomViews.RemoveAt(index);
                    }
                    else
                        return;
                    break;
                case Dock.Left:
                    if (index < CurrentLeftViews.Count && index >= 0)
                    {
                        element = CurrentLeftViews[index];
                        CurrentLeftViews.RemoveAt(index);
                    }
                    else
                        return;
                    break;
                case Dock.Right:
                    if (index < CurrentRightViews.Count && index >= 0)
                    {
                        element = CurrentRightViews[index];
                        CurrentRightViews.RemoveAt(index);
                    }
                    else
                        return;
                    break;
                case Dock.Top:
                    if (index < CurrentTopViews.Count && index >= 0)
                    {
                        element = CurrentTopViews[index];
                        CurrentTopViews.RemoveAt(index);
                    }
                    else
                        return;
                    break;
            }
            this.DockPanelBase.Children.Remove(element);
        }

        /// <summary>
        /// Drops children from the front until one is left. Because ChangeDockMainView appends the
        /// main view and AddDockView inserts docks before it, the child that remains is the main
        /// view when one is set; the edge lists are then emptied to match.
        /// </summary>
        public void RemoveAllDocks ()
        {
            while ( this.DockPanelBase.Children.Count > 1 )
            {
                this.DockPanelBase.Children.RemoveAt(0);
            }
            this.CurrentBottomViews.Clear();
            this.CurrentTopViews.Clear();
            this.CurrentRightViews.Clear();
            this.CurrentLeftViews.Clear();
        }


        /// <summary>
        /// Called when the view is loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Loaded(object sender, RoutedEventArgs e)
        {
            // Subscribes while in the visual tree and unsubscribes on unload, so the shared timer
            // stops calling into a view that has been removed.
            StTimerShell.NewTimer.OnKeepAliveUI += TimerOnKeepAliveUI;
        }

        /// <summary>
        /// Called when the view is unloaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Unloaded(object sender, RoutedEventArgs e)
        {
            StTimerShell.NewTimer.OnKeepAliveUI -= TimerOnKeepAliveUI;
        }

        /// <summary>
        /// Called on each keep-alive notification of the timer
        /// </summary>
        /// <param name="Sender"></param>
        /// <param name="KeepAliveInfo"></param>
        private void TimerOnKeepAliveUI(object Sender, TfKeepAliveEventArgs KeepAliveInfo)
        {
            // Builds the badge from two translated parts, role first and air state second. With
            // the default texts, a main timer with the switch on gives "Primary On Air " on light
            // green, and a backup timer off air gives "Secondary " plus the not-on-air text on the
            // bkgndPanelColor resource brush. A notice that is not alive clears both.
            if (KeepAliveInfo.IsAlive)
            {
                if (StTimerShell.NewTimer.IsMainTimer)
                {
                    TimerStateTitle = TranslateProvider.GetTranslation("BaseView_Main_TX", "Primary ");
                }
                else
                {
                    TimerStateTitle = TranslateProvider.GetTranslation("BaseView_Backup_TX", "Secondary ");
                }
                if (StTimerShell.NewTimer.MainBackupSwitchPos)
                {
                    TimerStateTitle += TranslateProvider.GetTranslation("BaseView_OnAir_TX", "On Air ");
                    TimerStateBkgnd = Brushes.LightGreen;
                }
                else
                {
                    TimerStateTitle += TranslateProvider.GetTranslation("BaseView_NotOnAir_TX", "");
                    TimerStateBkgnd = (Brush)Application.Current.Resources["bkgndPanelColor"];
                }
            }
            else
            {
                this.TimerStateTitle = "";
                this.TimerStateBkgnd = Brushes.Transparent;
            }
        }

        private void LeaveCmd_Executed(object sender, ExecutedRoutedEventArgs e)
        {
           // CurrentView must be set; when its CanLeaveView declines, nothing happens and the view
           // stays.
           if (CurrentView.CanLeaveView() == true)
            {
               DrcApp.PostMess("QuantumUIHomeEvent", 0, 0, null, null, DrcCmd.StCommand);
               StTimerShell.Shell.DisplayMenuScreen();
            }
        }

        /// <summary>
        /// LeaveCmd_Executed -->Check if ESCW is allowed to leave 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LeaveCmd_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Always enabled; the actual refusal comes from CanLeaveView when the command runs.
            e.CanExecute = true;
        }


    }
}
