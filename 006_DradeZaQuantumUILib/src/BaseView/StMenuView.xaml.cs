/*
 * Shows a tree of StMenu definitions as a list the user can move through. DisplayMenu changes
 * which menu's items the list shows. GoToView acts on a chosen index: it either builds that item's
 * view class and hands it to the shell, or moves into a sub-menu or back out of one. Clicks on a
 * list row, Enter, Escape and the test-script command all lead to GoToView. A list of names is
 * pushed and popped with each sub-menu move and joined into the breadcrumb text bound to
 * hierarchyBox.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.Translation;
using DradeZa.Wpf.Framework.Commanding;
using DradeZa.Wpf.Framework.Services;

namespace DradeZa.Quantum.UILib.BaseView
{
    /// <summary>
    /// Interaction logic for StMenuView.xaml
    /// </summary>
    public partial class StMenuView : UserControl
    {
        private readonly StMenuViewData m_Data = new StMenuViewData();
        /// <summary>
        /// Set as hierarchyBox's DataContext; each set of LabelHierarchy raises a change
        /// notification, so the shown breadcrumb follows every rebuild done by HierarchyDisplay.
        /// </summary>
        public class StMenuViewData : Notifier
        {

            private string m_Label;
            public string LabelHierarchy
            {
                get
                {
                    return m_Label;
                }
                set
                {
                    m_Label = value;
                    OnPropertyChanged("LabelHierarchy");
                }
            }
        }

        /// <summary>
        /// Breadcrumb names from the root down; the home text added in the constructor is the first
        /// entry, and HierarchyDisplay never pops the last remaining one.
        /// </summary>
        private List<string> m_Hierarchy = new List<string>();
        private readonly StMenu m_MainMenuEntryPoint;

        /// <summary>
        /// Menu whose MenuItemCollection is in the list; GoToView and the loaded handler index into
        /// it, so DisplayMenu has to set it before either runs.
        /// </summary>
        private StMenu m_CurrentMenu;

        public StMenuView(StMenu menuDefinition)
        {
            Misc.AddToDictionnary("StMenuView", this);
            this.InitializeComponent();

            LastSelectedIdx = 0;
            menuListView.DataContext = m_CurrentMenu;
            titleBox.Text = StTimerShell.Shell.GetText(StTimerShell.ShellTexts.MainMenuName);
            hierarchyBox.DataContext = m_Data;
            this.HierarchyDisplay(StTimerShell.Shell.GetText(StTimerShell.ShellTexts.Home), false);
            this.m_MainMenuEntryPoint = menuDefinition;
            DisplayMenu(this.m_MainMenuEntryPoint, 0);
            this.ScriptCommand = new StCommand();
            this.ScriptCommand.ExecuteDelegate = (o) => { this.OnScriptCommand(o); };
            TestScripts.Instance.RegisterForTestScripts("StMenuView", this, this.GetType());
        }

        public StCommand ScriptCommand { get; private set; }

        /// <summary>
        /// Treats the script parameter as an item index in the current menu, e.g. "2" runs
        /// GoToView(2). nErrorStep counts finished steps so the log shows where it failed: a null
        /// or non-numeric string throws at int.Parse and logs step 1, and a failure inside GoToView
        /// logs step 2.
        /// </summary>
        private void OnScriptCommand(object o)
        {
            int nErrorStep = 0;
            try
            {

                string parameters = o as string;
                nErrorStep++;
                int nIndex = int.Parse(parameters);
                nErrorStep++;
                this.GoToView(nIndex);
                nErrorStep++;
            }
            catch (Exception e)
            {
                ServiceProvider.Logger.Display(EventLogEntryType.Error, 0, "StMenuView.OnScriptCommand,step:{0}, error: {1}", nErrorStep, e.Message);
            }
        }


        /// <summary>
        /// Index last passed to GoToView; the loaded handler restores it as the list selection when
        /// the control is shown again.
        /// </summary>
        private int LastSelectedIdx { get; set; }

        /// <summary>
        /// load a menu in the list
        /// </summary>
        /// <param name="menuDef"></param>
        /// <param name="selectItem"></param>
        public void DisplayMenu(StMenu menuDef, int selectItem)
        {
            m_CurrentMenu = menuDef;
            menuListView.DataContext = m_CurrentMenu.MenuItemCollection;
            // Any negative selectItem falls back to the first row, e.g. -1 selects index 0.
            if (selectItem > -1)
            {
                menuListView.SelectedIndex = selectItem;
            }
            else
            {
                menuListView.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Restores the last chosen row and gives the list keyboard focus, so keys reach it without
        /// a click first; then re-translates each item.
        /// </summary>
        private void menuListView_Loaded(object sender, RoutedEventArgs e)
        {
            menuListView.Focus();
            Keyboard.Focus(menuListView);

            menuListView.SelectedIndex = LastSelectedIdx;
            foreach (StMenuItem item in m_CurrentMenu.MenuItemCollection)
            {
                // "Not Defined" marks an item with no translation key, and its text is left as
                // given; otherwise the current text is passed as the second argument to
                // GetTranslation.
                if (item.MenuDescriptionLabel != "Not Defined")
                {
                    item.MenuDescription = TranslateProvider.GetTranslation(item.MenuDescriptionLabel, item.MenuDescription);
                }
                if (item.MenuItemNameLabel != "Not Defined")
                {
                    item.MenuItemName = TranslateProvider.GetTranslation(item.MenuItemNameLabel, item.MenuItemName);
                }
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {

        }

        private void GoToView(int selectedMenuItem)
        {
            // Same translation pass as on load, so the item name pushed onto the breadcrumb below
            // is the translated one.
            foreach (StMenuItem item in m_CurrentMenu.MenuItemCollection)
            {
                if (item.MenuDescriptionLabel != "Not Defined")
                {
                    item.MenuDescription = TranslateProvider.GetTranslation(item.MenuDescriptionLabel, item.MenuDescription);
                }
                if (item.MenuItemNameLabel != "Not Defined")
                {
                    item.MenuItemName = TranslateProvider.GetTranslation(item.MenuItemNameLabel, item.MenuItemName);
                }
            }
            // Negative indexes, such as the -1 a ListView reports with nothing selected, open
            // nothing and are only stored in LastSelectedIdx.
            if (selectedMenuItem > -1 && m_CurrentMenu.MenuItemCollection[selectedMenuItem] != null)
            {

                // ------------------------------------------------------------------------------------------
                // Display the selected view
                if (m_CurrentMenu.MenuItemCollection[selectedMenuItem].MenuClassType != null)
                {
                    StMenuItem myItem = m_CurrentMenu.MenuItemCollection[selectedMenuItem];
                    if (myItem != null)
                    {
                        UIElement myElement = null;
                        // Items with ClassArgs are built through the constructor matching those
                        // arguments, others through the parameterless one; the instance must be an
                        // StUserControl, since the shell call casts to it.
                        if (myItem.ClassArgs == null)
                        {
                            myElement = (UIElement)Activator.CreateInstance(myItem.MenuClassType);
                        }
                        else
                        {
                            myElement = (UIElement)Activator.CreateInstance(myItem.MenuClassType, myItem.ClassArgs);
                        }

                        StTimerShell.Shell.DisplayChronoScreen((StUserControl)myElement, TranslateProvider.GetTranslation(m_CurrentMenu.MenuItemCollection[selectedMenuItem].MenuItemNameLabel, m_CurrentMenu.MenuItemCollection[selectedMenuItem].MenuItemName));
                    }
                }
                else
                {
                    // ------------------------------------------------------------------------------------------
                    // Display sub-menu
                    if (m_CurrentMenu.MenuItemCollection[selectedMenuItem].SubMenu != null)
                    {
                        int lastIndex = 0;
                        // Going forward, the current menu records the chosen index and the item
                        // name is pushed onto the breadcrumb. For a back item, the target menu's
                        // SelectedItem is read as the row to reselect, then reset to 0, and the
                        // breadcrumb is popped. E.g. choosing row 3 of the main menu stores 3
                        // there, and a back item leading to the main menu later reselects row 3.
                        if (m_CurrentMenu.MenuItemCollection[selectedMenuItem].BackItem == false)
                        {
                            m_CurrentMenu.SelectedItem = selectedMenuItem;
                            HierarchyDisplay(m_CurrentMenu.MenuItemCollection[selectedMenuItem].MenuItemName, false);
                        }
                        else
                        {
                            lastIndex = m_CurrentMenu.MenuItemCollection[selectedMenuItem].SubMenu.SelectedItem;
                            m_CurrentMenu.MenuItemCollection[selectedMenuItem].SubMenu.SelectedItem = 0;
                            HierarchyDisplay("", true);
                        }
                        DisplayMenu(m_CurrentMenu.MenuItemCollection[selectedMenuItem].SubMenu, lastIndex);
                    }
                }
            }
            LastSelectedIdx = selectedMenuItem;
        }

        /// <summary>
        /// Pushes a name, or pops the last one for a back move, then rebuilds the text with " &gt;
        /// " between entries: [Home, Setup] gives "Home &gt; Setup", and after a pop [Home] gives
        /// "Home".
        /// </summary>
        private void HierarchyDisplay(string menuItemName, bool isBackItem)
        {
            if (isBackItem)
            {
                if (m_Hierarchy.Count > 1)
                {
                    m_Hierarchy.Remove(m_Hierarchy.Last());
                }
            }
            else
            {
                m_Hierarchy.Add(menuItemName);
            }

            int count = 1;
            m_Data.LabelHierarchy = string.Empty;
            foreach (var hierarchy in m_Hierarchy)
            {
                if (count < m_Hierarchy.Count)
                {
                    m_Data.LabelHierarchy += hierarchy + " > ";
                }
                else
                {
                    m_Data.LabelHierarchy += hierarchy;
                }
                count++;
            }

        }

        /// <summary>
        /// Escape handling: calls GoToView for each item flagged BackItem in the current menu, so a
        /// menu without a back item ignores Escape.
        /// </summary>
        private void ReturnToMenu()
        {
            int nLoop = 0;
            foreach( StMenuItem item in m_CurrentMenu.MenuItemCollection )
            {
                if( item.BackItem )
                {
                    GoToView(nLoop);
                }
                ++nLoop;
            }
        }
        private void listView_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Walks up the visual tree from the element actually clicked; only a click inside a
            // ListViewItem navigates, so clicks on empty list space or the scrollbar open nothing.
            var dep = (DependencyObject)e.OriginalSource;
            while ((dep != null) && !(dep is ListViewItem))
            {
                dep = System.Windows.Media.VisualTreeHelper.GetParent(dep);
            }

            if (dep is ListViewItem)
            {
                GoToView(menuListView.SelectedIndex);
            }
        }

        private void listView_KeyDown(object sender, KeyEventArgs e)
        {
            if ((e.Key == System.Windows.Input.Key.Enter) || (e.Key == System.Windows.Input.Key.Return))
            {
                GoToView(menuListView.SelectedIndex);
            }
            else if (e.Key == System.Windows.Input.Key.Escape)
            {
                ReturnToMenu();
            }
        }

        private void menuListView_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var selectedItem = menuListView.SelectedItem;
        }

    }
}
