using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.IO;
using System.ComponentModel;
using DradeZa.Wpf.Framework.Services;

namespace DradeZa.Quantum.Translation
{
    public class TranslateProvider : ITranslationProvider
	{
		/// <summary>
		/// This state is static and shared by every TranslateProvider instance, so the last
		/// language set applies process-wide.
		/// </summary>
		private static string m_CurrentLang = string.Empty;
        private static Dictionary<string, string> m_CurrentLangDict = new Dictionary<string, string>();
        /// <summary>
        /// This holds ids asked for but absent from the current language, with their default texts.
        /// It is written to the ".Missing" file and reloaded when the dictionary is rebuilt.
        /// </summary>
        private static readonly Dictionary<string, string> m_MissingLangDict = new Dictionary<string, string>();

		/// <summary>
		/// This maps a language display name (from a LangName line, or else the file extension) to
		/// the file extension that is used to find its files.
		/// </summary>
		private static readonly Dictionary<string, string> m_LangExtensionsDict = new Dictionary<string, string>();
		private static readonly List<string> m_LanguageList = new List<string>();
        public static List<string> LanguageList { get { return m_LanguageList; } }

        #region USER_CODE

        private static string m_CurrentLangPath;
        private static Dictionary<string, string> m_DictionnaryFromKeyboardShortCut;
        private static bool m_ShowIds;
        private static bool m_ShowAllIds;
        
        /// <summary>
        /// This forces one dictionary load on the first lookup even when the requested language
        /// already equals m_CurrentLang, because the dictionary starts empty.
        /// </summary>
        private static bool FirstPass = true;
        #endregion

        public static string CurrentLang { 
           get { return m_CurrentLang; } 
           // The order matters. Missing entries are saved under the old language's extension
           // before the switch, because UpdateLangDict clears and reloads them for the new one.
           set {
                //save current missing entries before seting a new language
                SaveMissingEntriesFile();
                //seting the new current language
                m_CurrentLang = value;
                //updating the dictionary with all the entries associated to the selected language
                UpdateLangDict();
            }
        }

		public static string CurrentLangPath
		{
			get { return m_CurrentLangPath; }
			set
			{
				m_CurrentLangPath = value;
				UpdateLanguageList();
			}
        }

        public static bool ShowIds
        {
            get { return m_ShowIds; }
            set { m_ShowIds = value; }
        }

        public static bool ShowAllIds
        {
            get { return m_ShowAllIds; }
            set { m_ShowAllIds = value; }
        }

