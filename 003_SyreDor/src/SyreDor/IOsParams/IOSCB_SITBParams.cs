/*
 * Describes a scoreboard connection's settings for a property grid, keeping no values of its own:
 * every property reads and writes a named entry through Parent.GetParameter and
 * Parent.SetParameter, and each getter supplies the default used when the entry is absent. Keys
 * are enum member names, and numbers are written with the invariant culture. The two nested
 * collections fill the grid's combo boxes from translated, '|'-separated strings. TestCommand is
 * the one property that reaches the live scoreboard object, starting or stopping its test pattern
 * and raising PropertyChanged.
 */
using SyreDor.Class;
using SyreDor.IOs;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Translation;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace SyreDor.IOsParams
{
    /// <summary>
    /// Parent must be set before any property is read, since every getter and setter dereferences
    /// it without a null check; the constructor does this first.
    /// </summary>
    [TDisplayName("IOParamsTitle_SITP", "Sport In The Box SCB Parameters")]
    class IOSCB_SITBParams : IParams, INotifyPropertyChanged
    {
        #region -= Properties Categories =-
        /// <summary>
        /// Members of this and the next enums are turned into storage keys with ToString(), so
        /// renaming a member changes the key and loses the value stored under the old name.
        /// </summary>
        public enum SERIALPORT
        {
            TCPListenPort,
            UDPListenPort,
            UDPSendPort,
            TCPMyIPAddress
        }

        public enum RUNNINGTIME
        {
            RunningTimeTickPerSec,
            RunningTimeHoldTime,
            RunningTimeMode,
            EnableRunningTime
        }

        /// <summary>
        /// RunningTimeMode is stored as the member's int value, so reordering or inserting members
        /// changes what saved settings mean; here LeaderFinishes is 0 and NSplit is 5.
        /// </summary>
        public enum RunningTimeModeEnum
        {
            LeaderFinishes,
            LastArrival,
            LeavingTheRace,
            ReactionTime,
            FirstSplit,
            NSplit
        }
        public enum GENERICSCB
        {
            EnableKeepAlive,
            SummaryLinePerPage,
            SummaryPageHoldTime,
            SwitchToResultsOnOfficial,
            AllowRTLConversion,
            ResultsHoldTime,
            SummaryLoopModeIndex,
            SendBx
        }
        #endregion
        #region TranslateStuff
        /// <summary>
        /// Builds the stop-mode choices, offering only the first three enum members even though the
        /// enum has six.
        /// </summary>
        public class RTModeCollection : IItemsSource
        {
            public ItemCollection GetValues()
            {
                // Translate the description on the fly.
                string strings = TranslateProvider.GetTranslation("IOParams_SITB_RTModeList", "#Leader Finishes|Last arrival|Leaving the race");
                ItemCollection items = new ItemCollection();

                // The leading '#' is trimmed before splitting; with the default text this gives
                // "Leader Finishes", "Last arrival" and "Leaving the race".
                string[] Values = strings.TrimStart('#').Split('|');
                // A translation with fewer than three pieces falls back to the bare enum values
                // with no labels; pieces beyond the third are ignored.
                if(Values.Length < 3)
                {
                    items.Add(RunningTimeModeEnum.LeaderFinishes);
                    items.Add(RunningTimeModeEnum.LastArrival);
                    items.Add(RunningTimeModeEnum.LeavingTheRace);
                }
                else
                {
                    items.Add(RunningTimeModeEnum.LeaderFinishes, Values[0]);
                    items.Add(RunningTimeModeEnum.LastArrival, Values[1]);
                    items.Add(RunningTimeModeEnum.LeavingTheRace, Values[2]);
                }
                return items;
            }
        }

        /// <summary>
        /// Unlike RTModeCollection, the number of choices follows the translation: each piece
        /// becomes an item whose value is its position.
        /// </summary>
        public class LoopModeCollection : IItemsSource
        {
            // For the LoopMode combo
            public ItemCollection GetValues()
            {
                // Translate the description on the fly.
                string strings = TranslateProvider.GetTranslation("IOParams_Alpha_SummaryModeList", "#Continous|Returns on first page|Finishes on last page|Finishes with clear");
                ItemCollection items = new ItemCollection();

                int Value = 0;
                foreach (string o in strings.TrimStart('#').Split('|'))
                {
                    // With the default text this yields 0 to 3, so SummaryLoopModeIndex's default
                    // of 1 shows as "Returns on first page".
                    items.Add(Value++, o);
                }
                return items;
            }
        }
        #endregion

        /// <summary>
        /// Info is For debug
        /// </summary>
        [Browsable(false)]
        public string Info
        {
            // Asks the live IO to refresh its info before returning Parent.Info.Value; returns an
            // empty string when Parent or its IO is null. The setter discards whatever it is
            // given.
            get { if (Parent?.MyIOSCB != null) { Parent.MyIOSCB.UpdateInfo(); return Parent.Info.Value; } return ""; }
            set { }
        }

        #region Constructor and Properties

        public IOSCB_SITBParams(MvvmExtCstIOSetupOneEntry parent)
        {
            // Set Default parameters value
            Parent = parent;

            // Each getter in this block is read once and the result thrown away; only the calls to
            // Parent.GetParameter with each property's default matter. TCP address, the UDP ports,
            // SendBx, SwitchToResultsOnOfficial, ResultsHoldTime and SummaryLoopModeIndex are not
            // read here.
            int tmp;
            tmp = TCPListenPort;
            tmp = RunningTimeTickPerSec;
            tmp = RunningTimeHoldTime;
            tmp = SummaryNbLinesPerPage;
            bool tmpb;
            tmpb = AllowRTLConversion;
            tmpb = EnableKeepAlive;
            tmpb = EnableRunningTime;
            double tmpd;
            tmpd = SummaryPageHoldTime;
            RunningTimeModeEnum RunningTimeMode; RunningTimeMode = this.RunningTimeMode;
        }
        #endregion Constructor and Properties

        #region IParams members

        /// <summary>
        /// In this class the event is raised only by the TestCommand setter; the other setters
        /// write through Parent without raising it.
        /// </summary>
        [Browsable(false)]
        public event PropertyChangedEventHandler PropertyChanged;

        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }
        #endregion IParams members

        #region IOsParams members

        [Browsable(false)]
        public int UDPSendPort
        {
            // Hidden from the grid; defaults to 26702, next to the listen ports 26700 and 26701.
            get { return Parent.GetParameter(SERIALPORT.UDPSendPort.ToString(), 26702); }
            set { Parent.SetParameter(SERIALPORT.UDPSendPort.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [Browsable(false)]
        public int UDPListenPort
        {
            get { return Parent.GetParameter(SERIALPORT.UDPListenPort.ToString(), 26701); }
            set { Parent.SetParameter(SERIALPORT.UDPListenPort.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [Browsable(false)]
        public string TCPMyIPAddress
        {
            get { return Parent.GetParameter(SERIALPORT.TCPMyIPAddress.ToString(), ""); }
            // On a string, ToString(IFormatProvider) returns the same string, so the address is
            // stored as typed.
            set { Parent.SetParameter(SERIALPORT.TCPMyIPAddress.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }


        [TCategory("IOParams_SITB_SerialPort_C", "1:TCP Port")]
        [TDisplayName("IOParams_SITB_Settings_N", "b:Settings")]
        [TDescription("IOParams_SITB_Settings_D", "Enter port to listen to. ie: 26700")]
        public int TCPListenPort
        {
            // The setters in this region pass true as the last argument to SetParameter only for
            // the port, address, SendBx and AllowRTLConversion entries; the rest pass false.
            get { return Parent.GetParameter(SERIALPORT.TCPListenPort.ToString(), 26700); }
            set { Parent.SetParameter(SERIALPORT.TCPListenPort.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }


        [TCategory("IOParams_SITB_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_SITB_EnableRunningTime_N", "a:Enable")]
        [TDescription("IOParams_SITB_EnableRunningTimeX_D", "Enable the running time ")]
        public bool EnableRunningTime
        {
            get { return Parent.GetParameter(RUNNINGTIME.EnableRunningTime.ToString(), true); }
            set { Parent.SetParameter(RUNNINGTIME.EnableRunningTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_SITB_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_SITB_RunningTimeHold_N", "b:Hold time (in sec)")]
        [TDescription("IOParams_SITB_RunningTimeHold_D", "Select how long the running time should stop after a turn.")]
        public int RunningTimeHoldTime
        {
            get { return Parent.GetParameter(RUNNINGTIME.RunningTimeHoldTime.ToString(), 10); }
            set { Parent.SetParameter(RUNNINGTIME.RunningTimeHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_SITB_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_SITB_RunningTimePosX_N", "c:Stop mode")]
        [TDescription("IOParams_SITB_RunningTimePosX_D", "Select when the running time will stop")]
        [ItemsSource(typeof(RTModeCollection))]
        public RunningTimeModeEnum RunningTimeMode
        {
            // The stored int is cast straight to the enum with no range check, so a stored 4 or 5
            // reads back as FirstSplit or NSplit even though the combo offers neither.
            get { return (RunningTimeModeEnum)Parent.GetParameter(RUNNINGTIME.RunningTimeMode.ToString(), 0); }
            // Written as the enum's number, not its name, to match the int read by the getter.
            set { Parent.SetParameter(RUNNINGTIME.RunningTimeMode.ToString(), ((int)value).ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public int RunningTimeTickPerSec
        {
            get { return Parent.GetParameter(RUNNINGTIME.RunningTimeTickPerSec.ToString(), 10); }
            set { Parent.SetParameter(RUNNINGTIME.RunningTimeTickPerSec.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_SITB_EnableKeepAlive_C", "3:Options")]
        [TDisplayName("IOParams_SITB_EnableKeepAlive_N", "a:Enable keep alive")]
        [TDescription("IOParams_SITB_EnableKeepAlive_D", "Enable periodic keep alive message")]
        public bool EnableKeepAlive
        {
            get { return Parent.GetParameter(GENERICSCB.EnableKeepAlive.ToString(), true); }
            set { Parent.SetParameter(GENERICSCB.EnableKeepAlive.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }


        [TCategory("IOParams_SITB_Paging_C", "3:Options")]
        [TDisplayName("IOParams_SITB_SwitchToResult_N", "b:Auto Switch to Results")]
        [TDescription("IOParams_SITB_SwitchToResult_D", "Switch to Results mode when official is pressed.\n")]
        public bool SwitchToResultsOnOfficial
        {
            get { return Parent.GetParameter(GENERICSCB.SwitchToResultsOnOfficial.ToString(), true); }
            set { Parent.SetParameter(GENERICSCB.SwitchToResultsOnOfficial.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_SITB_Paging_C", "3:Options")]
        [TDisplayName("IOParams_SITB_Paging_HoldResults_N", "c:Results Hold Time (in s.)")]
        [TDescription("IOParams_SITB_Paging_HoldResults_D", "Select how long the results should stay after the start of the next race\n0: Follow to the next race. -1: No action")]
        public double ResultsHoldTime
        {
            get { return Parent.GetParameter(GENERICSCB.ResultsHoldTime.ToString(), 0.0); }
            set
            {
                // The value saved is whatever Limits returns for the bounds -1 and 15, not the raw
                // input; -1 is the "No action" value named in the description, and 0 is the
                // default.
                value = value.Limits(-1, 15);
                Parent.SetParameter(GENERICSCB.ResultsHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false);
            }
        }

        /// <summary>
        /// Loop Mode used by the summary.
        /// </summary>
        [TCategory("IOParams_SITB_Paging_C", "3:Options")]
        [TDisplayName("IOParams_SITB_SummaryMode_N", "d:Summary Rolling Mode")]
        [TDescription("IOParams_SITB_SummaryMode_D", "Select how the summary should end.\n")]
        [ItemsSource(typeof(LoopModeCollection))]
        public int SummaryLoopModeIndex
        {
            // Stores the item's position in LoopModeCollection rather than a name, so the meaning
            // of each number depends on the order of the translated list.
            get { return Parent.GetParameter(GENERICSCB.SummaryLoopModeIndex.ToString(), 1); }
            set { Parent.SetParameter(GENERICSCB.SummaryLoopModeIndex.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_SITB_SummaryPaging_C", "3:Options")]
        [TDisplayName("IOParams_SITB_SummaryPaging_HoldTime_N", "e:Summary Page Hold Time (in s.)")]
        [TDescription("IOParams_SITB_SummaryPaging_HoldTime_D", "Select how long a summary page should stay before going to the next")]
        public double SummaryPageHoldTime
        {
            get { return Parent.GetParameter(GENERICSCB.SummaryPageHoldTime.ToString(), 10.0); }
            set { Parent.SetParameter(GENERICSCB.SummaryPageHoldTime.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_SITB_Paging_C", "3:Options")]
        [TDisplayName("IOParams_SITB_SummaryNbOfLinesPerPage_N", "f:Nb of Lines/Page for summary")]
        [TDescription("IOParams_SITB_SummaryNbOfLinesPerPage_D", "Number of lines per page for summary (0 for send all).\n")]
        public int SummaryNbLinesPerPage
        {
            // The storage key is SummaryLinePerPage, not the property name; 0 is described as
            // sending all lines.
            get { return Parent.GetParameter(GENERICSCB.SummaryLinePerPage.ToString(), 10); }
            set { Parent.SetParameter(GENERICSCB.SummaryLinePerPage.ToString(), value.ToString(CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public bool SendBx
        {
            // Hidden from the grid and defaults to true.
            get { return Parent.GetParameter(GENERICSCB.SendBx.ToString(), true); }
            set { Parent.SetParameter(GENERICSCB.SendBx.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        [Browsable(false)]
        public bool AllowRTLConversion
        {
            // Hidden from the grid and, unlike the other flags, defaults to false.
            get { return Parent.GetParameter(GENERICSCB.AllowRTLConversion.ToString(), false); }
            set { Parent.SetParameter(GENERICSCB.AllowRTLConversion.ToString(), value.ToString(CultureInfo.InvariantCulture), true); }
        }

        #endregion

        #region Tests

        [TCategory("IOParams_SITB_Test_C", "6:Tests")]
        [TDisplayName("IOParams_SITB_Test_N", "a:Test Command")]
        [TDescription("IOParams_SITB_Test_D", "Start a test Pattern. \nThe scoreboard must be activated")]
        [Editor(typeof(Views.Configuration.IOSetup.IOParamsTestStartStopView), typeof(Views.Configuration.IOSetup.IOParamsTestStartStopView))]
        public int TestCommand
        {
            get
            {
                // Reports 1 only when the IO has been created, is an IOSCB_SITB and says its test
                // is running; every other case reads as 0.
                if (Parent.IOHasBeenCreated && Parent.MyIOSCB is IOSCB_SITB tmp)
                    return tmp.TestIsRunning ? 1 : 0;
                else
                    return 0;
            }
            set
            {
                // A value of 1 starts test pattern 0 and 0 stops it; any other value, or a call
                // before the IO exists, does nothing to the scoreboard.
                if (value == 1 && Parent.IOHasBeenCreated)
                {
                    if (Parent.MyIOSCB is IOSCB_SITB iosb)
                        iosb.TestPatternStart(0);
                }
                if (value == 0 && Parent.IOHasBeenCreated)
                {
                    if (Parent.MyIOSCB is IOSCB_SITB iosb)
                        iosb.TestPatternStop();
                }
                // Raised even when nothing was started or stopped, so a bound editor re-reads the
                // getter and shows the real state, for example 0 after asking to start before the
                // IO was created.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TestCommand)));
            }
        }
        #endregion
    }
}
