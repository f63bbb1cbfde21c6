/*
 * Presents the settings of one alphanumeric scoreboard output as properties for an Xceed WPF
 * property grid, and holds none of the values itself. Each property reads and writes a named
 * parameter on Parent, using its enum member name as the key and a built-in default as the
 * fallback. Setters for display format strings first try formatting the new value with dummy
 * arguments and keep the old value if that throws. Two nested item-source classes turn a
 * translated '|' list into index-to-label pairs for combo editors. TestCommand forwards start and
 * stop requests to the live IOSCB_Alpha instance. Parent must be set before any property other
 * than Info is touched.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using SyreDor.Class;
using SyreDor.Converters;
using SyreDor.IOs;
using SyreDor.Views.Configuration.IOSetup;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Translation;

namespace SyreDor.IOsParams
{
    // This class will hold all individual parameters available for this scoreboard
    [TDisplayName("IOParamsTitle_Alpha", "Alphnumerical SCB Parameters")]
    class IOSCB_AlphaParams : IParams, INotifyPropertyChanged
    {
        /// <summary>
        /// Member names of this enum and the public ones below are used through ToString() as
        /// parameter keys, so renaming a member changes the key its value is stored and read under.
        /// </summary>
        enum SERIALPORT
        {
            ComPortName,
            SerialPortSettings,
            SerialPortId,
        }

        /// <summary>
        /// Keys for the paging and timing options: split hold time, page hold time, auto switch,
        /// results hold time, reaction times and lines per page. EventHeatOnLineNo is not read by
        /// any property in this class.
        /// </summary>
        public enum GENERICSCB
        {
            SplitTimeHoldTime,
            PageHoldTime,
            SwitchToResultsOnOfficial,
            ResultsHoldTime,
            EventHeatOnLineNo,
            ShowReactionTimes,
            NbLinesPerPage,
        }

        /// <summary>
        /// Keys for the running-time and day-time placement and formatting values. The getters and
        /// setters below pair each key with a default and a storage format.
        /// </summary>
        public enum RUNNINGTIME
        {
            RunningTimeTickPerSec,
            RunningTimePosX,
            RunningTimePosY,
            RunningTimeHoldTime,
            UseTimerForRT,
            DayTimePosX,
            DayTimePosY,
            RunningTimeFormat,
            RunningTimeStoppedFormat,
        }

        /// <summary>
        /// Keys for the protocol templates of the Alpha scoreboard variant. Each member is read by
        /// the property of the same name.
        /// </summary>
        public enum PROT_ALPHA
        {
            PROT_ALPHA_DayTime,
            PROT_ALPHA_RunningTime,
            PROT_ALPHA_FrameSelect,
            PROT_ALPHA_ClearAll,
            PROT_ALPHA_Line,
        }

        /// <summary>
        /// Keys for the protocol templates of the ERTD variant. The UTF mode index is not keyed
        /// here; it uses PRM.ERTD_UTFModeIndex.
        /// </summary>
        public enum PROT_ERTD
        {
            PROT_ERTD_DayTime,
            PROT_ERTD_RunningTime,
            PROT_ERTD_FrameSelect,
            PROT_ERTD_ClearAll,
            PROT_ERTD_Line,
            PROT_ERTD_LineUTF16,
        }

        /// <summary>
        /// Keys for the masks, title formats, frame numbers and option flags. StartMask, RaceMask,
        /// ResultMask and SummaryMask store under the MASK_* members rather than under their own
        /// property names.
        /// </summary>
        enum PRM
        {
            MASK_START,
            MASK_RACE,
            MASK_RESULT,
            MASK_SUMMARY,
            NbOfTitleLines,
            FormatTitleLine1,
            FormatTitleLine2,
            FormatTitleSummary,
            ShowRecordSplit,
            SummaryLoopModeIndex,
            ShowLastLapTime,
            FrameOn,
            FrameOff,
            FrameResult,
            FrameSummary,
            FrameLanePres,
            FrameLanePresRelay,
            FramePodium,
            FrameTestPool,
            FormatPodium,
            FormatLanePresentation,
            FormatLanePresentationRelayTeam,
            FormatLanePresentationRelayComp,
            FormatTestPool,
            AllowRTLConversion,
            ERTD_UTFModeIndex,
        }

        /// <summary>
        /// Reads the listed properties once each and discards the results. This runs every listed
        /// getter, and with it Parent.GetParameter with that property's default, at construction
        /// time.
        /// </summary>
        public IOSCB_AlphaParams(MvvmExtCstIOSetupOneEntry parent)
        {
            // Set before the reads below, because every getter dereferences Parent and would throw
            // if it were still null.
            Parent = parent;

            // The discard assignment only forces the getter to run; nothing is kept in this
            // object.
            _ = SerialPortSettings;
            _ = ComPortName;
            _ = RunningTimeHoldTime;
            _ = RunningTimePosX;
            _ = RunningTimePosY;
            _ = DayTimePosX;
            _ = DayTimePosY;
            _ = RunningTimeTickPerSec;
            _ = UseTimerForRT;
            _ = PROT_ALPHA_DayTime;
            _ = PROT_ALPHA_RunningTime;
            _ = PROT_ALPHA_FrameSelect;
            _ = PROT_ALPHA_ClearAll;
            _ = PROT_ALPHA_Line;
            _ = PROT_ERTD_FrameSelect;
            _ = PROT_ERTD_ClearAll;
            _ = PROT_ERTD_Line;
            _ = PROT_ERTD_UTFModeIndex;
            _ = PROT_ERTD_LineUTF16;
            _ = SplitTimeHoldTime;
            _ = PageHoldTime;
            _ = NbLinesPerPage;
            _ = SwitchToResultsOnOfficial;
            _ = ResultsHoldTime;
            _ = ShowLastLapTime;
            _ = ShowReactionTimes;
            _ = SummaryLoopModeIndex;
            _ = AllowRTLConversion;
            _ = FormatTitleLine1;
            _ = FormatTitleLine2;
            _ = FormatTitleSummary;
            _ = FormatLanePresentation;
            _ = FormatLanePresentationRelayTeam;
            _ = FormatLanePresentationRelayComp;
            _ = FormatPodium;
            _ = ShowRecordSplit;
            _ = StartMask;
            _ = RaceMask;
            _ = ResultMask;
            _ = SummaryMask;
            _ = NbOfTitleLines;
            _ = FormatTestPool;
            _ = FrameOn;
            _ = FrameResult;
            _ = FrameSummary;
            _ = FrameOff;
            _ = FrameLanePres;
            _ = FrameLanePresRelay;
            _ = FramePodium;
        }

        /// <summary>
        /// Raised only by the setters of PROT_ERTD_UTFModeIndex and TestCommand; the other setters
        /// write to Parent without notifying.
        /// </summary>
        [Browsable(false)]
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The setup entry that stores all parameters and holds the created IO object. Getters and
        /// setters use it without a null check, except Info.
        /// </summary>
        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }
        [Browsable(false)]
        public string Info
        {
            // Builds "port (settings)" from the two serial properties. For example, an id of COM3
            // with the default settings gives "COM3 (9600,n,8,1)".
            get
            {
                if (Parent != null)
                {
                    string _port = SerialPortId;
                    string _settings = SerialPortSettings;

                    return string.Format("{0} ({1})", _port, _settings);
                }

                // Returns an empty string when no parent is attached, since the serial getters
                // would otherwise dereference null.
                return "";
            }
            // Assignments are accepted and ignored, so Info is read-only in practice while still
            // exposing a setter.
            set
            {
            }
        }

#region Serial Port Settings
        [TCategory("IOParams_Alpha_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_Alpha_SerialPortID_N", "a:Port")]
        [TDescription("IOParams_Alpha_SerialPortID_D", "Select Com port")]
        [ItemsSource(typeof(IOsParams.IOSCB_CalypsoParams.QuantumSerialCollection))]
        public string SerialPortId
        {
            // Falls back to an empty string when no port has been chosen yet.
            get { return (Parent.GetParameter(SERIALPORT.SerialPortId.ToString(), "")); }
            // After storing the new id, clears ComPortName, so a port name kept from an earlier
            // selection is not reused with the new id.
            set { Parent.SetParameter(SERIALPORT.SerialPortId.ToString(), value, true); ComPortName = ""; }
        }

        [TCategory("IOParams_Alpha_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_Alpha_Settings_N", "b:Settings")]
        [TDescription("IOParams_Alpha_Settings_D", "Enter the settings ie: 9600,n,8,1")]
        [ItemsSource(typeof(IOsParams.IOSCB_CalypsoParams.SerialPortSettingsCollection))]
        public string SerialPortSettings
        {
            // The default string uses the comma-separated form that the description shows, and the
            // value is passed through unchanged.
            get { return (Parent.GetParameter(SERIALPORT.SerialPortSettings.ToString(), "9600,n,8,1")); }
            set { Parent.SetParameter(SERIALPORT.SerialPortSettings.ToString(), value, true); }
        }

        /// <summary>
        /// Hidden from the grid and written only by code, including the SerialPortId setter, which
        /// resets it to empty.
        /// </summary>
        [Browsable(false)]
        public string ComPortName
        {
            get { return (Parent.GetParameter(SERIALPORT.ComPortName.ToString(), "")); }
            set { Parent.SetParameter(SERIALPORT.ComPortName.ToString(), value, true); }
        }

#endregion


#region Running Time SCB Settings
        //  Important => TCategories should be sorted
        [TCategory("IOParams_Alpha_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Alpha_RunningTimeHold_N", "a:Hold time (in sec)")]
        [TDescription("IOParams_Alpha_RunningTimeHold_D", "Select how long the running time should stop after a turn.")]
        public int RunningTimeHoldTime
        {
            // Numeric settings are stored as text. The getter overload takes an int default, here
            // 10 seconds.
            get { return (Parent.GetParameter(RUNNINGTIME.RunningTimeHoldTime.ToString(), 10)); }
            // Invariant culture keeps the stored text free of locale-specific formatting, so 10 is
            // always written as "10".
            set { Parent.SetParameter(RUNNINGTIME.RunningTimeHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [TCategory("IOParams_Alpha_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Alpha_RunningTimePosX_N", "b:Position-x")]
        [TDescription("IOParams_Alpha_RunningTimePosX_D", "Select the horizontal position of the running time (in character)")]
        public int RunningTimePosX
        {
            // The default column is 20 characters from the left, counted in characters.
            get { return (Parent.GetParameter(RUNNINGTIME.RunningTimePosX.ToString(), 20)); }
            set { Parent.SetParameter(RUNNINGTIME.RunningTimePosX.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [TCategory("IOParams_Alpha_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Alpha_RunningTimePosY_N", "c:Position-y")]
        [TDescription("IOParams_Alpha_RunningTimePosY_D", "Select the vertical position of the running time (in lines)")]
        public int RunningTimePosY
        {
            get { return (Parent.GetParameter(RUNNINGTIME.RunningTimePosY.ToString(), 1)); }
            set { Parent.SetParameter(RUNNINGTIME.RunningTimePosY.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [TCategory("IOParams_Alpha_DayTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Alpha_DayTimePosX_N", "d:Position-x")]
        [TDescription("IOParams_Alpha_DayTimePosX_D", "Select the horizontal position of the day time (in character)")]
        public int DayTimePosX
        {
            // Same default column as the running time; only the default line differs.
            get { return (Parent.GetParameter(RUNNINGTIME.DayTimePosX.ToString(), 20)); }
            set { Parent.SetParameter(RUNNINGTIME.DayTimePosX.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [TCategory("IOParams_Alpha_DayTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Alpha_DayTimePosY_N", "e:Position-y")]
        [TDescription("IOParams_Alpha_DayTimePosY_D", "Select the vertical position of the running time (in lines)")]
        public int DayTimePosY
        {
            // Day time default line is 2.
            get { return (Parent.GetParameter(RUNNINGTIME.DayTimePosY.ToString(), 2)); }
            set { Parent.SetParameter(RUNNINGTIME.DayTimePosY.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [Browsable(false)]
        public int RunningTimeTickPerSec
        {
            // Hidden from the grid; it defaults to 10 ticks per second.
            get { return (Parent.GetParameter(RUNNINGTIME.RunningTimeTickPerSec.ToString(), 10)); }
            set { Parent.SetParameter(RUNNINGTIME.RunningTimeTickPerSec.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [Browsable(false)]
        public string RunningTimeFormat
        {
            // Hidden format for a running clock; the stopped format below adds one more digit
            // after the decimal.
            get { return (Parent.GetParameter(RUNNINGTIME.RunningTimeFormat.ToString(), "mm:ss.d")); }
            set { Parent.SetParameter(RUNNINGTIME.RunningTimeFormat.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [Browsable(false)]
        public string RunningTimeStoppedFormat
        {
            // Used instead of RunningTimeFormat when the clock is stopped, given the key names;
            // the default shows one extra digit.
            get { return (Parent.GetParameter(RUNNINGTIME.RunningTimeStoppedFormat.ToString(), "mm:ss.dc")); }
            set { Parent.SetParameter(RUNNINGTIME.RunningTimeStoppedFormat.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [Browsable(false)]
        public bool UseTimerForRT
        {
            // Boolean settings default to true here and read back through the bool overload of
            // GetParameter.
            get { return (Parent.GetParameter(RUNNINGTIME.UseTimerForRT.ToString(), true)); }
            // Stores bool.ToString(), i.e. "True" or "False". The third argument is false, unlike
            // the other running-time setters, which pass true.
            set { Parent.SetParameter(RUNNINGTIME.UseTimerForRT.ToString(), value.ToString(), false); }
        }
#endregion

#region Protocol Settings
#region ALPHA
        [Browsable(false)]
        public string PROT_ALPHA_DayTime
        {
            // Doubled braces are an escaped literal in .NET composite formatting, so one
            // String.Format pass with {0} and {1} leaves a single-braced {hh:mm:ss} in the output.
            get { return (Parent.GetParameter(PROT_ALPHA.PROT_ALPHA_DayTime.ToString(), "\x1\x0013A \x2\x10{0}{1}{{hh:mm:ss}} \x4")); }
            set { Parent.SetParameter(PROT_ALPHA.PROT_ALPHA_DayTime.ToString(), value.ToString(), true); }
        }

        [Browsable(false)]
        public string PROT_ALPHA_RunningTime
        {
            // Same layout as the day-time template, but the escaped literal is {mm:ss.d}, matching
            // the default running-time format.
            get { return (Parent.GetParameter(PROT_ALPHA.PROT_ALPHA_RunningTime.ToString(), "\x1\x0013A \x2\x10{0}{1}{{mm:ss.d}} \x4")); }
            set { Parent.SetParameter(PROT_ALPHA.PROT_ALPHA_RunningTime.ToString(), value.ToString(), true); }
        }

        [Browsable(false)]
        public string PROT_ALPHA_FrameSelect
        {
            // The single placeholder {0} takes one argument when this template is formatted.
            get { return (Parent.GetParameter(PROT_ALPHA.PROT_ALPHA_FrameSelect.ToString(), "\x1\x14Q{0}\x4")); }
            set { Parent.SetParameter(PROT_ALPHA.PROT_ALPHA_FrameSelect.ToString(), value.ToString(), true); }
        }

        [Browsable(false)]
        public string PROT_ALPHA_ClearAll
        {
            // This template has no placeholders, so String.Format would return it unchanged.
            get { return (Parent.GetParameter(PROT_ALPHA.PROT_ALPHA_ClearAll.ToString(), "\x1\x2\x18\x4")); }
            set { Parent.SetParameter(PROT_ALPHA.PROT_ALPHA_ClearAll.ToString(), value.ToString(), true); }
        }

        [Browsable(false)]
        public string PROT_ALPHA_Line
        {
            // Three placeholders; {0} and {1} match the positions used in the day-time and
            // running-time templates, and {2} carries the line content.
            get { return (Parent.GetParameter(PROT_ALPHA.PROT_ALPHA_Line.ToString(), "\x1\x0013A \x2\x10{0}{1}{2}\x4")); }
            set { Parent.SetParameter(PROT_ALPHA.PROT_ALPHA_Line.ToString(), value.ToString(), true); }
        }
#endregion        

#region ERTD
        [Browsable(false)]
        public string PROT_ERTD_FrameSelect
        {
            // Built by concatenating fixed pieces, so each literal segment stays readable on its
            // own. {0} is the only substitution.
            get { return (Parent.GetParameter(PROT_ERTD.PROT_ERTD_FrameSelect.ToString(), "\x16" + "00000000" + "\x1" + "00301{0}\x4")); }
            set { Parent.SetParameter(PROT_ERTD.PROT_ERTD_FrameSelect.ToString(), value.ToString(), true); }
        }

        [Browsable(false)]
        public string PROT_ERTD_ClearAll
        {
            // Has one placeholder, {0}, appended after the fixed digits.
            get { return (Parent.GetParameter(PROT_ERTD.PROT_ERTD_ClearAll.ToString(), "\x16" + "00000000" + "\x1" + "008010000002048{0}\x4")); }
            set { Parent.SetParameter(PROT_ERTD.PROT_ERTD_ClearAll.ToString(), value.ToString(), true); }
        }

        [Browsable(false)]
        public string PROT_ERTD_Line
        {
            // {0:00000} zero-pads a number to five digits, for example 12 becomes "00012". {1} is
            // inserted unchanged between the fixed separators.
            get { return (Parent.GetParameter(PROT_ERTD.PROT_ERTD_Line.ToString(), "\x16" + "00000000" + "\x1" + "00401{0:00000}\x2{1}\x4")); }
            set { Parent.SetParameter(PROT_ERTD.PROT_ERTD_Line.ToString(), value.ToString(), true); }
        }

        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_UNICODE_N", "i:UNICODE mode")]
        [TDescription("IOParams_Alpha_UNICODE_D", "Select the UNICODE mode.(Only for ERTD SCB)\nChoose UTF16 for multilanguage support")]
        [ItemsSource(typeof(UTFModeCollection))]
        public int PROT_ERTD_UTFModeIndex
        {
            // Stored under PRM.ERTD_UTFModeIndex rather than under a PROT_ERTD key. The default is
            // 0, the first entry of UTFModeCollection.
            get { return (Parent.GetParameter(PRM.ERTD_UTFModeIndex.ToString(), 0)); }
            set 
            {
                // The stored value is the list index, not the label, so reordering the translated
                // list changes what a saved index means.
                Parent.SetParameter(PRM.ERTD_UTFModeIndex.ToString(), value.ToString(CultureInfo.InvariantCulture), false);
                // Notifies listeners after the value is stored, so anything bound to this property
                // re-reads it.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PROT_ERTD_UTFModeIndex"));
                }
            }
        }

        /// <summary>
        /// Supplies the combo entries for PROT_ERTD_UTFModeIndex. Each label is paired with its
        /// position in the list.
        /// </summary>
        public class UTFModeCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {
                // The translation can replace the list. The fallback yields two entries.
                string _loopMode = TranslateProvider.GetTranslation("IOParams_Alpha_UTFMode", "#UTF8|UTF16");
                ItemCollection _myColl = new ItemCollection();

                int _i = 0;
                // TrimStart removes every leading '#', then Split cuts at each '|'. The default
                // gives "UTF8" and "UTF16"; a list with no '|' gives one entry.
                foreach (string _s in _loopMode.TrimStart('#').Split('|'))
                {
                    // Indices count from 0 in list order, so the default maps 0 to UTF8 and 1 to
                    // UTF16.
                    _myColl.Add(_i++, _s);
                }

                return (_myColl);
            }
        }

        [Browsable(false)]
        public string PROT_ERTD_LineUTF16
        {
            // Same shape as PROT_ERTD_Line, with the same placeholders, and differs only in the
            // fixed digits after the header.
            get { return (Parent.GetParameter(PROT_ERTD.PROT_ERTD_LineUTF16.ToString(), "\x16" + "00000000" + "\x1" + "01201{0:00000}\x2{1}\x4")); }
            set { Parent.SetParameter(PROT_ERTD.PROT_ERTD_LineUTF16.ToString(), value.ToString(), true); }
        }

#endregion
#endregion

#region Summary 
        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_NetTimeHold_N", "a:Hold Net times (in s.)")]
        [TDescription("IOParams_Alpha_NetTimeHold_D", "Select how long the split times should stay on.\n")]
        public int SplitTimeHoldTime
        {
            // Option setters in this region pass false as the third SetParameter argument, unlike
            // the serial and protocol setters.
            get { return (Parent.GetParameter(GENERICSCB.SplitTimeHoldTime.ToString(), 10)); }
            set { Parent.SetParameter(GENERICSCB.SplitTimeHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_Paging_HoldTime_N", "b:Page Hold Time (in s.)")]
        [TDescription("IOParams_Alpha_Paging_HoldTime_D", "Select how long a summary page should stay before going to the next")]
        public double PageHoldTime
        {
            // Uses the double overload with a 5.0 second default, so fractional hold times are
            // kept.
            get { return (Parent.GetParameter(GENERICSCB.PageHoldTime.ToString(), 5.0)); }
            // Invariant culture writes 2.5 as "2.5" even under a locale whose decimal separator is
            // a comma.
            set { Parent.SetParameter(GENERICSCB.PageHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_NbOfLinesPerPage_N", "c:Nb of Lines/Page")]
        [TDescription("IOParams_Alpha_NbOfLinesPerPage_D", "Number of lines per page for results and summary.\n")]
        public int NbLinesPerPage
        {
            // The default is 10 lines per page.
            get { return (Parent.GetParameter(GENERICSCB.NbLinesPerPage.ToString(), 10)); }
            set { Parent.SetParameter(GENERICSCB.NbLinesPerPage.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }


        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_SwitchToResult_N", "d:Auto Switch to Results")]
        [TDescription("IOParams_Alpha_SwitchToResult_D", "Switch to Results mode when official is pressed.\n")]
        public bool SwitchToResultsOnOfficial
        {
            // Defaults to true, so switching to results on official is on unless turned off.
            get { return (Parent.GetParameter(GENERICSCB.SwitchToResultsOnOfficial.ToString(), true)); }
            set { Parent.SetParameter(GENERICSCB.SwitchToResultsOnOfficial.ToString(), value.ToString(), false); }
        }

        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_Paging_HoldResults_N", "e:Results Hold Time (in s.)")]
        [TDescription("IOParams_Alpha_Paging_HoldResults_D", "Select how long the results should stay after the start of the next race\n0: Follow to the next race. -1: No action")]
        public double ResultsHoldTime
        {
            // The default 0.0 is the value the description gives as "follow to the next race".
            get { return (Parent.GetParameter(GENERICSCB.ResultsHoldTime.ToString(), 0.0)); }
            // The incoming value is replaced with value.Limits(-1, 15) before it is stored.
            set { value = value.Limits(-1, 15);  Parent.SetParameter(GENERICSCB.ResultsHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_ShowLastLapTime_N", "f:Show the last lap Time")]
        [TDescription("IOParams_Alpha_ShowLastLapTime_D", "After the finish, automatically show the last lap time.\n")]
        public bool ShowLastLapTime
        {
            // Stored with the bool ToString overload that takes a provider, which also yields
            // "True" or "False".
            get { return (Parent.GetParameter(PRM.ShowLastLapTime.ToString(), false)); }
            set { Parent.SetParameter(PRM.ShowLastLapTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_ShowReactionTime_N", "g:Show Reaction Times")]
        [TDescription("IOParams_Alpha_ShowReactionTime_D", "Show the reaction time after the start.\n")]
        public bool ShowReactionTimes
        {
            // Defaults to true.
            get { return (Parent.GetParameter(GENERICSCB.ShowReactionTimes.ToString(), true)); }
            set { Parent.SetParameter(GENERICSCB.ShowReactionTimes.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Alpha_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Alpha_SummaryMode_N", "h:Summary Rolling Mode")]
        [TDescription("IOParams_Alpha_SummaryMode_D", "Select how the summary should end.\n")]
        [ItemsSource(typeof(LoopModeCollection))]
        public int SummaryLoopModeIndex
        {
            // Stores an index into LoopModeCollection. The default 1 picks the second entry,
            // "Returns on first page" in the fallback list.
            get { return (Parent.GetParameter(PRM.SummaryLoopModeIndex.ToString(), 1)); }
            set { Parent.SetParameter(PRM.SummaryLoopModeIndex.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        /// <summary>
        /// Builds the summary rolling-mode choices for SummaryLoopModeIndex in the same way as
        /// UTFModeCollection.
        /// </summary>
        public class LoopModeCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {
                // The fallback list has four modes, which become indices 0 to 3.
                string _loopMode = TranslateProvider.GetTranslation("IOParams_Alpha_SummaryModeList", "#Continous|Returns on first page|Finishes on last page|Finishes with clear");
                ItemCollection _myColl = new ItemCollection();

                int _i = 0;
                // Strips the leading '#' marker and splits at '|'. Each part becomes one combo
                // item, numbered by position.
                foreach (string _s in _loopMode.TrimStart('#').Split('|'))
                {
                    _myColl.Add(_i++, _s);
                }

                return (_myColl);
            }
        }
#endregion

#region RTL Arabic support
        [Browsable(false)]
        public bool AllowRTLConversion
        {
            // Hidden from the grid and off by default.
            get { return (Parent.GetParameter(PRM.AllowRTLConversion.ToString(), false)); }
            // Written with true as the third argument, like the serial and protocol setters.
            set { Parent.SetParameter(PRM.AllowRTLConversion.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
#endregion    

#region Titles
        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_FormatTitle1_N", "a:First Title Line (records)")]
        [TDescription("IOParams_Alpha_FormatTitle1_D", "{0}Event Nb,{1}Round, {2}Heat Nb, {3}Category, {4}Distance, {5}Style,{6}Record1,{7}Record2,{8}Record3\nDefault:{3} {4} {5} {0}-{2}")]
        public string FormatTitleLine1
        {
            // Placeholders 0 to 8 have the meanings listed in the description. The default omits
            // {1}, {6}, {7} and {8}.
            get { return (Parent.GetParameter(PRM.FormatTitleLine1.ToString(), "{3} {4} {5} {0}-{2}")); }
            set 
            {
                try
                {
                    // Trial format with nine dummy integers for {0} to {8}. A malformed brace or
                    // an index above 8, such as {9}, makes String.Format throw, and the result
                    // itself is discarded.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5, 6, 7, 8);
                }
                catch (Exception)
                {
                    // A rejected value is dropped without any message, and the previously stored
                    // format stays in effect.
                    return;
                }

                // Stores the raw format string the user typed, not the trial output.
                Parent.SetParameter(PRM.FormatTitleLine1.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_FormatTitle2_N", "b:Second Title Line")]
        [TDescription("IOParams_Alpha_FormatTitle2_D", "{0}Event Nb,{1}Round, {2}Heat Nb, {3}Category, {4}Distance, {5}Style,{6}Record1,{7}Record2,{8}Record3\nDefault:{6}")]
        public string FormatTitleLine2
        {
            get { return (Parent.GetParameter(PRM.FormatTitleLine2.ToString(), "{6}")); }
            set 
            {
                try
                {
                    // Same check as FormatTitleLine1 with nine arguments, so {0} to {8} are
                    // accepted.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5, 6, 7, 8);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.FormatTitleLine2.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_FormatTitleSum_N", "c:Summary Title Line")]
        [TDescription("IOParams_Alpha_FormatTitleSum_D", "{0}Event Nb,{1}Round, {2}Heat Nb, {3}Category, {4}Distance, {5}Style,{6}Record1,{7}Record2,{8}Record3\nDefault:{3} {4} {5} {0}")]
        public string FormatTitleSummary
        {
            get { return (Parent.GetParameter(PRM.FormatTitleSummary.ToString(), "{3} {4} {5} {0}")); }
            set 
            {
                try
                {
                    // Same nine-argument trial, so a summary title may use any of the nine title
                    // fields.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5, 6, 7, 8);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.FormatTitleSummary.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_FormatLanePres_N", "d:Lane Presentation Format")]
        [TDescription("IOParams_Alpha_FormatLanePres_D", "{0} Lane, {1} Name, {2} Country, {4} Club,{5} Handicap.\n{0:L2} {1} {2}")]
        public string FormatLanePresentation
        {
            get { return (Parent.GetParameter(PRM.FormatLanePresentation.ToString(), "{0:L2} {1} {2}")); }
            set 
            {
                try
                {
                    // Six dummy arguments, so indices 0 to 5 pass and {6} or above is rejected.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.FormatLanePresentation.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_FormatTeamPres_N", "e:Team Presentation Format")]
        [TDescription("IOParams_Alpha_FormatTeamPres_D", "{0} Lane, {1} TeamName, {2} Country, {3} Club,{4} Handicap.\n{0:L2} {1}")]
        public string FormatLanePresentationRelayTeam
        {
            get { return (Parent.GetParameter(PRM.FormatLanePresentationRelayTeam.ToString(), "{0:L2} {1}")); }
            set 
            {
                try
                {
                    // Five dummy arguments, so only {0} to {4} are accepted; {5} would throw and
                    // the value would be dropped.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.FormatLanePresentationRelayTeam.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_FormatTeamSwimmerPres_N", "f:Team Swimmer Presentation Format")]
        [TDescription("IOParams_Alpha_FormatTeamSwimmerPres_D", "{0} Lane, {1} Name, {2} Country {3} Club,{4} Handicap.\n{1}")]
        public string FormatLanePresentationRelayComp
        {
            // The default starts with a space before {1}.
            get { return (Parent.GetParameter(PRM.FormatLanePresentationRelayComp.ToString(), " {1}")); }
            set 
            {
                try
                {
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.FormatLanePresentationRelayComp.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_FormatPodium_N", "g:Podium Format")]
        [TDescription("IOParams_Alpha_FormatPodium_D", "{0} Rank, {1} Name, {2} Country, {3} Time, {4}Club,{5} Handicap.\n{0} {1:L16} {2:L4} {3:R8}")]
        public string FormatPodium
        {
            get { return (Parent.GetParameter(PRM.FormatPodium.ToString(), "{0} {1:L16} {2:L4} {3:R8}")); }
            set 
            {
                try
                {
                    // Six arguments allow {0} to {5}, matching the six fields listed in the
                    // description.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.FormatPodium.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Titles_C", "4:Titles and Presentations")]
        [TDisplayName("IOParams_Alpha_ShowRecordSplits_N", "h:Show Records split")]
        [TDescription("IOParams_Alpha_ShowRecordSplits_D", "Show the records splits and delta.\nOnly for the 1st record.")]
        public bool ShowRecordSplit
        {
            get { return (Parent.GetParameter(PRM.ShowRecordSplit.ToString(), false)); }
            set { Parent.SetParameter(PRM.ShowRecordSplit.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }
#endregion

#region Packets Definition
        [TCategory("IOParams_Alpha_Mask_C", "5:Mask")]
        [TDisplayName("IOParams_Alpha_MaskStart_N", "a:Mask for Startlist")]
        [TDescription("IOParams_Alpha_MaskStart_D", "Use {0}:Rank, {1}:Name, {2}:Country, {3}Time,{4}Lane,{7}Club,{8} Handicap.\n{4:L2} {1:L16} {2:L4}")]
        public string StartMask
        {
            // Stored under PRM.MASK_START. The default places lane, name and country.
            get { return (Parent.GetParameter(PRM.MASK_START.ToString(), "{4:L2} {1:L16} {2:L4}")); }
            set 
            {
                try
                {
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5, 6, 7, 8);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.MASK_START.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Mask_C", "5:Mask")]
        [TDisplayName("IOParams_Alpha_MaskRace_N", "b:Mask for Race mode")]
        [TDescription("IOParams_Alpha_MaskRace_D", "Use {0}:Rank, {1}:Name, {2}:Country, {3}Time,{4}Lane, {6}Laptime,{7}Club,{8} Handicap {9} Lap.\n{4:L2} {1:L16} {2:L4} {3:R8} {0:L2}")]
        public string RaceMask
        {
            get { return (Parent.GetParameter(PRM.MASK_RACE.ToString(), "{4:L2} {1:L16} {2:L4} {3:R8} {0:L2}")); }
            set 
            {
                try
                {
                    // Ten dummy arguments, one more than the other masks, so {9} passes here while
                    // it would be rejected in StartMask or ResultMask.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.MASK_RACE.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Mask_C", "5:Mask")]
        [TDisplayName("IOParams_Alpha_MaskResult_N", "c:Mask for Resultlist")]
        [TDescription("IOParams_Alpha_MaskResult_D", "Use {0}:Rank, {1}:Name, {2}:Country, {3}Time,{4}Lane,{5}Record indicator,{6}Laptime,{7}Club,{8} Handicap.\n{0:L2} {1:L16} {2:L4} {3:R8} {4:L2}")]
        public string ResultMask
        {
            get { return (Parent.GetParameter(PRM.MASK_RESULT.ToString(), "{0:L2} {1:L16} {2:L4} {3:R8} {4:L2}")); }
            set 
            {
                try
                {
                    // Nine-argument trial; {5}, listed as the record indicator, is within range.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5, 6, 7, 8);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.MASK_RESULT.ToString(), value, false); 
            }
        }

        [TCategory("IOParams_Alpha_Mask_C", "5:Mask")]
        [TDisplayName("IOParams_Alpha_MaskSummary_N", "d:Mask for Summary")]
        [TDescription("IOParams_Alpha_MaskSummary_D", "Use {0}:Rank, {1}:Name, {2}:Country, {3}Time,{4}Lane,{5}Record indicator,{7}Club,{8} Handicap.\n{0:L2} {1:L16} {2:L4} {3:R8}")]
        public string SummaryMask
        {
            get { return (Parent.GetParameter(PRM.MASK_SUMMARY.ToString(), "{0:L2} {1:L16} {2:L4} {3:R8}")); }
            set 
            {
                try
                {
                    // Same nine-argument check as ResultMask.
                    string _temp = String.Format(new StringTruncateFormatInfo(), value, 0, 1, 2, 3, 4, 5, 6, 7, 8);
                }
                catch (Exception)
                {
                    return;
                }

                Parent.SetParameter(PRM.MASK_SUMMARY.ToString(), value, false); 
            }
        }
        [Browsable(false)]
        public int NbOfTitleLines
        {
            // Hidden from the grid; the default is 2 title lines.
            get { return (Parent.GetParameter(PRM.NbOfTitleLines.ToString(), 2)); }
            set { Parent.SetParameter(PRM.NbOfTitleLines.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public string FormatTestPool
        {
            // Unlike the visible format properties, this setter stores the value without a trial
            // format.
            get { return (Parent.GetParameter(PRM.FormatTestPool.ToString(), "{0:L2}-{1} ")); }
            set { Parent.SetParameter(PRM.FormatTestPool.ToString(), value, false); }
        }
#endregion

#region ERTD Frames

        /// <summary>
        /// Hidden frame numbers. The defaults run 1 to 7 in the order On, Result, Summary, Off,
        /// LanePres, LanePresRelay, Podium.
        /// </summary>
        [Browsable(false)]
        public int FrameOn
        {
            get { return (Parent.GetParameter(PRM.FrameOn.ToString(), 1)); }
            set { Parent.SetParameter(PRM.FrameOn.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public int FrameResult
        {
            get { return (Parent.GetParameter(PRM.FrameResult.ToString(), 2)); }
            set { Parent.SetParameter(PRM.FrameResult.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public int FrameSummary
        {
            get { return (Parent.GetParameter(PRM.FrameSummary.ToString(), 3)); }
            set { Parent.SetParameter(PRM.FrameSummary.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public int FrameOff
        {
            get { return (Parent.GetParameter(PRM.FrameOff.ToString(), 4)); }
            set { Parent.SetParameter(PRM.FrameOff.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public int FrameLanePres
        {
            get { return (Parent.GetParameter(PRM.FrameLanePres.ToString(), 5)); }
            set { Parent.SetParameter(PRM.FrameLanePres.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public int FrameLanePresRelay
        {
            get { return (Parent.GetParameter(PRM.FrameLanePresRelay.ToString(), 6)); }
            set { Parent.SetParameter(PRM.FrameLanePresRelay.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public int FramePodium
        {
            get { return (Parent.GetParameter(PRM.FramePodium.ToString(), 7)); }
            set { Parent.SetParameter(PRM.FramePodium.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

#endregion

#region Tests
        [TCategory("IOParams_Alpha_Test_C", "6:Tests")]
        [TDisplayName("IOParams_Alpha_Test_N", "a:Test Command")]
        [TDescription("IOParams_Alpha_Test_D", "Start a test Pattern. \nThe scoreboard must be activated")]
        [Editor(typeof(IOParamsTestStartStopView), typeof(IOParamsTestStartStopView))]
        public int TestCommand
        {
            // Reports 1 only when the IO object exists, is an IOSCB_Alpha, and says a test is
            // running; every other case reports 0.
            get
            {
                if (Parent.IOHasBeenCreated)
                {
                    // The 'as' cast yields null when the created IO object is of another type, and
                    // the null check below then skips it.
                    IOSCB_Alpha _t = Parent.MyIOSCB as IOSCB_Alpha;

                    if (_t != null)
                    {
                        return(_t.TestIsRunning ? 1 : 0);
                    }
                }
                return (0);
            }
            set
            {
                // 1 starts the test pattern. The value itself is never stored, so reading back
                // always reflects the live object.
                if (value == 1)
                {
                    if (Parent.IOHasBeenCreated)
                    {
                        IOSCB_Alpha _t = Parent.MyIOSCB as IOSCB_Alpha;

                        if (_t != null)
                        {
                            // Starts with argument 0 and only when the scoreboard object has been
                            // created; otherwise the request is ignored.
                            _t.TestPatternStart(0);
                        }
                    }
                }

                // 0 stops the pattern. Values other than 0 or 1 trigger neither branch.
                if (value == 0)
                {
                    if (Parent.IOHasBeenCreated)
                    {
                        IOSCB_Alpha _t = Parent.MyIOSCB as IOSCB_Alpha;

                        if (_t != null)
                        {
                            _t.TestPatternStop();
                        }
                    }
                }

                // Raised for every assignment, including ignored ones, so the editor re-reads the
                // getter and shows the actual running state.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TestCommand"));
                }
            }
        }
#endregion
    }
}
