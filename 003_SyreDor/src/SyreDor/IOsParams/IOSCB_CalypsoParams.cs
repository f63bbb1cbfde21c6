/*
 * Holds the settings for one Calypso/Picolo scoreboard IO entry and shows them in an Xceed
 * PropertyGrid. Every property reads and writes a named text value through the owning Parent
 * entry. The key is the name of an enum member, and the property's default goes along with it. The
 * nested IItemsSource classes fill the grid's drop-down lists, some from translated '|'-separated
 * strings. The Luminosity and TestCommand setters also reach the running IOSCB_Calypso, if there
 * is one. The constructor must receive a non-null parent, because it reads nearly every property
 * at once.
 */
using Newtonsoft.Json;
using SyreDor.Class;
using SyreDor.IOs;
using SyreDor.Views.Configuration.IOSetup;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Translation;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using static SyreDor.IOsParams.IOSCB_CalypsoParams;

namespace SyreDor.IOsParams
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
    using SyreDor.Class;
    using SyreDor.IOs;
    using DradeZa.Quantum.Core;
    using System.Linq;
    using DradeZa.Quantum.Translation;
    using SyreDor.Views.Configuration.IOSetup;

    /// <summary>
    /// Caluypso IO Parameters class
    /// </summary>
    [TDisplayName("IOParamsTitle_Calypso", "Calypso/Picolo SCB Parameters")]
    public class IOSCB_CalypsoParams : IParams, INotifyPropertyChanged
    {
        /// <summary>
        /// Link to the "Parent" MvvmExtCstIOSetupOneEntry
        /// </summary>
        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }

        /// <summary>
        /// The parameter constructor
        /// </summary>
        /// <param name="parent"></param>
        public IOSCB_CalypsoParams(MvvmExtCstIOSetupOneEntry parent)
        {
            // Parent is assigned first because the reads that follow all call Parent.GetParameter.
            // A null parent makes the first of them, ComPortName, throw NullReferenceException
            // before construction finishes.
            Parent = parent;

            // Prevents code removal as the properties are used in dynamic code
            object dummy = this.ComPortName;
            // The same dummy variable is overwritten on every line and never used. Only the getter
            // calls matter, and each one queries Parent with that property's key and default.
            dummy = this.DisplayMode;
            dummy = this.FormatAddInfoCounters;
            dummy = this.FormatAddInfoRecordEventHeat;
            dummy = this.FormatButtonTime;
            dummy = this.FormatClearLine;
            dummy = this.FormatDayTime;
            dummy = this.FormatEventHeat;
            dummy = this.FormatResultLine;
            dummy = this.FormatRunningTime;
            dummy = this.FormatZeroDotZero;
            dummy = this.PicoloFormatLuminosity;
            dummy = this.PicoloFormatResult;
            dummy = this.PicoloFormatStart;
            dummy = this.PicoloFormatTitle1;
            dummy = this.PicoloFormatTitle2;
            dummy = this.PicoloFormatTitle3;
            dummy = this.PicoloFormatTitle4;
            dummy = this.PicoloFormatTitle5;
            dummy = this.ReplaceRankOrLane10With;
            dummy = this.SerialPortId;
            dummy = this.SerialPortSettings;
            dummy = this.TextLine1FreeTxt;
            dummy = this.TextLine2FreeTxt;
            dummy = this.CodePage;

            dummy = this.DayTimePosY;
            dummy = this.EventHeatOnLineNo;
            dummy = this.Luminosity;
            dummy = this.NbLinesPerPage;
            dummy = this.ResultsShiftDown;
            dummy = this.RunningTimePosY;
            dummy = this.RunningTimeTickPerSec;
            dummy = this.SplitTimeHoldTime;

            dummy = this.ButtonTimeEnable;
            dummy = this.EnableTeamGuestCounter;
            dummy = this.PicoloResultsNameEnable;
            dummy = this.PicoloStartListEnable;
            dummy = this.PicoloTextTitleEnable;
            dummy = this.ShowLaneNbOnZeroDotZero;
            dummy = this.ShowReactionTimes;
            dummy = this.ShowStartList;
            dummy = this.SwitchToResultsOnOfficial;
            dummy = this.UseTimerForRT;

            dummy = this.PageHoldTime;
            dummy = this.ResultsHoldTime;
        }

        /// <summary>
        /// Only the TestCommand setter raises this event in this class. All other setters write to
        /// Parent and raise nothing here.
        /// </summary>
        [Browsable(false)]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Allows to have info displayed on the IOSetup Manage view "in the background"
        /// </summary>
        [Browsable(false)]
        public string Info
        {
            // Builds "port (settings)" from the two serial properties. For example, "Serial1" with
            // the default settings gives "Serial1 (9600,n,8,1)". This is the only getter that
            // checks Parent for null; with no parent it returns an empty string.
            get
            {
                if (Parent != null)
                {
                    var p = this.SerialPortId;
                    var s = this.SerialPortSettings;
                    return string.Format("{0} ({1})", p, s);
                }
                return "";
            }
            // Info is derived from other settings, so an assignment (for example from a binding)
            // is accepted and discarded.
            set
            {
            }
        }


        /// <summary>
        /// List of parameters
        /// </summary>
        enum SERIALPORT
        {
            /// <summary>
            /// This enum is private to the class. Each member's ToString() name is the key passed
            /// to Parent, so renaming a member makes the property look up a different key from the
            /// one used before.
            /// </summary>
            ComPortName,
            SerialPortSettings,
            SerialPortId
        }

        /// <summary>
        /// These member names are the parameter keys for the running-time settings. As with the
        /// other key enums, the names themselves are stored data, so they must not be renamed
        /// casually.
        /// </summary>
        public enum RUNNINGTIME
        {
            RunningTimeTickPerSec,
            RunningTimePosX,
            RunningTimePosY,
            RunningTimeHoldTime,
            UseTimerForRT,
            DayTimePosY
        }
        /// <summary>
        /// EnableHomeGuestCounter is the key behind the EnableTeamGuestCounter property. Search by
        /// this member when tracing that setting, not by the property name.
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
            ResultsShiftDown,
            ShowLaneNbOnZeroDotZero,
            Luminosity,
            ReplaceRankOrLane10With,
            EnableHomeGuestCounter
        }
        /// <summary>
        /// TextLine1Mode and TextLine2Mode are stored under these keys as integer text, not as mode
        /// names.
        /// </summary>
        public enum PRM
        {
            DisplayMode,
            TextLine1Mode,
            TextLine1FreeTxt,
            TextLine2Mode,
            TextLine2FreeTxt,
            ShowStartList,
            FormatTestPattern,
            FormatDayTime,
            FormatResultLine,
            FormatClearLine,
            FormatRunningTime,
            FormatZeroDotZero,
            FormatEventHeat,
            FormatAddInfoCounters,
            FormatAddInfoRecordEventHeat,
            FormatButtonTime,
            ButtonTimeEnable,
            CodePage,
        }

        /// <summary>
        /// Several keys here differ from their property names. PicoloTitleEnable backs
        /// PicoloTextTitleEnable, and PicoloResultsNameAlternateDuration backs
        /// PicoloResultsAlternateDuration. PicoloFormatNameStart backs PicoloFormatStart, and
        /// PicoloFormatNameResult backs PicoloFormatResult.
        /// </summary>
        public enum PicoloText
        {
            PicoloTitleEnable,
            PicoloStartListEnable,
            PicoloResultsNameEnable,
            PicoloTitleDuration,
            PicoloStartListDuration,
            PicoloResultsNameAlternateDuration,
            PicoloFormatTitle1,
            PicoloFormatTitle2,
            PicoloFormatTitle3,
            PicoloFormatTitle4,
            PicoloFormatTitle5,
            PicoloFormatNameStart,
            PicoloFormatNameResult,
            PicoloFormatLuminosity
        }


        #region Serial port Settings

        /// <summary>
        /// Serial number list
        /// </summary>
        public class QuantumSerialCollection : IItemsSource
        {
            /// <summary>
            /// A fixed, untranslated list of four port ids plus "--". The string the user picks is
            /// stored unchanged by the SerialPortId setter.
            /// </summary>
            public ItemCollection GetValues()
            {

                var p = new ItemCollection
                {
                    "Serial1",
                    "Serial2",
                    "Serial3",
                    "Serial4",
                    "--"
                };
                return p;
            }
        }

        /// <summary>
        /// Serial Port Id
        /// </summary>
        [TCategory("IOParams_Calypso_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_Calypso_SerialPortID_N", "a:Port")]
        [TDescription("IOParams_Calypso_SerialPortID_D", "Select Com port")]
        [ItemsSource(typeof(QuantumSerialCollection))]
        public string SerialPortId
        {
            get
            {
                // With nothing stored, the empty-string default is what Info shows in front of the
                // settings.
                return Parent.GetParameter(SERIALPORT.SerialPortId.ToString(), "");
            }
            set
            {
                // The id is stored first, then ComPortName is blanked through its own setter. That
                // second write goes to Parent under the ComPortName key. Any assignment blanks the
                // name, even re-selecting the current port.
                Parent.SetParameter(SERIALPORT.SerialPortId.ToString(), value);
                this.ComPortName = "";
            }
        }

        public class SerialPortSettingsCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {
                // The second argument is the fallback text passed to TranslateProvider. A leading
                // '#' is stripped and each '|'-separated piece becomes one choice. The fallback
                // yields five entries, from "9600,n,8,1" to "115200,n,8,1". Text without '#' is
                // left as is by TrimStart. An empty string splits into a single empty entry.
                string t = TranslateProvider.GetTranslation("IOParams_Calypso_SerialPortSettingList", "#9600,n,8,1|19200,n,8,1|38400,n,8,1|57600,n,8,1|115200,n,8,1");
                var p = new ItemCollection();
                var f = t.TrimStart('#').Split('|');
                foreach (var s in f)
                {
                    p.Add(s);
                }
                return p;
            }
        }

        /// <summary>
        /// The list of serial port settings
        /// </summary>
        [TCategory("IOParams_Calypso_SerialPort_C", "1:Serial Port Settings")]
        [TDisplayName("IOParams_Calypso_Settings_N", "b:Settings")]
        [TDescription("IOParams_Calypso_Settings_D", "Enter the settings ie: 9600,n,8,1")]
        [ItemsSource(typeof(SerialPortSettingsCollection))]
        public string SerialPortSettings
        {
            get
            {
                // The default "9600,n,8,1" matches the first entry of the fallback settings list.
                // An entry with nothing stored therefore shows a value that exists in the
                // drop-down.
                return Parent.GetParameter(SERIALPORT.SerialPortSettings.ToString(), "9600,n,8,1");
            }
            set
            {
                Parent.SetParameter(SERIALPORT.SerialPortSettings.ToString(), value);
            }
        }

        /// <summary>
        /// The COM port name
        /// </summary>
        [Browsable(false)]
        public string ComPortName
        {
            get
            {
                // Hidden from the grid by Browsable(false). Within this class it is written only
                // by its own setter, which SerialPortId calls with an empty string.
                return Parent.GetParameter(SERIALPORT.ComPortName.ToString(), "");
            }
            set
            {
                Parent.SetParameter(SERIALPORT.ComPortName.ToString(), value);
            }
        }



        #endregion

        /// <summary>
        /// RUnning time Y position
        /// </summary>
        [TCategory("IOParams_Calypso_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Calypso_RunningTimePosY_N", "b:Position-y")]
        [TDescription("IOParams_Calypso_RunningTimePosY_D", "Select the vertical position of the running time (in lines)")]
        public int RunningTimePosY
        {
            get
            {
                // Read with an integer default of 1. The setter stores the number as decimal text
                // through ToString().
                return Parent.GetParameter(RUNNINGTIME.RunningTimePosY.ToString(), 1);
            }
            set
            {
                Parent.SetParameter(RUNNINGTIME.RunningTimePosY.ToString(), value.ToString());
            }
        }

        /// <summary>
        /// Daytime Y position
        /// </summary>
        [TCategory("IOParams_Calypso_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Calypso_DayTimePosY_N", "c:DayTime-y")]
        [TDescription("IOParams_Calypso_DayTimePosY_D", "Select the vertical position of the daytime (in lines)")]
        public int DayTimePosY
        {
            get
            {
                // Same storage pattern as RunningTimePosY: integer default 1, stored as decimal
                // text.
                return Parent.GetParameter(RUNNINGTIME.DayTimePosY.ToString(), 1);
            }
            set
            {
                Parent.SetParameter(RUNNINGTIME.DayTimePosY.ToString(), value.ToString());
            }
        }


        /// <summary>
        /// The number of times the running time is expected per second. The more you put the faster the RT will move ahead
        /// 
        /// </summary>
        [Browsable(false)]
        public int RunningTimeTickPerSec
        {
            get
            {
                // Hidden from the grid; the default is 10 when nothing has been stored.
                return Parent.GetParameter(RUNNINGTIME.RunningTimeTickPerSec.ToString(), 10);
            }
            set
            {
                Parent.SetParameter(RUNNINGTIME.RunningTimeTickPerSec.ToString(), value.ToString());
            }
        }

        /// <summary>
        /// If this parameter is on, the event / heat running time will be displayed as soon as we start
        /// </summary>
        [Browsable(false)]
        public bool UseTimerForRT
        {
            get
            {
                // Defaults to true. bool.ToString() stores "True" or "False".
                return Parent.GetParameter(RUNNINGTIME.UseTimerForRT.ToString(), true);
            }
            set
            {
                Parent.SetParameter(RUNNINGTIME.UseTimerForRT.ToString(), value.ToString());
            }
        }

        /// <summary>
        /// The luminosity of the Picolo scoreboard
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_Luminosity_N", "a:Luminosity")]
        [TDescription("IOParams_Calypso_Luminosity_D", "Select the luminosity (Only for white LED boards)\n")]
        [ItemsSource(typeof(PicoloLuminosityCollection))]
        public int Luminosity
        {
            get
            {
                // The default 0 is the value the fallback luminosity list labels "Auto".
                return Parent.GetParameter(GENERICSCB.Luminosity.ToString(), 0);
            }
            set
            {
                // The value is stored first. The cast with 'as' yields null when MyIOSCB is
                // missing or is another IO type, and then only the stored value changes.
                // SendLuminosity runs only when the entry's IO is an IOSCB_Calypso.
                Parent.SetParameter(GENERICSCB.Luminosity.ToString(), value.ToString(), false);

                // We need to update the memory of the calypso
                // If the IO is started we send the changes to the SCB
                // This does not need to reset the IO...
                var io = Parent.MyIOSCB as IOSCB_Calypso;
                if (io != null)
                {
                    io.SendLuminosity();
                }
            }
        }
        /// <summary>
        /// A list of Picolo Luminosity
        /// </summary>
        public class PicoloLuminosityCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {

                // Values and labels come from two separate translated lists, and both have their
                // leading '#' removed. With the fallbacks, 0 pairs with "Auto", 1 with "1:Lowest",
                // 2 and 3 with themselves, and 4 with "4:Highest".
                string t = TranslateProvider.GetTranslation("IOParams_Calypso_Luminosity_List", "#0|1|2|3|4");
                string d = TranslateProvider.GetTranslation("IOParams_Calypso_Luminosity_List2", "#Auto|1:Lowest|2|3|4:Highest");
                t = t.TrimStart('#');
                d = d.TrimStart('#');
                var p = new ItemCollection();
                var l = t.Split('|');
                var li = d.Split('|');
                // Pairing is by position and stops at the shorter list. Extra values or labels in
                // a longer translation are silently dropped.
                for (int i = 0; i < Math.Min(l.Length, li.Length); i++)
                {
                    // Each value is parsed as base 16, so "A" becomes 10 and "10" becomes 16. Text
                    // that is not hexadecimal makes Convert.ToInt32 throw FormatException and the
                    // list is not built.
                    int lum = Convert.ToInt32(l[i], 16);
                    p.Add(lum, li[i]);
                }
                return p;
            }
        }

        /// <summary>
        /// How long should the net turn around time stay on
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_NetTimeHold_N", "a:Hold Net times (in s.)")]
        [TDescription("IOParams_Calypso_NetTimeHold_D", "Select how long the split times should stay on.\n")]
        public int SplitTimeHoldTime
        {
            get
            {
                // Defaults to 10. The setter passes false as the third argument, like most option
                // setters here.
                return Parent.GetParameter(GENERICSCB.SplitTimeHoldTime.ToString(), 10);
            }
            set
            {
                Parent.SetParameter(GENERICSCB.SplitTimeHoldTime.ToString(), value.ToString(), false);

            }
        }
        /// <summary>
        /// How long should the summary pages stay on
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_Paging_HoldTime_N", "b:Page Hold Time (in s.)")]
        [TDescription("IOParams_Calypso_Paging_HoldTime_D", "Select how long a summary page should stay before going to the next")]
        public double PageHoldTime
        {
            get
            {
                // A double with default 5.0. double.ToString() in the setter uses the current
                // culture, so 2.5 may be stored as "2,5" on some systems.
                return Parent.GetParameter(GENERICSCB.PageHoldTime.ToString(), 5.0);
            }
            set
            {
                Parent.SetParameter(GENERICSCB.PageHoldTime.ToString(), value.ToString(), false);
            }
        }

        /// <summary>
        /// How many lines on a summary page
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_NbOfLinesPerPage_N", "c:Nb of Lines/Page")]
        [TDescription("IOParams_Calypso_NbOfLinesPerPage_D", "Number of lines per page for results and summary.\n")]
        public int NbLinesPerPage
        {
            get
            {
                // Defaults to 10. The getter applies no bounds, so a value stored by other means
                // is returned as is.
                return Parent.GetParameter(GENERICSCB.NbLinesPerPage.ToString(), 10);
            }
            set
            {
                // The incoming value is passed through AQUtils.Limits with bounds 1 and 12. The
                // result of that call, not the raw value, is what gets stored.
                int l = AQUtils.Limits<int>(value, 1, 12);
                Parent.SetParameter(GENERICSCB.NbLinesPerPage.ToString(), l.ToString(), false);
            }
        }

        /// <summary>
        /// If true the SCB will automatically switch to Results when an official is pressed
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_SwitchToResult_N", "d:Auto Switch to Results")]
        [TDescription("IOParams_Calypso_SwitchToResult_D", "Switch to Results mode when official is pressed.\n")]
        public bool SwitchToResultsOnOfficial
        {
            get
            {
                // Defaults to false, so results are not shown automatically unless the option is
                // enabled.
                return Parent.GetParameter(GENERICSCB.SwitchToResultsOnOfficial.ToString(), false);
            }
            set
            {
                Parent.SetParameter(GENERICSCB.SwitchToResultsOnOfficial.ToString(), value.ToString(), false);
            }
        }

        /// <summary>
        /// How long the results should stay when a new event/heat is loaded...
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_Paging_HoldResults_N", "e:ResultsHold Time (in s.)")]
        [TDescription("IOParams_Calypso_Paging_HoldResults_D", "Select how long the results should stay after the start of the next race\n0: Follow to the next race. -1: No action")]
        public double ResultsHoldTime
        {
            get
            {
                return Parent.GetParameter(GENERICSCB.ResultsHoldTime.ToString(), 5.0);
            }
            set
            {
                // The bounds -1.0 and 15 still admit the two special values in the description, -1
                // and 0. Reassigning value makes the stored text the bounded result.
                value = AQUtils.Limits(value, -1.0, 15);

                Parent.SetParameter(GENERICSCB.ResultsHoldTime.ToString(), value.ToString(), false);

            }
        }

        /// <summary>
        /// On which line the EHS is shown (up arrow when it disappear). Set it to 0 for no display
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_EventHeatOnLineNo_N", "f:Show Event/Heat on line nb")]
        [TDescription("IOParams_Calypso_EventHeatOnLineNo_D", "Select on which line the title Event / heat is displayed.\nSelect 0 for no display.")]
        public int EventHeatOnLineNo
        {
            get
            {
                // The default 0 is the "no display" case named in the description.
                return Parent.GetParameter(GENERICSCB.EventHeatOnLineNo.ToString(), 0);
            }
            set
            {
                Parent.SetParameter(GENERICSCB.EventHeatOnLineNo.ToString(), value.ToString(), false);
            }
        }

        /// <summary>
        /// Sometimes the EHS is overlaping with the result. This allows to "move" the result down by some lines
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_ResultsShiftDown_N", "g:Shift down results")]
        [TDescription("IOParams_Calypso_ResultsShiftDown_D", "Select of how many lines the result should be shifted down.\nUseful to keep the Event/heat on the board. \nDefault is 0.")]
        public int ResultsShiftDown
        {
            get
            {
                // Defaults to 0, which adds no extra lines between the event/heat title and the
                // results.
                return Parent.GetParameter(GENERICSCB.ResultsShiftDown.ToString(), 0);
            }
            set
            {
                Parent.SetParameter(GENERICSCB.ResultsShiftDown.ToString(), value.ToString(), false);
            }
        }

        /// <summary>
        /// Helps to show or not the reaction Time.
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_ShowReactionTime_N", "h:Show Reaction Times")]
        [TDescription("IOParams_Calypso_ShowReactionTime_D", "Show the reaction time after the start.\n")]
        public bool ShowReactionTimes
        {
            get
            {
                // Defaults to false.
                return Parent.GetParameter(GENERICSCB.ShowReactionTimes.ToString(), false);
            }
            set
            {
                Parent.SetParameter(GENERICSCB.ShowReactionTimes.ToString(), value.ToString(), false);
            }
        }

        /// <summary>
        /// The collection of Displayt modes
        /// </summary>
        public class DisplayModeCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {
                // Fixed, untranslated strings that are stored as chosen. The DisplayMode default
                // "RANK" is the first entry, and readers of DisplayMode get exactly these
                // spellings.
                var p = new ItemCollection();
                p.Add("RANK");
                p.Add("LANE");
                return p;
            }
        }
        /// <summary>
        /// Display Mode: in Lane or Rank
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_DisplayMode_N", "h:Display Mode")]
        [TDescription("IOParams_Calypso_DisplayMode_D", "Results in Rank order or Lane order.")]
        [ItemsSource(typeof(DisplayModeCollection))]
        public string DisplayMode
        {
            get
            {
                return Parent.GetParameter(PRM.DisplayMode.ToString(), "RANK");
            }
            set
            {
                // value is already a string, so ToString() returns it unchanged. A null assignment
                // throws NullReferenceException here before anything is stored.
                Parent.SetParameter(PRM.DisplayMode.ToString(), value.ToString());
            }
        }

        /// <summary>
        /// Enable the HomeGuest Freetext
        /// </summary>
        [TCategory("IOParams_Calypso_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Calypso_EnableAdditional_N", "i:Enable additional information")]
        [TDescription("IOParams_Calypso_EnableAdditional_D", "Allow to edit a points counter, record information and Event / heat")]
        public bool EnableTeamGuestCounter
        {
            get
            {
                // Stored under the GENERICSCB.EnableHomeGuestCounter key, with default false.
                return Parent.GetParameter(GENERICSCB.EnableHomeGuestCounter.ToString(), false);
            }
            set
            {
                // Unlike most option setters, this call omits the third argument, so
                // SetParameter's own default for it applies.
                Parent.SetParameter(GENERICSCB.EnableHomeGuestCounter.ToString(), value.ToString());

            }
        }

        [Browsable(false)]
        public bool ShowLaneNbOnZeroDotZero
        {
            get
            {
                // Hidden bool, default false.
                return Parent.GetParameter(GENERICSCB.ShowLaneNbOnZeroDotZero.ToString(), false);
            }
            set
            {
                Parent.SetParameter(GENERICSCB.ShowLaneNbOnZeroDotZero.ToString(), value.ToString(), false);

            }
        }

        [Browsable(false)]
        public string ReplaceRankOrLane10With
        {
            get
            {
                // A string option with default "0". A null assignment throws
                // NullReferenceException at value.ToString().
                return Parent.GetParameter(GENERICSCB.ReplaceRankOrLane10With.ToString(), "0");
            }
            set
            {
                Parent.SetParameter(GENERICSCB.ReplaceRankOrLane10With.ToString(), value.ToString(), false);

            }
        }


        /// <summary>
        /// A collection of text line mode
        /// </summary>
        public class TextLineModeCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {
                // The fallback text lists five labels in the order None, Title, Record, FreeText,
                // Blank. After the '#' is trimmed, the split gives the label candidates.
                string t = TranslateProvider.GetTranslation("IOParams_Calypso_TextLineModeList", "#Not Used|Title|Record|Free Text|Blank");
                var li = t.TrimStart('#').Split('|');
                var p = new ItemCollection();
                // A translation with fewer than (int)Blank + 1 pieces cannot supply a label for
                // every mode. In that case the five modes are added without labels, so the grid
                // shows the enum names.
                if (li.Count() < (int)IOSCB_Calypso.TextLineMode.Blank + 1)
                {
                    p.Add(IOSCB_Calypso.TextLineMode.None);
                    p.Add(IOSCB_Calypso.TextLineMode.Title);
                    p.Add(IOSCB_Calypso.TextLineMode.Record);
                    p.Add(IOSCB_Calypso.TextLineMode.FreeText);
                    p.Add(IOSCB_Calypso.TextLineMode.Blank);
                }
                else
                {
                    // Each label is picked by its mode's integer value. A translated list must
                    // therefore be ordered the same way as those values, or modes get the wrong
                    // captions.
                    p.Add(IOSCB_Calypso.TextLineMode.None, li[(int)IOSCB_Calypso.TextLineMode.None]);
                    p.Add(IOSCB_Calypso.TextLineMode.Title, li[(int)IOSCB_Calypso.TextLineMode.Title]);
                    p.Add(IOSCB_Calypso.TextLineMode.Record, li[(int)IOSCB_Calypso.TextLineMode.Record]);
                    p.Add(IOSCB_Calypso.TextLineMode.FreeText, li[(int)IOSCB_Calypso.TextLineMode.FreeText]);
                    p.Add(IOSCB_Calypso.TextLineMode.Blank, li[(int)IOSCB_Calypso.TextLineMode.Blank]);
                }
                return p;
            }
        }

        [TCategory("IOParams_Calypso_TextLines_C", "4:Text Lines")]
        [TDisplayName("IOParams_Calypso_TextLine1_N", "a:Mode Text Line 1")]
        [TDescription("IOParams_Calypso_TextLine1_D", "Select the function of the text line.")]
        [ItemsSource(typeof(TextLineModeCollection))]
        public IOSCB_Calypso.TextLineMode TextLine1Mode
        {
            get
            {
                // The stored integer is cast straight to the enum, with 0 as the default. The cast
                // does not validate, so a stored number with no named member still comes back as
                // an enum value.
                return (IOSCB_Calypso.TextLineMode)Parent.GetParameter(PRM.TextLine1Mode.ToString(), 0);
            }
            set
            {
                // Saves the numeric value, not the member name. This matches the integer read in
                // the getter.
                Parent.SetParameter(PRM.TextLine1Mode.ToString(), ((int)value).ToString(), false);
            }
        }
        [TCategory("IOParams_Calypso_TextLines_C", "4:Text Lines")]
        [TDisplayName("IOParams_Calypso_FreeText1_N", "b:Free Text for Line 1")]
        [TDescription("IOParams_Calypso_FreeText1_D", "")]
        public string TextLine1FreeTxt
        {
            get
            {
                // Defaults to empty text.
                return Parent.GetParameter(PRM.TextLine1FreeTxt.ToString(), "");
            }
            set
            {
                // A null assignment throws at value.ToString() before storing.
                Parent.SetParameter(PRM.TextLine1FreeTxt.ToString(), value.ToString(), false);
            }
        }
        [TCategory("IOParams_Calypso_TextLines_C", "4:Text Lines")]
        [TDisplayName("IOParams_Calypso_TextLine2_N", "c:Mode Text Line 2")]
        [TDescription("IOParams_Calypso_TextLine2_D", "")]
        [ItemsSource(typeof(TextLineModeCollection))]
        public IOSCB_Calypso.TextLineMode TextLine2Mode
        {
            get
            {
                // Same integer-to-enum read as TextLine1Mode, default 0.
                return (IOSCB_Calypso.TextLineMode)Parent.GetParameter(PRM.TextLine2Mode.ToString(), 0);
            }
            set
            {
                // Stored as integer text, matching the getter.
                Parent.SetParameter(PRM.TextLine2Mode.ToString(), ((int)value).ToString(), false);
            }
        }
        [TCategory("IOParams_Calypso_TextLines_C", "4:Text Lines")]
        [TDisplayName("IOParams_Calypso_FreeText2_N", "d:Free Text for Line 2")]
        [TDescription("IOParams_Calypso_FreeText2_D", "")]
        public string TextLine2FreeTxt
        {
            get
            {
                // Defaults to empty text.
                return Parent.GetParameter(PRM.TextLine2FreeTxt.ToString(), "");
            }
            set
            {
                Parent.SetParameter(PRM.TextLine2FreeTxt.ToString(), value.ToString(), false);
            }
        }

        /// <summary>
        /// In Results mode shows the startlist
        /// </summary>
        [Browsable(false)]
        public bool ShowStartList
        {
            get
            {
                // Hidden bool, default false.
                return Parent.GetParameter(PRM.ShowStartList.ToString(), false);
            }
            set
            {
                Parent.SetParameter(PRM.ShowStartList.ToString(), value.ToString(), false);

            }
        }

        #region PicoloText
        /// <summary>
        /// Show Title Line during idle
        /// </summary>
        [TCategory("IOParams_PicoloText_C", "5:Picolo Text")]
        [TDisplayName("IOParams_PicoloTitleEnable_N", "1:Enable Title")]
        [TDescription("IOParams_PicoloTitleEnable_D", "Show 2 titles lines on Picolo.\n")]
        public bool PicoloTextTitleEnable
        {
            get
            {
                // Reads the PicoloText.PicoloTitleEnable key, default false.
                return Parent.GetParameter(PicoloText.PicoloTitleEnable.ToString(), false);
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloTitleEnable.ToString(), value.ToString(), false);

            }
        }

        /// <summary>
        /// Picolo Title  Duration
        /// </summary>
        [TCategory("IOParams_PicoloText_C", "5:Picolo Text")]
        [TDisplayName("IOParams_PicoloTitleDuration_N", "2:Title Duration")]
        [TDescription("IOParams_PicoloTitleDuration_D", "How long the title should stay on.\n0 for manual mode")]
        public int PicoloTextTitleDuration
        {
            get
            {
                // Defaults to 5. Per the description, 0 selects manual mode.
                return Parent.GetParameter(PicoloText.PicoloTitleDuration.ToString(), 5);
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloTitleDuration.ToString(), value.ToString(), false);
            }
        }


        /// <summary>
        /// Show Starlist when an Event/Heat is loaded
        /// </summary>
        [TCategory("IOParams_PicoloText_C", "5:Picolo Text")]
        [TDisplayName("IOParams_PicoloStartListEnable_N", "3:Enable Startlists")]
        [TDescription("IOParams_PicoloStartListEnable_D", "Show the startlists.\n")]
        public bool PicoloStartListEnable
        {
            get
            {
                // Defaults to false.
                return Parent.GetParameter(PicoloText.PicoloStartListEnable.ToString(), false);
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloStartListEnable.ToString(), value.ToString(), false);
            }
        }
        /// <summary>
        /// Picolo Startlist Duration
        /// </summary>
        [TCategory("IOParams_PicoloText_C", "5:Picolo Text")]
        [TDisplayName("IOParams_PicoloStartListDuration_N", "4:Startlist duration")]
        [TDescription("IOParams_PicoloStartListDuration_D", "How long the startlist is displayed.\n0 for manual mode")]
        public int PicoloStartListDuration
        {
            get
            {
                // Defaults to 7. Per the description, 0 selects manual mode.
                return Parent.GetParameter(PicoloText.PicoloStartListDuration.ToString(), 7);
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloStartListDuration.ToString(), value.ToString(), false);
            }
        }


        /// <summary>
        /// Show names in parralel with the results
        /// </summary>
        [TCategory("IOParams_PicoloText_C", "5:Picolo Text")]
        [TDisplayName("IOParams_PicoloResultsNameEnable_N", "5:Enable Names for results")]
        [TDescription("IOParams_PicoloResultsNameEnable_D", "Alternate the names for the results.\n")]
        public bool PicoloResultsNameEnable
        {
            get
            {
                // Defaults to false.
                return Parent.GetParameter(PicoloText.PicoloResultsNameEnable.ToString(), false);
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloResultsNameEnable.ToString(), value.ToString(), false);
            }
        }
        /// <summary>
        /// Picolo Results Alternate Name Duration
        /// </summary>
        [TCategory("IOParams_PicoloText_C", "5:Picolo Text")]
        [TDisplayName("IOParams_PicoloResultsAlternateDuration_N", "6:Alternate results duration")]
        [TDescription("IOParams_PicoloResultsAlternateDuration_D", "How fast the results alternates with the names.\n0 for manual mode")]
        public int PicoloResultsAlternateDuration
        {
            get
            {
                // Reads the PicoloResultsNameAlternateDuration key, default 2.
                return Parent.GetParameter(PicoloText.PicoloResultsNameAlternateDuration.ToString(), 2);
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloResultsNameAlternateDuration.ToString(), value.ToString(), false);
            }
        }

        //*********** ADVANCED PARAMETERS **************//
        /// <summary>
        /// Title Line 1 format
        /// </summary>
        [Browsable(false)]
        public string PicoloFormatTitle1
        {
            get
            {
                // The template is returned as stored text. Numbered placeholders such as {0} and
                // {1} index into the arguments supplied when it is filled, so an edited template
                // must keep those indexes. The setter passes value through without ToString().
                return Parent.GetParameter(PicoloText.PicoloFormatTitle1.ToString(), "[SOH][DC3]aA[STX][DLE]0000{0:R3}-{1:L2}{2:R6}[EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatTitle1.ToString(), value, false);
            }
        }

        /// <summary>
        /// Title Line 2 Format 
        /// </summary>
        [Browsable(false)]
        public string PicoloFormatTitle2
        {
            get
            {
                return Parent.GetParameter(PicoloText.PicoloFormatTitle2.ToString(), "[SOH][DC3]aA[STX][DLE]0001{3:L12}[EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatTitle2.ToString(), value, false);
            }
        }

        /// <summary>
        /// Title Line 3 Format
        /// </summary>
        [Browsable(false)]
        public string PicoloFormatTitle3
        {
            get
            {
                return Parent.GetParameter(PicoloText.PicoloFormatTitle3.ToString(), "[SOH][DC3]aA[STX][DLE]0002{5:L12}[EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatTitle3.ToString(), value, false);
            }
        }
        /// <summary>
        /// Title Line 4 Format
        /// </summary>
        [Browsable(false)]
        public string PicoloFormatTitle4
        {
            get
            {
                return Parent.GetParameter(PicoloText.PicoloFormatTitle4.ToString(), "[SOH][DC3]aA[STX][DLE]0003{6:L3} {7:L8}[EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatTitle4.ToString(), value, false);
            }
        }

        /// <summary>
        /// Title line 5 Format
        /// </summary>
        [Browsable(false)]
        public string PicoloFormatTitle5
        {
            get
            {
                return Parent.GetParameter(PicoloText.PicoloFormatTitle5.ToString(), "[SOH][DC3]aA[STX][DLE]0004            [EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatTitle5.ToString(), value, false);
            }
        }



        /// <summary>
        /// Luminosity Format
        /// </summary>
        [Browsable(false)]
        public string PicoloFormatLuminosity
        {
            get
            {
                // Template for the luminosity message; its placeholder uses the standard X
                // (hexadecimal) format specifier.
                return Parent.GetParameter(PicoloText.PicoloFormatLuminosity.ToString(), "[SOH][DC4]L{0:X}[EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatLuminosity.ToString(), value, false);
            }
        }


        [Browsable(false)]
        public string PicoloFormatStart
        {
            get
            {
                // Read and written under the PicoloFormatNameStart key, not a key named after this
                // property.
                return Parent.GetParameter(PicoloText.PicoloFormatNameStart.ToString(), "[SOH][DC3]aA[STX][DLE]00{0:00}{5:L2}{2:L10}[EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatNameStart.ToString(), value, false);
            }
        }

        [Browsable(false)]
        public string PicoloFormatResult
        {
            get
            {
                // Read and written under the PicoloFormatNameResult key.
                return Parent.GetParameter(PicoloText.PicoloFormatNameResult.ToString(), "[SOH][DC3]aA[STX][DLE]00{0:00}{1:L2}{2:L10}[EOT]");
            }
            set
            {
                Parent.SetParameter(PicoloText.PicoloFormatNameResult.ToString(), value, false);
            }
        }

        #endregion //PicoloText
        #region Tests

        public class TestCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {
                var p = new ItemCollection();
                // The values 0 and 1 match the states TestCommand reads and accepts.
                p.Add(0, "Test Not Running");
                p.Add(1, "Test Running");
                return p;
            }
        }


        /// <summary>
        /// Allow to start a Test pattern from the scoreboard
        /// </summary>
        /// <param name="value">0 for off 1 for on</param>
        /// <returns>0 if off 1 if on</returns>
        [TCategory("IOParams_Calypso_Test_C", "5:Tests")]
        [TDisplayName("IOParams_Calypso_Test_N", "a:Test Command")]
        [TDescription("IOParams_Calypso_Test_D", "Start a test Pattern. \nThe scoreboard must be activated")]
        [System.ComponentModel.Editor(typeof(IOParamsTestStartStopView), typeof(IOParamsTestStartStopView))]
        public int TestCommand
        {
            get
            {
                // Returns 1 only when the IO has been created, is an IOSCB_Calypso, and reports
                // TestIsRunning. In every other case the result is 0.
                if (Parent.IOHasBeenCreated)
                {
                    IOSCB_Calypso io = Parent.MyIOSCB as IOSCB_Calypso;
                    if (io != null)
                    {
                        return io.TestIsRunning ? 1 : 0;
                    }
                }
                return 0;
            }
            set
            {
                // Writing 1 starts the pattern with argument 0, but only if the IO exists as an
                // IOSCB_Calypso. Values other than 0 and 1 match neither branch.
                if (value == 1 && Parent.IOHasBeenCreated)
                {
                    IOSCB_Calypso io = Parent.MyIOSCB as IOSCB_Calypso;
                    if (io != null)
                    {
                        io.TestPatternStart(0);
                    }
                }
                // Writing 0 stops the pattern under the same conditions. Neither branch writes to
                // Parent, so the test state is never stored as a setting.
                if (value == 0 && Parent.IOHasBeenCreated)
                {
                    IOSCB_Calypso io = Parent.MyIOSCB as IOSCB_Calypso;
                    if (io != null)
                    {
                        io.TestPatternStop();
                    }
                }
                //BUT DO NOT SAVE...

                //Needed to trigger the updated event
                PropertyChangedEventHandler handler = PropertyChanged;
                // The handler is copied to a local first, so a subscriber removed between the null
                // check and the call cannot cause a NullReferenceException. PropertyChanged is
                // raised on every assignment, even when no IO exists.
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("TestCommand"));
                }
            }
        }

        /// <summary>
        /// Test String
        /// </summary>
        [Browsable(false)]
        public string TestPattern
        {
            get
            {
                // Stored under the PRM.FormatTestPattern key; the template is returned as stored
                // text.
                return Parent.GetParameter(PRM.FormatTestPattern.ToString(), "[SOH][DC4]S02[STX][HOME]{2}{1}[STX]{3} {0}  [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatTestPattern.ToString(), value, false);
            }
        }

        [Browsable(false)]
        public string FormatDayTime
        {
            get
            {
                // This setter omits the third SetParameter argument, unlike most format setters
                // here.
                return Parent.GetParameter(PRM.FormatDayTime.ToString(), "[SOH][DC4]S02[STX][HOME]{1}  [STX]   {0} [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatDayTime.ToString(), value);
            }
        }

        [Browsable(false)]
        public string FormatResultLine
        {
            get
            {
                // Result line template, stored under PRM.FormatResultLine.
                return Parent.GetParameter(PRM.FormatResultLine.ToString(), "[SOH][DC4]S02[STX][HOME]{2}{1:R1} [STX]{3} {0} [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatResultLine.ToString(), value, false);
            }
        }

        [Browsable(false)]
        public string FormatClearLine
        {
            get
            {
                // Clear line template; its default uses only placeholder {0}.
                return Parent.GetParameter(PRM.FormatClearLine.ToString(), "[SOH][DC4]S02[STX][HOME]{0}  [STX]            [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatClearLine.ToString(), value, false);
            }
        }

        [Browsable(false)]
        public string FormatEventHeat
        {
            get
            {
                // Event/heat template; its default uses placeholders {0} through {5}.
                return Parent.GetParameter(PRM.FormatEventHeat.ToString(), "[SOH][DC4]S02[STX][HOME]{0}P [STX] L {1}{2} {3}  {4}{5} [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatEventHeat.ToString(), value, false);
            }
        }

        /// <summary>
        /// Formatting for 0.0 mode
        /// </summary>
        [Browsable(false)]
        public string FormatZeroDotZero
        {
            get
            {
                // Zero-dot-zero template; its default uses placeholders {2} and {0}.
                return Parent.GetParameter(PRM.FormatZeroDotZero.ToString(), "[SOH][DC4]S02[STX][HOME]{2}  [STX]       {0}  [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatZeroDotZero.ToString(), value, false);
            }
        }

        /// <summary>
        /// Formatting for ruuning time
        /// </summary>
        [Browsable(false)]
        public string FormatRunningTime
        {
            get
            {
                // Running-time template. Like FormatDayTime, its setter omits the third argument.
                return Parent.GetParameter(PRM.FormatRunningTime.ToString(), "[SOH][DC4]R02[STX][HOME]{2}  [STX]   {0} [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatRunningTime.ToString(), value);
            }
        }


        [Browsable(false)]
        public string FormatAddInfoCounters
        {
            //0 beam 3 display
            get
            {
                // Counters template; its default has four placeholders, {0} through {3}.
                return Parent.GetParameter(PRM.FormatAddInfoCounters.ToString(), "[SOH][ACK][HOME][LF][LF][LF][LF][LF][LF][LF][LF][LF][LF][LF][LF]{0:R3}{1:R3}{2:R3}{3:R3}[EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatAddInfoCounters.ToString(), value, false);
            }
        }

        /// <summary>
        /// Format for additional Info
        /// </summary>
        [Browsable(false)]
        public string FormatAddInfoRecordEventHeat
        {
            get
            {
                // Its default formats argument {0} three times with different format strings, then
                // {1} and {2}.
                return Parent.GetParameter(PRM.FormatAddInfoRecordEventHeat.ToString(), "[SOH][ACK][HOME][LF][LF][LF][LF][LF][LF][LF][LF][LF][LF][LF]{0:!%2m}{0:!%2s}{0:!%2d}{1:R3}{2:R3}[EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatAddInfoRecordEventHeat.ToString(), value, false);
            }
        }
        #region Button Time
        /// <summary>
        /// Format for the button in Result Mode
        /// </summary>
        [Browsable(false)]
        public string FormatButtonTime
        {
            get
            {
                // Button time template; its default uses placeholders {0} through {3}.
                return Parent.GetParameter(PRM.FormatButtonTime.ToString(), "[SOH][DC2]B {3:R1}[STX][HOME]{2:R2}[STX]{1:R2} {0} [EOT]");
            }
            set
            {
                Parent.SetParameter(PRM.FormatButtonTime.ToString(), value, false);
            }
        }

        /// <summary>
        /// Enable or disable the button Time
        /// </summary>
        [Browsable(false)]
        public bool ButtonTimeEnable
        {
            get
            {
                // Hidden bool, default false.
                return Parent.GetParameter(PRM.ButtonTimeEnable.ToString(), false);
            }
            set
            {
                Parent.SetParameter(PRM.ButtonTimeEnable.ToString(), value.ToString(), false);
            }
        }

        #endregion //Button time
        /// <summary>
        /// If diferent from cero the Picolo will take this value as the codepage
        /// </summary>
        [Browsable(false)]
        public int CodePage
        {
            get
            {
                // Defaults to 1252 when nothing has been stored. The value is stored as decimal
                // text.
                return Parent.GetParameter(PRM.CodePage.ToString(), 1252);
            }
            set
            {
                Parent.SetParameter(PRM.CodePage.ToString(), value.ToString(), false);
            }
        }


        #endregion
    }
}
