using Newtonsoft.Json.Bson;
using SyreDor.Class;
using SyreDor.DataAccess;
using SyreDor.ExtensionMethod;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace SyreDor.IOsParams
{
    /// <summary>
    /// Class representing the parameters of an IO of the type Record Output
    /// </summary>
    [TDisplayName("IOParamsTitle_RecordOutput", "Record Output Parameters")]
    internal class IO_RecordOutputParams : IParams
    {
        /// <summary>
        /// Internal list of parameters
        /// </summary>
        public enum PRM { FileName, DefaultProtocol, Destinations, ConfigName, AutoSend, UseExternalInputs, NewRecordPrefix }
        /// <summary>
        /// Public class constructor
        /// </summary>
        /// <param name="parent">IO object containing the parameters</param>
        public IO_RecordOutputParams(MvvmExtCstIOSetupOneEntry parent)
        {
            // Parent must be set first and must not be null, because every getter below reads
            // through it.
            Parent = parent;
            // make sure variables are loaded with default values
            // not elegant, but I want the caller to be able to get the values
            // with no need to think about it!
            string fd = FileName;
            fd = DefaultProtocol;
            fd = ConfigName;
            fd = Destinations;
            fd = Info;
            fd = NewRecordPrefix;
            fd = AutoSend.ToString();
            fd = this.UseExternalInputs.ToString();
        }
        /// <summary>
        /// IO object containing the parameters
        /// </summary>
        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }
        /// <summary>
        /// Parameter Info
        /// </summary>       
        [Browsable(false)]
        public string Info { get { return Parent == null ? "" : string.Format("{0}", FileName); } set { throw new NotSupportedException(); } }
        [TCategory("IOParams_RecordOutput_Options_C", "1:Options")]
        [TDisplayName("IOParams_RecordOutput_FilesName_N", "a:Name for the script file")]
        [TDescription("IOParams_RecordOutput_FilesName_D", 
            "Default name is CFGRECO.TXT\n" +
            "It must be located in the application folder")]
        public string FileName
        {
            // The stored key is the enum member's name, so renaming a PRM member means values
            // saved under the old name are no longer found.
            get { return Parent.GetParameter(PRM.FileName.ToString(), "CFGRECO.TXT"); }
            set { Parent.SetParameter(PRM.FileName.ToString(), value); }
        }
        [TCategory("IOParams_RecordOutput_Options_C", "1:Options")]
        [TDisplayName("IOParams_RecordOutput_ConfigName_N", "b:Name of the config")]
        [TDescription("IOParams_RecordOutput_ConfigName_D", 
            "Selects which configuration within the script file\n" +
            "Default is 1:Default")]
        public string ConfigName
        {
            get { return Parent.GetParameter(PRM.ConfigName.ToString(), "1:Default"); }
            set { Parent.SetParameter(PRM.ConfigName.ToString(), value); }
        }
        [TCategory("IOParams_RecordOutput_Options_C", "1:Options")]
        [TDisplayName("IOParams_RecordOutput_Destinations_N", "c:List of Destinations")]
        [TDescription("IOParams_RecordOutput_Destinations_D", 
            "Defines the destinations of the messages\n" +
            "Possible values: DISPLAY SERIAL1 SERIAL2 SERIAL3")]
        public string Destinations
        {
            // All destinations are held in one string, with the possible values listed in the
            // description. It falls back to DISPLAY when nothing is stored.
            get { return Parent.GetParameter(PRM.Destinations.ToString(), "DISPLAY"); }
            set { Parent.SetParameter(PRM.Destinations.ToString(), value); }
        }
        [TCategory("IOParams_RecordOutput_Options_C", "1:Options")]
        [TDisplayName("IOParams_RecordOutput_AutoSend_N", "d:Enable Auto send")]
        [TDescription("IOParams_RecordOutput_AutoSend_D", 
            "Automatically send message\n" +
            "Default is true")]
        public bool AutoSend
        {
            get { return Parent.GetParameter(PRM.AutoSend.ToString(), true); }
            // Stored as "True" or "False" whatever the current culture is, so the text reads back
            // the same on any machine.
            set { Parent.SetParameter(PRM.AutoSend.ToString(), value.ToString(CultureInfo.InvariantCulture)); }
        }
        [TCategory("IOParams_RecordOutput_Options_C", "1:Options")]
        [TDisplayName("IOParams_RecordOutput_ExternalInput_N", "e:Use external inputs")]
        [TDescription("IOParams_RecordOutput_ExternalInput_D", 
            "Input1 for Blank, Input2 for Manual Send\n" +
            "Default is false")]
        public bool UseExternalInputs
        {
            get { return Parent.GetParameter(PRM.UseExternalInputs.ToString(), false); }
            // Stored in the same invariant "True" or "False" form as AutoSend.
            set { Parent.SetParameter(PRM.UseExternalInputs.ToString(), value.ToString(CultureInfo.InvariantCulture)); }
        }
        /// <summary>
        /// Optional prefix to add on mssage when New Record is added manually
        /// </summary>
        [Browsable(false)]
        public string NewRecordPrefix
        {
            // Hidden from the grid, so it can only be changed in code or in the stored parameters;
            // the default is "N".
            get { return Parent.GetParameter(PRM.NewRecordPrefix.ToString(), "N"); }
            set { Parent.SetParameter(PRM.NewRecordPrefix.ToString(), value); }
        }
        /// <summary>
        /// Parameter DefaultProtocol
        /// </summary>       
        [Browsable(false)]
        public string DefaultProtocol
        {
            // This is a composite format string with two placeholders, {0} and {1}. The bracketed
            // tokens are literal text in this string.
            get { return Parent.GetParameter(PRM.DefaultProtocol.ToString(), "[SOH][DC1]98[STX]{0}|{1}[EOT]"); }
            set { Parent.SetParameter(PRM.DefaultProtocol.ToString(), value); }
        }
    }

    /// <summary>
    /// Class providing the display name of the parameter using the resource dictionnary
    /// </summary>
    public class TDisplayNameAttribute : DisplayNameAttribute  
    {
        private string txt;
        /// <summary>
        /// Public class constructor
        /// </summary>
        /// <param name="resourceName">Resource name</param>
        /// <param name="defaultTxt">Default text to use</param>
        public TDisplayNameAttribute(string resourceName, string defaultTxt)
        {
            // The translation is looked up once, when the attribute instance is built; DisplayName
            // then returns the cached text.
            txt = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation(resourceName, defaultTxt);
        }
        /// <summary>
        /// Translated text of the parameter name to display in the user interface
        /// </summary>
        public override string DisplayName
        {
            get { return txt; }
        }
    }
    /// <summary>
    /// Class providing the category of the parameter using the resource dictionnary
    /// </summary>
    public class TCategoryAttribute : CategoryAttribute
    {
        private string txt;
        /// <summary>
        /// Public class constructor
        /// </summary>
        /// <param name="resourceName">Resource name</param>
        /// <param name="defaultTxt">Default text to use</param>
        public TCategoryAttribute(string resourceName, string defaultTxt)
        {
            txt = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation(resourceName, defaultTxt);
        }
        /// <summary>
        /// Translated text of the parameter category to display in the user interface
        /// </summary>
        /// <param name="value">Not used</param>
        /// <returns>Translated text</returns>
        protected override string GetLocalizedString(string value)
        {
            // The base class asks here for the category text. The passed value is ignored, so the
            // translated text is always returned.
            return txt;
        }
    }
    /// <summary>
    /// Class providing the description of the parameter using the resource dictionnary
    /// </summary>
    public class TDescriptionAttribute : DescriptionAttribute
    {
        private string txt;
        /// <summary>
        /// Public class constructor
        /// </summary>
        /// <param name="resourceName">Resource name</param>
        /// <param name="defaultTxt">Default text to use</param>
        public TDescriptionAttribute(string resourceName, string defaultTxt)
        {
            // The translation is looked up once, when the attribute is built, and Description
            // returns it unchanged.
            txt = DradeZa.Quantum.Translation.TranslateProvider.GetTranslation(resourceName, defaultTxt);
        }

        /// <summary>
        /// Translated text of the parameter description to display in the user interface
        /// </summary>
        public override string Description
        {
            get { return txt; }
        }
    }
}
