using System.Collections.Generic;
using System.Linq;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;

namespace DradeZa.Quantum.UILib.Class
{
    /// <summary>
    /// Data of LanguageMgmtView: the languages found in the language folder and the one in use.
    /// Choosing a language switches the whole application to it. The same for the keyboard files,
    /// listed as "name: description".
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

        public IEnumerable<string> KeyBoards
        {
            get { return Keyboards.KeyBoardsList; }
        }

        public string CurrentKeyBoard
        {
            get { return Keyboards.KeyBoardsList.FirstOrDefault(k => k.Split(':')[0] == Keyboards.CurrentKeyBoard); }
            set
            {
                if (value == null) return;
                Keyboards.CurrentKeyBoard = value.Split(':')[0];
                OnPropertyChanged("CurrentKeyBoard");
            }
        }
    }
}
