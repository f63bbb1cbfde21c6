// Stand-in for the maker's DradeZa.Wpf.Framework.ViewModel.ViewModelBase (not to be had):
// change notification for the view models, and their view lifetime hooks.
using System.ComponentModel;
using DradeZa.Wpf.Framework.Commanding;

namespace DradeZa.Wpf.Framework.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        private PropertyChangedEventHandler m_PropertyChanged;
        private bool m_IsClosable;

        public ViewModelBase()
        {
            CloseCommand = new StCommand(o => OnWindowClose());
        }

        /// <summary>
        /// The first listener is the view that binds to this view model: it counts as the view
        /// being loaded, so OnFrameworkElementLoaded runs each time a view starts listening.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                bool first = m_PropertyChanged == null;
                m_PropertyChanged += value;
                if (first) OnFrameworkElementLoaded();
            }
            remove { m_PropertyChanged -= value; }
        }

        /// <summary>
        /// Executed by the popup manager when it closes the window of this view model.
        /// </summary>
        public StCommand CloseCommand { get; private set; }

        public bool IsClosable
        {
            get { return m_IsClosable; }
            set { m_IsClosable = value; NotifyPropertyChanged("IsClosable"); }
        }

        protected void NotifyPropertyChanged(string propertyName)
        {
            m_PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnFrameworkElementLoaded()
        {
        }

        protected virtual void OnWindowClose()
        {
        }
    }
}
