// Stand-in for the maker's DradeZa.Wpf.Framework.ViewModel.NotifyPropertyChangedExtensions (not to be had):
// raises the PropertyChanged event of any object that declares one.
using System;
using System.ComponentModel;
using System.Reflection;

namespace DradeZa.Wpf.Framework.ViewModel
{
    public static class NotifyPropertyChangedExtensions
    {
        public static void NotifyPropertyChanged(this object sender, string propertyName)
        {
            // The handlers are in the PropertyChanged event's backing field; the most derived
            // declaration is the event that the listeners hold.
            for (Type type = sender.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(type == typeof(ViewModelBase) ? "m_PropertyChanged" : "PropertyChanged", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null && field.FieldType == typeof(PropertyChangedEventHandler))
                {
                    (field.GetValue(sender) as PropertyChangedEventHandler)?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
                    return;
                }
            }
        }

        /// <summary>
        /// Notifies each named property; without names, all properties of the object.
        /// </summary>
        public static void NotifyPropertiesChanged(this object sender, params string[] propertyNames)
        {
            if (propertyNames.Length == 0)
            {
                NotifyPropertyChanged(sender, string.Empty);
            }
            foreach (string name in propertyNames)
            {
                NotifyPropertyChanged(sender, name);
            }
        }
    }
}
