/*
 * Keeps a registry of open popup windows. Each entry links the window, its DataContext view model,
 * the object that opened it and an optional command name. The shared AQPopups instance comes from
 * AQPopupsAccess.Instance. An opener creates a popup with CreateMyPopup and can later close it or
 * read its view model through its own reference. The popup's view model can close itself with
 * CloseMyself, or run a command on its opener through CmdToPopupParent. All lookups compare
 * references and use the first matching entry.
 */
using System.Collections.ObjectModel;
using System.Reflection;
using System.Windows;
using DradeZa.Wpf.Framework.Commanding;

namespace SyreDor.Class
{
    //----------------------------------------------------------------------------
    //------------------------------------------------------------------
    public class AQPopupsAccess
    {
        //Implementing Singleton Pattern
        private static AQPopups m_Instance;

        public static AQPopups Instance
        {
            get
            {
                // The instance is created lazily on first read and then shared by every caller.
                return m_Instance ?? (m_Instance = new AQPopups());
            }
        }

    }
    //------------------------------------------------------------------
    public class AQPopups
    {
        //--------------------------------------
        public class OnePopup
        {
            public object m_popup;
            public object m_popupVM;
            public object m_parent;
            public string m_commandName;
        }

        private delegate void NoArgDelegate();

        /// <summary>
        /// The field is public as well as exposed through Popups, so entries can be changed from
        /// outside without going through these methods.
        /// </summary>
        public ObservableCollection<OnePopup> m_popups;

        public ObservableCollection<OnePopup> Popups
        {
            get { return this.m_popups; }
        }

        //--------------------------------------
        public AQPopups()
        {
            m_popups = new ObservableCollection<OnePopup>();
        }

        //--------------------------------------
        public void CreateMyPopup(object popupWnd, object parent, string commandName = "", bool modal = true)
        {
            // An entry is registered only when popupWnd is a Window; any other object is silently
            // ignored and nothing is shown.
            OnePopup op = new OnePopup();
            op.m_commandName = commandName;
            op.m_popup = popupWnd;
            Window wnd = popupWnd as Window;
            if (wnd != null)
            {
                // The view model is captured once, here. A DataContext assigned after this point
                // is not seen by lookups that search by view model.
                op.m_popupVM = wnd.DataContext;
                op.m_parent = parent;

                m_popups.Add(op);
                Window wndPopup = popupWnd as Window;
                wndPopup.Topmost = true;
                if (modal)
                {
                    // ShowDialog blocks until the window closes. The entry stays in the list
                    // afterwards unless CloseMyPopup or CloseMyself removed it.
                    wndPopup.ShowDialog();
                }
                else
                {
                    wndPopup.Show();
                }
            }
        }

        //--------------------------------------
        public object GetMyPopupDataContext(object parent)
        {
            foreach (OnePopup op in m_popups)
            {
                // The == on object compares references; when one parent opened several popups, the
                // earliest registered one is returned.
                if (op.m_parent == parent)
                    return op.m_popupVM;
            }
            return null;
        }

        //--------------------------------------
        public void CloseMyPopup(object parent)
        {
            OnePopup foundPopup = null;
            foreach (OnePopup op in m_popups)
            {
                if (op.m_parent == parent)
                {
                    foundPopup = op;
                    break;
                }
            }
            if (foundPopup != null)
            {
                // The entry is removed before the window is closed, so anything reacting to the
                // close no longer finds it in Popups.
                m_popups.Remove(foundPopup);
                Window wndPopup = foundPopup.m_popup as Window;
                if (wndPopup != null)
                    wndPopup.Close();
            }
        }

        //--------------------------------------
        public void CloseMyself(object popupVM)
        {
            OnePopup foundPopup = null;
            foreach (OnePopup op in m_popups)
            {
                if (op.m_popupVM == popupVM)
                {
                    foundPopup = op;
                    break;
                }
            }
            if (foundPopup != null)
            {
                m_popups.Remove(foundPopup);
                Window wndPopup = foundPopup.m_popup as Window;
                if (wndPopup != null)
                    wndPopup.Close();

                //Execute Close command for the popup ViewModel
                PropertyInfo cmdInfo = foundPopup.m_popupVM.GetType().GetProperty("CloseCommand");
                if (cmdInfo != null)
                {
                    StCommand cmd = cmdInfo.GetValue(foundPopup.m_popupVM, null) as StCommand;
                    if (cmd != null)
                    {
                        cmd.Execute(null);
                    }
                }

                //Reset some references
                foundPopup.m_parent = null;
                foundPopup.m_popup = null;
                foundPopup.m_popupVM = null;
            }
        }

        //--------------------------------------
        public int CmdToPopupParent(object popupVM, string parameter)
        {
            foreach (OnePopup op in m_popups)
            {
                if (op.m_popupVM == popupVM)
                {
                    // The parent's property is found by the command name given at creation. With
                    // no property of that name, or one that is not an StCommand, the method
                    // returns 0 and runs nothing.
                    PropertyInfo prinfo = op.m_parent.GetType().GetProperty(op.m_commandName);
                    if (prinfo == null)
                        return 0;
                    StCommand cm = prinfo.GetValue(op.m_parent, null) as StCommand;
                    if (cm == null)
                        return 0;
                    cm.Execute(parameter);
                    // 1 means a command was executed; 0 means no popup matched this view model or
                    // no command was found.
                    return 1;
                }
            }
            return 0;
        }

        //--------------------------------------
        public int CmdToPopup(object parameter, object parent)
        {
            // Only the first popup registered for this parent is tried. The result is 1 if a
            // command was executed and 0 otherwise.
            foreach (OnePopup op in m_popups)
            {
                if (op.m_parent == parent)
                {
                    PropertyInfo prinfo = op.GetType().GetProperty("MessageToPopup");
                    if (prinfo == null)
                        return 0;
                    StCommand cm = prinfo.GetValue(op.m_parent, null) as StCommand;
                    if (cm == null)
                        return 0;
                    cm.Execute(parameter);
                    return 1;
                }
            }
            return 0;
        }
    }
}
