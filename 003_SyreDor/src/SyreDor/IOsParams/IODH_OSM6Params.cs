/*
 * Exposes the OSM6 output settings to a property grid, each property reading and writing a text
 * value in the parent setup entry under the name of an enum member. Each getter passes a default
 * to GetParameter, and the constructor reads every property once so those defaults are stored in
 * the entry. The attributes give translated category, name and description keys with fallback
 * text, and Browsable(false) keeps internal members off the grid. Booleans are stored as the text
 * of bool.ToString and integers with the invariant culture.
 */
using System.ComponentModel;
using System.Globalization;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using DradeZa.Drc.Data.QuantumAQ;

namespace SyreDor.IOsParams
{
    // This class will hold all individual parameters available for the OSM6 results output
    [TDisplayName("IOParamsTitle_OSM6", "OSM6 Parameters")]
    class IODH_OSM6Params : IParams, INotifyPropertyChanged
    {
        /// <summary>
        /// Member names are storage keys in the parent entry.
        /// </summary>
        enum SERIALPORT
        {
            ComPortName,
            SerialPortSettings,
            SerialPortId,
            ShowSpy,
        }

        /// <summary>
        /// These names are storage keys too, and they share one key space with SERIALPORT through
        /// ToString, so a name repeated in both enums would make two properties read and write the
        /// same stored value.
        /// </summary>
        enum PRM
        {
            TPPeriod,
            TPString,
            CharTPBackup,
            CharTPDeleted,
            CharTPEdited,
            SendBx,
            SendDNx,
            ParaStartEventMessage,
            ParaStartEventMessageEnable,
        }

        /// <summary>
        /// Parent must not be null: every property but Info dereferences it, so the reads below
        /// would throw NullReferenceException. A property added later needs its own read here to
        /// get its default stored.
        /// </summary>
        public IODH_OSM6Params(MvvmExtCstIOSetupOneEntry parent)
        {
            Parent = parent;

            // Each property is read once so its default is stored in the parent entry.
            _ = SerialPortSettings;
            _ = ComPortName;
            _ = SerialPortId;
            _ = ShowSpy;
            _ = TPPeriod;
            _ = TPString;
            _ = CharTPBackup;
            _ = CharTPDeleted;
            _ = CharTPEdited;
            _ = SendBx;
            _ = SendDNx;
            _ = ParaStartEventMessage;
            _ = ParaStartEventMessageEnable;
        }

        [Browsable(false)]
        public event PropertyChangedEventHandler PropertyChanged;
        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }
        [Browsable(false)]
        public string Info
        {
            // With a Parent, Info joins port and settings; for example, an empty port with the
            // default settings gives " (9600,n,8,1)". With no Parent it is empty, the only getter
            // that checks for that.
            get { return Parent != null ? string.Format("{0} ({1})", SerialPortId, SerialPortSettings) : ""; }
            // Assignments are ignored, so Info always follows the stored port and settings.
            set { }
        }

#region Serial Port Settings
        [TCategory("IOParams_OSM6_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_OSM6_SerialPortID_N", "a:Port")]
        [TDescription("IOParams_OSM6_SerialPortID_D", "Select Com port")]
        [ItemsSource(typeof(IOsParams.IOSCB_CalypsoParams.QuantumSerialCollection))]
        public string SerialPortId
        {
            get { return (Parent.GetParameter(SERIALPORT.SerialPortId.ToString(), "")); }
            // Every assignment, even of the same port, also empties the stored ComPortName through
            // its own setter.
            set { Parent.SetParameter(SERIALPORT.SerialPortId.ToString(), value, true); ComPortName = ""; }
        }

        [TCategory("IOParams_OSM6_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_OSM6_Settings_N", "b:Settings")]
        [TDescription("IOParams_OSM6_Settings_D", "Enter the settings ie: 9600,n,8,1")]
        [ItemsSource(typeof(IOsParams.IOSCB_CalypsoParams.SerialPortSettingsCollection))]
        public string SerialPortSettings
        {
            // "9600,n,8,1" is the default the getter passes until another value is stored.
            get { return (Parent.GetParameter(SERIALPORT.SerialPortSettings.ToString(), "9600,n,8,1")); }
            set { Parent.SetParameter(SERIALPORT.SerialPortSettings.ToString(), value, true); }
        }

        /// <summary>
        /// Hidden from the grid; in this class only the SerialPortId setter writes it, and always
        /// with an empty string.
        /// </summary>
        [Browsable(false)]
        public string ComPortName
        {
            get { return (Parent.GetParameter(SERIALPORT.ComPortName.ToString(), "")); }
            set { Parent.SetParameter(SERIALPORT.ComPortName.ToString(), value, true); }
        }

