// Stand-in for the maker's DradeZa.Wpf.Framework.BusinessObjects.DataWrapper<T> (not to be had):
// a bindable value that notifies "Value" when it changes.
using System.Collections.Generic;
using System.ComponentModel;

namespace DradeZa.Wpf.Framework.BusinessObjects
{
    public class DataWrapper<T> : INotifyPropertyChanged
    {
        private T m_Value;

        public DataWrapper()
        {
        }

        public DataWrapper(T value)
        {
            m_Value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public T Value
        {
            get { return m_Value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(m_Value, value))
                    return;
                m_Value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }
    }
}
