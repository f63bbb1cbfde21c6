using System.Collections.Generic;
using DradeZa.Quantum.Translation;

namespace DradeZa.Quantum.UILib.Class
{
    /// <summary>
    /// Data of LanguageMgmtView: the languages found in the language folder and the one in use.
    /// Choosing a language switches the whole application to it.
    /// </summary>
    public class LanguageMgmtViewModel : Notifier
    {
        public IEnumerable<string> Languages
        {
            get { return TranslationManager.Instance.Languages; }
        }

        public string CurrentLanguage
        {
            get { return TranslationManager.Instance.CurrentLanguage; }
            set
            {
                TranslationManager.Instance.CurrentLanguage = value;
                OnPropertyChanged("CurrentLanguage");
            }
        }
    }
}