        #region public Methods
        /// <summary>
        /// Mandatory to set the defaults values.
        /// Update all static class :
        /// CurrentLang - if empty will set the CurrentLang to English.
        /// CurrentLangPath - from your current project directory + "\Lang" folder.
        /// </summary>
        public static void InitLangUtils()
        {
            try
            { 
                //Default CurrentLang is English
                if (m_CurrentLang == "")
                    m_CurrentLang = "English";
                // This replaces any folder set earlier, including the empty string assigned by
                // TranslationManager.Instance.
                m_CurrentLangPath = Directory.GetCurrentDirectory() + "\\Lang";
                m_ShowIds = false;
                m_ShowAllIds = false;
                UpdateLanguageList();
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod().ReflectedType.Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        public static void SetDictionaryFromKeyboardShortCut(Object obj)
        {
            var dictionnaryFromKeyboardShortCut = (obj as Dictionary<string, string>);
            if (dictionnaryFromKeyboardShortCut == null) return;
            m_DictionnaryFromKeyboardShortCut = dictionnaryFromKeyboardShortCut;
        }

        /// <summary>
        /// Scan the CurrentLangPath for all language files,
        /// update the static members : LanguageList & LangExtensionsDict
        /// </summary>
        public static void UpdateLanguageList()
        {
            try
            {
                if (!Directory.Exists(m_CurrentLangPath))
                    return;
                string pattern = TranslationManager.Instance.FileNamePrefix;
                var filesName = Directory.GetFiles(m_CurrentLangPath, pattern + ".*");
                m_LanguageList.Clear();
                m_LangExtensionsDict.Clear();
                foreach (var fullFilename in filesName)
                {
                    var lreader = new StreamReader(fullFilename);
                    var filename = Path.GetExtension(fullFilename).Substring(1);

                    if (filename != "Cust" && !filename.Contains("Missing"))
                    {
                        var line = lreader.ReadLine();
                        // This leaves the whole loop at the first empty file, so later files are
                        // not listed and that reader is not closed.
                        if (line == null) break;
                        //check if we have a propriety named langname
                        string key = null;
                        string value = null;
                        if (line.Contains("="))
                        {
                            value = line.Substring(line.IndexOf("=") + 1);
                            key = line.Substring(0, line.Length - value.Length - 1);
                            key = key.TrimStart().TrimEnd();
                            value = value.TrimStart().TrimEnd();

                            //strangely, the value contains a leading "
                            value = value.TrimStart(new char[] {'"'});

                            //strangely, the value contains a trailing "
                            if (value.Contains("\""))
                                value = value.Substring(0, value.LastIndexOf('"'));
                      
                        }
                        string langName;
                        if (key == "LangName")
                            langName = value;
                        else 
                            langName = filename;
                        // If two files declare the same LangName, the first one found keeps the
                        // extension mapping.
                        if (!(m_LanguageList.Contains(langName))) m_LanguageList.Add(langName);
                        if (!m_LangExtensionsDict.ContainsKey(langName)) m_LangExtensionsDict.Add(langName, filename);
                    }                    
                    lreader.Close();
                }                   
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod().ReflectedType.Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        /// <summary>
        /// This function will return a string containing stringData which match the stringId in the specified language files (for all files with 
        /// extension equals to lang parameter and its prefixe is setup in the TranslationManager.FileNamePrefix).
        /// If the stringId is not in the file associate to this current language,
        /// the stringId will be added to a list of missing stringId.
        /// </summary>
        /// <param name="stringId">ID string which wil match the stringData</param>
        /// <param name="lang">Translation language reference</param>
        /// <param name="defaultString">Returned value if stringID is not found (or if his value is empty)</param>
        /// <returns>Return a translated string</returns>
        public static string FindTranslatedString(string stringId, string lang, string defaultString)
        {     
            string temp = "";
            try
            {
                if (m_ShowIds)
					temp = stringId;

            if (m_CurrentLangDict == null) m_CurrentLangDict = new Dictionary<string, string>();
            // After the first pass, an empty dictionary is not reloaded on each call for the same
            // language.
            if ((m_CurrentLang != lang) || ((m_CurrentLangDict.Count == 0) && FirstPass))
            {
                m_CurrentLang = lang;
                UpdateLangDict();
                FirstPass = false;
            }

            if (m_CurrentLangDict.Count != 0)
            {
                // find the translation if it exist
                if (m_CurrentLangDict.TryGetValue(stringId, out temp) == false)
                {
                    if (m_MissingLangDict.TryGetValue(stringId, out temp) == false)
                    {
                        // add the missing translation to the dictionary
                        m_MissingLangDict.Add(stringId, defaultString);
                    }
                    if (m_ShowIds)
                        temp = stringId;
                    else
                        temp = "";
                }
            }
            else if (m_MissingLangDict.Count > 0)
            {
                if (m_MissingLangDict.TryGetValue(stringId, out temp) == false)
                {
                    // add the missing translation to the dictionary
                    m_MissingLangDict.Add(stringId, defaultString);
                }
                if (m_ShowIds)
                    temp = stringId;
                else
                    temp = "";
            }
            else
            {
                // add the missing translation to the dictionary
                m_MissingLangDict.Add(stringId, defaultString);
                if (m_ShowIds)
                    temp = stringId;
                else
                    temp = defaultString;
            }
                return temp;
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod().ReflectedType.Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);            
                return temp;
            }
        }

        public static string GetTranslation(string stringID, string stringDefault)
        {
            bool fFound;
            return GetTranslation(stringID, stringDefault, out fFound);
        }

        public static bool GetTranslation(string stringID, string stringDefault, out string translatedString)
        {
            bool fFound;
            translatedString = GetTranslation(stringID, stringDefault, out fFound);
            return fFound;
        }

        /// <summary>
        /// fFound is true only when a non-empty translation came back. With ShowIds on, the id
        /// itself counts as found.
        /// </summary>
        public static string GetTranslation(string stringID, string stringDefault, out bool fFound)
        {
            if (m_CurrentLang == null)
            {
                fFound = false;
                return stringDefault;
            }

            fFound = false;

            // When stringID is null, the equality tests run first, then the null comparison
            // returns the default, so no lookup is made.
            if (stringID == "Not Defined" || stringID == String.Empty || stringID == null)
                return stringDefault;

            else
            {
                string translatedString = FindTranslatedString(stringID, m_CurrentLang, stringDefault);

                if (translatedString == "")
                {
                    translatedString = stringDefault;
                }
                else
                {
                    fFound = true;
                }

                // The shortcut text is appended after the default fallback, so it also shows on
                // untranslated entries. For example, "Save" becomes "Save Ctrl+S".
                if (m_DictionnaryFromKeyboardShortCut != null && m_DictionnaryFromKeyboardShortCut.ContainsKey(stringID))
                {
                    translatedString = translatedString + " " + m_DictionnaryFromKeyboardShortCut[stringID];
                }

                return translatedString;
            }
        }

        public static void SaveMissingEntriesFile()
        {          
            try
            {
                // Reading CurrentLang (not the setter) has no side effects here.
                if (string.IsNullOrEmpty(CurrentLang)) return;

                if (m_MissingLangDict.Count == 0)
                {
                    return;
                }
                if (!Directory.Exists(m_CurrentLangPath)) Directory.CreateDirectory(m_CurrentLangPath);

                string extension;
                // An unlisted language leaves extension null, which gives a file name like
                // "Lang..Missing".
                m_LangExtensionsDict.TryGetValue(m_CurrentLang, out extension);

                // The file is overwritten, not appended. This is safe to repeat because the
                // dictionary was seeded from the same file when it was loaded.
                var writer = new StreamWriter(Path.Combine(m_CurrentLangPath, TranslationManager.Instance.FileNamePrefix + "." + extension + ".Missing"), false);

                string missingValue = "";
                foreach (var line in m_MissingLangDict)
                {
                    if (line.Value != null)
                        missingValue = line.Value.Replace("\n", "\\n");
                    else
                        missingValue = "";
                    writer.WriteLine(line.Key + " = \"" + missingValue + "\"");
                }
                
                writer.Close();
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod().ReflectedType.Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        public static void ReadMissingEntriesFile()
        {
            try
            {
                if (string.IsNullOrEmpty(CurrentLang)) return;

                // This path uses the configured prefix and the file extension, as
                // SaveMissingEntriesFile does.
                var path = Path.Combine(m_CurrentLangPath, TranslationManager.Instance.FileNamePrefix + "." + GetCurrentFileExtension() + ".Missing");
                if (!Directory.Exists(m_CurrentLangPath)) Directory.CreateDirectory(m_CurrentLangPath);

                m_MissingLangDict.Clear();

                if (File.Exists(path) == true)
                {
                    var reader = new StreamReader(path);
                    while (!reader.EndOfStream)
                    {
                        ExtractLineInfo(reader.ReadLine(), m_MissingLangDict);
                    }
                    reader.Close();
                }

            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod().ReflectedType.Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        public static string GetCurrentFileExtension()
        {
            string extension;
            m_LangExtensionsDict.TryGetValue(m_CurrentLang, out extension);
            return extension;
        }

        /// <summary>
        /// Only Description attributes are read. Without one, the enum name is returned.
        /// </summary>
        public static string GetEnumDescription(Enum enumObj)
        {
            if (enumObj != null)
            {
                FieldInfo fi = enumObj.GetType().GetField(enumObj.ToString());

                object[] attributes = fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

                if (attributes.Length == 0)
                    return enumObj.ToString();
                return (attributes[0] as DescriptionAttribute).Description;
            }
            return "";
        }
        #endregion

        #region private methods

        /// <summary>
        /// Get all the entries in the current language file (with Prefixe name setup in the TranslationManager, and extension of current language) and update the 
        /// dictionary built to improve performance.
        /// </summary>
        private static void UpdateLangDict()
        {  
            try
            { 
                string extension;
                m_LangExtensionsDict.TryGetValue(m_CurrentLang, out extension);

                m_CurrentLangDict.Clear();
                //foreach resource file containing a filemane like Lang*.Lang
                if (Directory.Exists(m_CurrentLangPath))
                    foreach (var fileName in Directory.GetFiles(m_CurrentLangPath, TranslationManager.Instance.FileNamePrefix + "*." + extension))
                    {
                        var reader = new StreamReader(fileName);
                        while (!reader.EndOfStream)
                        {
                            ExtractLineInfo(reader.ReadLine(), m_CurrentLangDict);
                        }
                        reader.Close();
                    }

                //adding customized file - this one will update value of existing keys
                var custFileName = Path.Combine(m_CurrentLangPath, TranslationManager.Instance.FileNamePrefix + ".Cust");                                  
                if (File.Exists(custFileName))
                {
                    var custreader = new StreamReader(custFileName);
                    while (!custreader.EndOfStream)
                    {
                        ExtractLineInfo(custreader.ReadLine(), m_CurrentLangDict);
                    }
                    custreader.Close();
                }

                // Missing entries reload here, replacing those from before, after CurrentLang has
                // saved them.
                ReadMissingEntriesFile();
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod().ReflectedType.Name, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        /// <summary>
        /// Extract a key and a value associated in a line of format : key = "value" and add/update dictionary.
        /// </summary>
        /// <param name="line">string format with key = "value"</param>
        /// <param name="dict">Dictionary to add/update with key/value in line</param>
        private static void ExtractLineInfo(string line, Dictionary<string, string> dict)
        {
            try
            {
                // Lines of length 1 or less and "//" comments are skipped. A line without "="
                // makes IndexOf return -1, so the whole line becomes the value and key computation
                // throws and is logged.
                if (line.Length > 1 && !line.StartsWith("//"))
                {
                    string value = line.Substring(line.IndexOf("=") + 1);
                    string key = line.Substring(0, line.Length - value.Length - 1);
                    key = key.TrimStart().TrimEnd();
                    value = value.TrimStart().TrimEnd();

                    //strangely, the value contains a leading "
                    if (value.StartsWith("\""))
                        value = value.Remove(0, 1); 
                     
                    //strangely, the value contains a trailing "
                    if (value.Contains("\""))
                        value = value.Substring(0, value.LastIndexOf('"'));

                    value = value.Replace("\\n", "\n");

                    // The last occurrence of a key wins.
                    if (dict.ContainsKey(key)) dict.Remove(key);
                    dict.Add(key, value);
                }
            }
            catch (Exception ex)
            {
                LogException(MethodBase.GetCurrentMethod().ReflectedType.Name + " Line:" + line, MethodBase.GetCurrentMethod().Name, 0, ex.Message);
            }
        }

        public static void LogException(string className, string methodName, int step, string exceptionMessage, EventLogEntryType logLevel = EventLogEntryType.Error)
        {         
            string logMessage = string.Format("{0}.{1},step:{2}, error: {3}", className, methodName, step, exceptionMessage);
            ServiceProvider.Logger.Log(logLevel, 0, logMessage);  
        }
           
       
        #region InheritDoc ITranslationProvider

        #region Properties
        public object Translate(string key)
        {
            // This provider is only used through its static members, and the instance members
            // throw.
            throw new Exception("TRANSLATE IN TRANSLATEPROVIDER");
        }

        public IEnumerable<System.Globalization.CultureInfo> Languages
        {
            get
            {
                throw new NotSupportedException();
            }
        }
        #endregion
        #endregion
    }
}
#endregion