        [TCategory("IOParams_OSM6_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_OSM6_ShowSpy_N", "c:Show spy window")]
        [TDescription("IOParams_OSM6_ShowSpy_D", "Show the serial traffic of the port")]
        public bool ShowSpy
        {
            get { return (Parent.GetParameter(SERIALPORT.ShowSpy.ToString(), false)); }
            // Stored as "True" or "False" from bool.ToString; the getter uses the bool-default
            // overload of GetParameter.
            set { Parent.SetParameter(SERIALPORT.ShowSpy.ToString(), value.ToString(), true); }
        }
#endregion

#region Messages
        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_TPPeriod_N", "a:Heartbeat period (in sec)")]
        [TDescription("IOParams_OSM6_TPPeriod_D", "Period of the touch pad status message, 0 for none")]
        public int TPPeriod
        {
            // Default 0; the setter writes, for example, 30 as "30" with the invariant culture, so
            // the stored text does not depend on the user's culture.
            get { return (Parent.GetParameter(PRM.TPPeriod.ToString(), 0)); }
            // Passes true as the last SetParameter argument, like the serial port settings; the
            // other message settings pass false.
            set { Parent.SetParameter(PRM.TPPeriod.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_TPString_N", "b:Heartbeat text")]
        [TDescription("IOParams_OSM6_TPString_D", "Text of the touch pad status message")]
        public string TPString
        {
            // The default text is "1" until a value is stored.
            get { return (Parent.GetParameter(PRM.TPString.ToString(), "1")); }
            set { Parent.SetParameter(PRM.TPString.ToString(), value, false); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_CharTPBackup_N", "c:Backup time character")]
        [TDescription("IOParams_OSM6_CharTPBackup_D", "Character sent with a time taken from the backup")]
        public string CharTPBackup
        {
            // Default "B". The setter stores the value as given, and nothing here limits it to one
            // character; the same holds for the deleted and edited characters.
            get { return (Parent.GetParameter(PRM.CharTPBackup.ToString(), "B")); }
            set { Parent.SetParameter(PRM.CharTPBackup.ToString(), value, false); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_CharTPDeleted_N", "d:Deleted time character")]
        [TDescription("IOParams_OSM6_CharTPDeleted_D", "Character sent with a deleted time")]
        public string CharTPDeleted
        {
            // Default "D".
            get { return (Parent.GetParameter(PRM.CharTPDeleted.ToString(), "D")); }
            set { Parent.SetParameter(PRM.CharTPDeleted.ToString(), value, false); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_CharTPEdited_N", "e:Edited time character")]
        [TDescription("IOParams_OSM6_CharTPEdited_D", "Character sent with an edited time")]
        public string CharTPEdited
        {
            // Default "E".
            get { return (Parent.GetParameter(PRM.CharTPEdited.ToString(), "E")); }
            set { Parent.SetParameter(PRM.CharTPEdited.ToString(), value, false); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_SendBx_N", "f:Send button times")]
        [TDescription("IOParams_OSM6_SendBx_D", "Send the backup button times")]
        public bool SendBx
        {
            // Default false, stored as "True" or "False".
            get { return (Parent.GetParameter(PRM.SendBx.ToString(), false)); }
            set { Parent.SetParameter(PRM.SendBx.ToString(), value.ToString(), false); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_SendDNx_N", "g:Send DNS/DNF/DSQ")]
        [TDescription("IOParams_OSM6_SendDNx_D", "Send the DNS, DNF and DSQ messages")]
        public bool SendDNx
        {
            // Defaults to true, unlike SendBx and ParaStartEventMessageEnable, which default to
            // false.
            get { return (Parent.GetParameter(PRM.SendDNx.ToString(), true)); }
            set { Parent.SetParameter(PRM.SendDNx.ToString(), value.ToString(), false); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_ParaStartEventMessageEnable_N", "h:Send start event message")]
        [TDescription("IOParams_OSM6_ParaStartEventMessageEnable_D", "Send the event message at the start")]
        public bool ParaStartEventMessageEnable
        {
            get { return (Parent.GetParameter(PRM.ParaStartEventMessageEnable.ToString(), false)); }
            set { Parent.SetParameter(PRM.ParaStartEventMessageEnable.ToString(), value.ToString(), false); }
        }

        [TCategory("IOParams_OSM6_Messages_C", "2:Messages")]
        [TDisplayName("IOParams_OSM6_ParaStartEventMessage_N", "i:Start event message")]
        [TDescription("IOParams_OSM6_ParaStartEventMessage_D", "Format of the start event message: {0} event, {1} heat")]
        public string ParaStartEventMessage
        {
            // The default text holds the {0} and {1} placeholders, and the setter stores any
            // replacement as given without checking them.
            get { return (Parent.GetParameter(PRM.ParaStartEventMessage.ToString(), "[SOH]E{0} {1}[EOT]")); }
            set { Parent.SetParameter(PRM.ParaStartEventMessage.ToString(), value, false); }
        }
#endregion
    }
}
