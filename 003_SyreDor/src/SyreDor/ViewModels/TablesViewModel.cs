/*
 * Holds the selected tab index of the tables view in a wrapper created only outside design mode.
 * It also declares a separate PropertyChangedEvent, whose private raiser fires it only when the
 * event has subscribers.
 */
using System.ComponentModel;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Quantum.UILib.Helpers;
using DradeZa.Wpf.Framework.ViewModel;

namespace SyreDor.ViewModels
{
    public class TablesViewModel : ViewModelBase
    {
        #region INotyfyPropertyChanged

        public event PropertyChangedEventHandler PropertyChangedEvent;

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChangedEvent != null)
            {
                PropertyChangedEvent(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        public CustomDataWrapper<int> SelectedTab { get; private set; }
    

        /// <summary>
        /// In the designer SelectedTab stays null.
        /// </summary>
        public TablesViewModel()
        {
            if (DesignModeHelper.IsInDesignModeStatic)
            {
                return;
            }
            ExtendedConstructor();
        }

        void ExtendedConstructor()
        {
            SelectedTab = new CustomDataWrapper<int>();
            SelectedTab.ValueChanged += SelectedTab_ValueChanged;
        }

        void SelectedTab_ValueChanged(int obj)
        {
        }
    }
}
