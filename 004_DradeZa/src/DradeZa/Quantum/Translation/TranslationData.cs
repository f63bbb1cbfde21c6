/*
 * Binding source for one translated text. Value asks TranslationManager for the key's current
 * translation. A language change raises PropertyChanged for Value, so bound targets read it again.
 * The instance registers with LanguageChangedEventManager on construction and unregisters on
 * Dispose, and the weak registration lets it be collected without an explicit Dispose.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DradeZa.Quantum.Translation
{
    public class TranslationData : IWeakEventListener, INotifyPropertyChanged, IDisposable
    {
        public TranslationData(string key, string def)
        {
            _key = key;
            _default = def;
            LanguageChangedEventManager.AddListener(TranslationManager.Instance, this);
        }
        public void Dispose() {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        ~TranslationData() {
            Dispose(false);
        }
        /// <summary>
        /// Only an explicit Dispose unregisters; the finalizer path passes false and does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                LanguageChangedEventManager.RemoveListener(TranslationManager.Instance, this);
            }
        }
        public object Value
        {
            get { return TranslationManager.Instance.Translate(_key, _default); }
        }

        #region Implementation of IWeakEventListener

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // Only the language-changed manager is recognised; any other manager type is reported
            // as not handled.
            if (managerType == typeof(LanguageChangedEventManager))
            {
                OnLanguageChanged(sender, e);
                return true;
            }
            return false;
        }

        void OnLanguageChanged(object sender, EventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs("Value"));
        }

        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Fields

        private string _key;
        private string _default;
        #endregion
    }
}
