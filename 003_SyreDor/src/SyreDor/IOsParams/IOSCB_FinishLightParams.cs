/*
 * Exposes the finish light settings to a property grid, storing each one as text in the parent
 * setup entry under the name of an enum member. The serial port and light properties follow the
 * same pattern: each getter passes a default to GetParameter, and each setter writes text. The
 * constructor reads each property once so its default is stored. The four pattern strings are
 * hidden from the grid and default to eight characters of '0' and '1'.
 */
using System.ComponentModel;
using System.Globalization;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using DradeZa.Drc.Data.QuantumAQ;

namespace SyreDor.IOsParams
{
    // This class will hold all individual parameters available for the finish lights
    [TDisplayName("IOParamsTitle_FinishLight", "Finish Light Parameters")]
    class IOSCB_FinishLightParams : IParams, INotifyPropertyChanged
    {
        /// <summary>
        /// Member names are storage keys in the parent entry.
        /// </summary>
        enum SERIALPORT
        {
            ComPortName,
            SerialPortId,
            SerialPortSettings,
            ShowSpy,
        }

        /// <summary>
        /// These names are storage keys as well, sharing a key space with SERIALPORT, so no name
        /// may appear in both enums.
        /// </summary>
        enum PRM
        {
            Luminosity,
            Fade,
            FadeDelay,
            ShowStart,
            ShowFinish,
            PatternStart,
            PatternR1,
            PatternR2,
            PatternR3,
        }

        /// <summary>
        /// Parent must not be null, because every property read below dereferences it. A property
        /// added later needs a read here so its default is stored.
        /// </summary>
        public IOSCB_FinishLightParams(MvvmExtCstIOSetupOneEntry parent)
        {
            Parent = parent;

            // Each property is read once so its default is stored in the parent entry.
            _ = ComPortName;
            _ = SerialPortId;
            _ = SerialPortSettings;
            _ = ShowSpy;
            _ = Luminosity;
            _ = Fade;
            _ = FadeDelay;
            _ = ShowStart;
            _ = ShowFinish;
            _ = PatternStart;
            _ = PatternR1;
            _ = PatternR2;
            _ = PatternR3;
        }

        [Browsable(false)]
        public event PropertyChangedEventHandler PropertyChanged;
        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }
        [Browsable(false)]
        public string Info
        {
            // Shows only the port, without the settings, and is empty when Parent is null; the
            // setter below ignores assignments.
            get { return Parent != null ? SerialPortId : ""; }
            set { }
        }

#region Serial Port Settings
        [TCategory("IOParams_FinishLight_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_FinishLight_SerialPortID_N", "a:Port")]
        [TDescription("IOParams_FinishLight_SerialPortID_D", "Select Com port")]
        [ItemsSource(typeof(IOsParams.IOSCB_CalypsoParams.QuantumSerialCollection))]
        public string SerialPortId
        {
            get { return (Parent.GetParameter(SERIALPORT.SerialPortId.ToString(), "")); }
            // Each assignment also empties the stored ComPortName.
            set { Parent.SetParameter(SERIALPORT.SerialPortId.ToString(), value, true); ComPortName = ""; }
        }

        [TCategory("IOParams_FinishLight_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_FinishLight_Settings_N", "b:Settings")]
        [TDescription("IOParams_FinishLight_Settings_D", "Enter the settings ie: 9600,n,8,1")]
        [ItemsSource(typeof(IOsParams.IOSCB_CalypsoParams.SerialPortSettingsCollection))]
        public string SerialPortSettings
        {
            get { return (Parent.GetParameter(SERIALPORT.SerialPortSettings.ToString(), "9600,n,8,1")); }
            set { Parent.SetParameter(SERIALPORT.SerialPortSettings.ToString(), value, true); }
        }

        /// <summary>
        /// Hidden from the grid; in this class it is written only by the SerialPortId setter, which
        /// always writes an empty string.
        /// </summary>
        [Browsable(false)]
        public string ComPortName
        {
            get { return (Parent.GetParameter(SERIALPORT.ComPortName.ToString(), "")); }
            set { Parent.SetParameter(SERIALPORT.ComPortName.ToString(), value, true); }
        }

