/*
 * Holds process-wide translation settings and turns keys into display values for bindings. Its
 * properties forward to TranslateProvider's static state, so the singleton and the static class
 * share one current language and folder. Setting CurrentLanguage saves pending missing entries,
 * reloads the dictionaries, then raises LanguageChanged for the weak event manager to forward.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Threading;

namespace DradeZa.Quantum.Translation
{
    public class TranslationManager
    {
        static TranslationManager _translationManager;
        public event EventHandler LanguageChanged;
        public string CurrentLanguage
        {
            get { return TranslateProvider.CurrentLang; }
            set
            {
                // A null language is ignored, and no event is raised.
                if (value == null) return;
                TranslateProvider.CurrentLang = value;
            	OnLanguageChanged();
            }
        }
		
        public string FileNamePrefix { get; set; }			
		
        public string LanguageFilesFolder
        {
            get
            { 
                return TranslateProvider.CurrentLangPath; 
            }
            set
            {            
                TranslateProvider.CurrentLangPath = value;
            }
        }
        public IEnumerable<string> Languages { get { return TranslateProvider.LanguageList; } }
        public static TranslationManager Instance
        {
            get
            {
                if( _translationManager == null  )
                {
                    // The field is assigned before setup because UpdateLanguageList reads
                    // Instance.FileNamePrefix and would otherwise re-enter this getter.
                    _translationManager = new TranslationManager();
                    _translationManager.FileNamePrefix = "Lang";
                    _translationManager.LanguageFilesFolder = "";
                    _translationManager.TranslationProvider = new TranslateProvider();
                    TranslateProvider.InitLangUtils();


                }
                return _translationManager;
            }

        }
		#region InheritDoc ITranslationProvider
		public ITranslationProvider TranslationProvider { get; set; }
		#endregion InheritDoc ITranslationProvider

        #region METHODS
        private void OnLanguageChanged()
        {
            if (LanguageChanged != null)
                LanguageChanged(this, EventArgs.Empty);
        }

        public object Translate(string key, string def)
        {
            // The property's default is true only under a designer, which then shows the default
            // text untranslated.
            bool desingModeValue = (bool)System.ComponentModel.DesignerProperties.IsInDesignModeProperty.
                                      GetMetadata(typeof(DependencyObject)).DefaultValue;
            if (desingModeValue == true) return def;
				
            if(TranslationProvider != null)
            {
                string s = def;
                // If no translation is found, underscores in the default become spaces, so
                // "Save_As" shows as "Save As".
                if (TranslateProvider.GetTranslation(key, def, out s) == false)
                    if (def != null) s = def.Replace('_', ' ');
                if (!String.IsNullOrEmpty(s))
                {
                    // A value starting with '#' and containing '|' is returned as a string array,
                    // so "#Red|Green" becomes {"Red", "Green"}.
                    if (s.ElementAt(0) == '#' && s.Contains("|"))
                    {
                        s = s.Substring(1);

                        return s.Split('|');
                    }
                    return s;
                }
                return s;
            }

            // Without a provider, the key is shown between exclamation marks, as in "!Title!".
            return String.Format("!{0}!", key);
        }
        #endregion
    }

}
