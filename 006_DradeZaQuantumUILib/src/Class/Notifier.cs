/*
 * Base for bindable objects: subclasses call OnPropertyChanged with a property name to notify
 * subscribers, and binary serialization skips the handler list.
 */
using System;
using System.ComponentModel;

namespace DradeZa.Quantum.UILib.Class
{
  [Serializable]
  public abstract class Notifier : INotifyPropertyChanged
  {
    [field: NonSerialized]
    public event PropertyChangedEventHandler PropertyChanged;

    protected virtual void OnPropertyChanged(string propertyName)
    {
      if (PropertyChanged != null)
      {
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
      }
    }
  }
}