        [TCategory("IOParams_FinishLight_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_FinishLight_ShowSpy_N", "c:Show spy window")]
        [TDescription("IOParams_FinishLight_ShowSpy_D", "Show the serial traffic of the port")]
        public bool ShowSpy
        {
            get { return (Parent.GetParameter(SERIALPORT.ShowSpy.ToString(), false)); }
            // Stored as "True" or "False" from bool.ToString.
            set { Parent.SetParameter(SERIALPORT.ShowSpy.ToString(), value.ToString(), true); }
        }
#endregion

#region Lights
        [TCategory("IOParams_FinishLight_Lights_C", "2:Lights")]
        [TDisplayName("IOParams_FinishLight_Luminosity_N", "a:Luminosity")]
        [TDescription("IOParams_FinishLight_Luminosity_D", "Luminosity of the lights")]
        public int Luminosity
        {
            // Default 9, stored with the invariant culture; nothing here limits the range.
            get { return (Parent.GetParameter(PRM.Luminosity.ToString(), 9)); }
            // Passes false as the last SetParameter argument, unlike the serial port settings
            // above, which pass true.
            set { Parent.SetParameter(PRM.Luminosity.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_FinishLight_Lights_C", "2:Lights")]
        [TDisplayName("IOParams_FinishLight_Fade_N", "b:Fade")]
        [TDescription("IOParams_FinishLight_Fade_D", "Fade the lights out instead of switching them off")]
        public bool Fade
        {
            get { return (Parent.GetParameter(PRM.Fade.ToString(), false)); }
            set { Parent.SetParameter(PRM.Fade.ToString(), value.ToString(), false); }
        }

        [TCategory("IOParams_FinishLight_Lights_C", "2:Lights")]
        [TDisplayName("IOParams_FinishLight_FadeDelay_N", "c:Fade step (in ms)")]
        [TDescription("IOParams_FinishLight_FadeDelay_D", "Delay between two luminosity steps while fading")]
        public int FadeDelay
        {
            // Default 500; for example, 250 is stored as "250". No range check is made, so zero or
            // negative values are stored as given.
            get { return (Parent.GetParameter(PRM.FadeDelay.ToString(), 500)); }
            set { Parent.SetParameter(PRM.FadeDelay.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_FinishLight_Lights_C", "2:Lights")]
        [TDisplayName("IOParams_FinishLight_ShowStart_N", "d:Show start")]
        [TDescription("IOParams_FinishLight_ShowStart_D", "Light the start pattern when the race starts")]
        public bool ShowStart
        {
            // ShowStart and ShowFinish default to true, while Fade defaults to false.
            get { return (Parent.GetParameter(PRM.ShowStart.ToString(), true)); }
            set { Parent.SetParameter(PRM.ShowStart.ToString(), value.ToString(), false); }
        }

        [TCategory("IOParams_FinishLight_Lights_C", "2:Lights")]
        [TDisplayName("IOParams_FinishLight_ShowFinish_N", "e:Show finish")]
        [TDescription("IOParams_FinishLight_ShowFinish_D", "Light the ranks when the swimmers finish")]
        public bool ShowFinish
        {
            get { return (Parent.GetParameter(PRM.ShowFinish.ToString(), true)); }
            set { Parent.SetParameter(PRM.ShowFinish.ToString(), value.ToString(), false); }
        }

        /// <summary>
        /// The patterns have no category and are hidden, so they cannot be edited from the property
        /// grid.
        /// </summary>
        [Browsable(false)]
        public string PatternStart
        {
            // Default "10010010", the same text as PatternR3. The setter stores any string without
            // checking its length or characters.
            get { return (Parent.GetParameter(PRM.PatternStart.ToString(), "10010010")); }
            set { Parent.SetParameter(PRM.PatternStart.ToString(), value, false); }
        }

        [Browsable(false)]
        public string PatternR1
        {
            // Default "11100000".
            get { return (Parent.GetParameter(PRM.PatternR1.ToString(), "11100000")); }
            set { Parent.SetParameter(PRM.PatternR1.ToString(), value, false); }
        }

        [Browsable(false)]
        public string PatternR2
        {
            // Default "11011000".
            get { return (Parent.GetParameter(PRM.PatternR2.ToString(), "11011000")); }
            set { Parent.SetParameter(PRM.PatternR2.ToString(), value, false); }
        }

        [Browsable(false)]
        public string PatternR3
        {
            get { return (Parent.GetParameter(PRM.PatternR3.ToString(), "10010010")); }
            set { Parent.SetParameter(PRM.PatternR3.ToString(), value, false); }
        }
#endregion
    }
}
