/*
 * Holds the settings of one Swimify data-handling I/O entry as properties that read and write
 * named parameters on the parent setup entry. The keys are enum member names: GENERICDH and
 * RUNNINGTIME from this class, and IOSCB_SITBParams.SERIALPORT for the ports and address. Getters
 * pass a default to Parent.GetParameter, and setters write an invariant-culture string through
 * Parent.SetParameter. RTModeCollection builds the localized choices for the stop-mode list.
 * TestCommand starts or stops a test pattern on the live IOSCB_SITB and raises PropertyChanged, so
 * a bound editor reads back the real state. EnableSpy keeps its value in a field instead of the
 * parameter store, and setting it also switches the SCB debug category.
 */
using SyreDor.Class;
using SyreDor.IOs;
using SyreDor.Views.Configuration.IOSetup;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Translation;
using System;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using static SyreDor.IOsParams.IOSCB_SITBParams;


namespace SyreDor.IOsParams
{
    [TDisplayName("IOParamsTitle_Swimify", "Swimify DH Parameters")]
    internal class IODH_SwimifyParams : IParams, INotifyPropertyChanged
    {
        /// <summary>
        /// Member names are the storage keys for the option properties below. Renaming a member
        /// changes its key and leaves values saved under the old name unread.
        /// </summary>
        public enum GENERICDH
        {
            EnableKeepAlive = 0,
            RemoveEmptyHeats,
            SwitchToResultsOnOfficial,
            SendBx
        }
        /// <summary>
        /// Enum of the params to access easily the IOParams object
        /// </summary>
        public enum RUNNINGTIME
        {
            /// <summary>
            /// RunningTimeMode is stored under its key as the integer value of the enum, not as its
            /// name.
            /// </summary>
            RunningTimeTickPerSec = 0,
            RunningTimeHoldTime,
            RunningTimeMode,
            EnableRunningTime
        }

        [Browsable(false)]
        public string Info
        {
            get
            {
                // Same pattern as the other parameter classes: with no parent or no MyIOSCB it
                // returns an empty string. Otherwise it calls UpdateInfo before returning
                // Parent.Info.Value.
                if (Parent?.MyIOSCB != null)
                {
                    Parent.MyIOSCB.UpdateInfo();
                    return Parent.Info.Value;
                }
                return "";
            }
            set { throw new System.NotImplementedException(); }
        }
        /// <summary>
        /// Add this event to support dynamic update.
        /// </summary>
        [Browsable(false)]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Backing field for EnableSpy. It starts false on every new instance and is never written
        /// to Parent, so its value does not go through the parameter store.
        /// </summary>
        private bool fEnableSpy;

        public IODH_SwimifyParams(MvvmExtCstIOSetupOneEntry parent)
        {
            // Parent must be assigned before the reads below, which each run GetParameter once
            // with its default and discard the result. The UDP ports, the address,
            // SwitchToResultsOnOfficial and SendBx are not read here.
            Parent = parent;
            _ = TCPListenPort;
            _ = RunningTimeTickPerSec;
            _ = RunningTimeHoldTime;
            _ = RemoveEmptyHeats;
            _ = EnableKeepAlive;
            _ = EnableRunningTime;
            _ = RunningTimeMode;
        }
        [Browsable(false)]
        public MvvmExtCstIOSetupOneEntry Parent { get; set; }

        #region UDP Parameters
        [Browsable(false)]
        public int UDPSendPort
        {
            // Keys come from IOSCB_SITBParams.SERIALPORT, so these ports use that enum's member
            // names as keys. When nothing is stored, the defaults are 26802 for sending, 26801 for
            // UDP listening and 26800 for TCP listening.
            get { return Parent.GetParameter(IOSCB_SITBParams.SERIALPORT.UDPSendPort.ToString(), 26802); }
            set { Parent.SetParameter(IOSCB_SITBParams.SERIALPORT.UDPSendPort.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
        [Browsable(false)]
        public int UDPListenPort
        {
            get { return Parent.GetParameter(IOSCB_SITBParams.SERIALPORT.UDPListenPort.ToString(), 26801); }
            set { Parent.SetParameter(IOSCB_SITBParams.SERIALPORT.UDPListenPort.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
        [Browsable(false)]
        public string TCPMyIPAddress
        {
            get { return Parent.GetParameter(IOSCB_SITBParams.SERIALPORT.TCPMyIPAddress.ToString(), ""); }
            set { Parent.SetParameter(IOSCB_SITBParams.SERIALPORT.TCPMyIPAddress.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
        [TCategory("IOParams_Swimify_SerialPort_C", "1:TCP Port")]
        [TDisplayName("IOParams_Swimify_Settings_N", "b:Settings")]
        [TDescription("IOParams_Swimify_Settings_D", "Enter port to listen to. ie: 26800")]
        public int TCPListenPort
        {
            // Defaults to 26800, the same value the description gives as an example. The setter
            // passes true as the third argument, as the other port setters do.
            get { return Parent.GetParameter(IOSCB_SITBParams.SERIALPORT.TCPListenPort.ToString(), 26800); }
            set { Parent.SetParameter(IOSCB_SITBParams.SERIALPORT.TCPListenPort.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }
        #endregion

        #region Result display
        [Browsable(false)]
        public double ResultsHoldTime
        {
            // Always returns zero. There is no setter and no stored parameter behind it.
            get { return 0; }
        }
        #endregion

        #region Running Time
        [TCategory("IOParams_Swimify_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Swimify_EnableRunningTime_N", "a:Enable")]
        [TDescription("IOParams_Swimify_EnableRunningTimeX_D", "Enable the running time ")]
        public bool EnableRunningTime
        {
            // Enabled by default. This and the other running-time setters pass false as the third
            // SetParameter argument.
            get { return Parent.GetParameter(IODH_SwimifyParams.RUNNINGTIME.EnableRunningTime.ToString(), true); }
            set { Parent.SetParameter(IODH_SwimifyParams.RUNNINGTIME.EnableRunningTime.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Swimify_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Swimify_RunningTimeHold_N", "b:Hold time (in sec)")]
        [TDescription("IOParams_Swimify_RunningTimeHold_D", "Select how long the running time should stop after a turn.")]
        public int RunningTimeHoldTime
        {
            // Defaults to 10 when nothing is stored. The display name gives the unit as seconds.
            get { return Parent.GetParameter(IODH_SwimifyParams.RUNNINGTIME.RunningTimeHoldTime.ToString(), 10); }
            set { Parent.SetParameter(IODH_SwimifyParams.RUNNINGTIME.RunningTimeHoldTime.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Swimify_RunningTime_C", "2:Running Time Settings")]
        [TDisplayName("IOParams_Swimify_RunningTimePosX_N", "c:Stop mode")]
        [TDescription("IOParams_Swimify_RunningTimePosX_D", "Select when the running time will stop")]
        [ItemsSource(typeof(RTModeCollection))]
        public RunningTimeModeEnum RunningTimeMode
        {
            // Stored as an integer: the getter reads an int with default 0 and casts it, and the
            // setter writes (int)value. Renumbering RunningTimeModeEnum changes what saved numbers
            // mean. A stored number with no matching member still casts without error.
            get { return (RunningTimeModeEnum)Parent.GetParameter(IODH_SwimifyParams.RUNNINGTIME.RunningTimeMode.ToString(), 0); }
            set { Parent.SetParameter(IODH_SwimifyParams.RUNNINGTIME.RunningTimeMode.ToString(), ((int)value).ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }

        public class RTModeCollection : IItemsSource
        {
            /// <summary>
            /// Builds the stop-mode choices in the enum's order, using the translated labels when
            /// there are enough of them.
            /// </summary>
            public ItemCollection GetValues()
            {
                string wList = TranslateProvider.GetTranslation("IOParams_Swimify_RTModeList", "#Leader Finishes|Last arrival|Leaving the race");
                ItemCollection comboBoxItems = new ItemCollection();
                // Strips leading '#' characters and splits on '|'. The fallback text becomes
                // ["Leader Finishes", "Last arrival", "Leaving the race"], three parts, so it
                // takes the labelled branch.
                string[] wListIndividual = wList.TrimStart('#').Split('|');
                // With fewer than three parts, such as "A|B", the three enum values are added
                // without text labels. Parts after the third are ignored.
                if (wListIndividual.Length < 3)
                {
                    comboBoxItems.Add(IOSCB_SITBParams.RunningTimeModeEnum.LeaderFinishes);
                    comboBoxItems.Add(IOSCB_SITBParams.RunningTimeModeEnum.LastArrival);
                    comboBoxItems.Add(IOSCB_SITBParams.RunningTimeModeEnum.LeavingTheRace);
                }
                else
                {
                    // Labels are matched to enum values by position, so the translated list must
                    // keep this order.
                    comboBoxItems.Add(IOSCB_SITBParams.RunningTimeModeEnum.LeaderFinishes, wListIndividual[0]);
                    comboBoxItems.Add(IOSCB_SITBParams.RunningTimeModeEnum.LastArrival, wListIndividual[1]);
                    comboBoxItems.Add(IOSCB_SITBParams.RunningTimeModeEnum.LeavingTheRace, wListIndividual[2]);
                }

                return comboBoxItems;
            }
        }
        [Browsable(false)]
        public int RunningTimeTickPerSec
        {
            // Defaults to 10 and is hidden from the grid.
            get { return Parent.GetParameter(IODH_SwimifyParams.RUNNINGTIME.RunningTimeTickPerSec.ToString(), 10); }
            set { Parent.SetParameter(IODH_SwimifyParams.RUNNINGTIME.RunningTimeTickPerSec.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }
        #endregion

        [TCategory("IOParams_Swimify_EnableKeepAlive_C", "3:Options")]
        [TDisplayName("IOParams_Swimify_EnableKeepAlive_N", "a:Enable keep alive")]
        [TDescription("IOParams_Swimify_EnableKeepAlive_D", "Enable periodic keep alive message")]
        public bool EnableKeepAlive
        {
            // Defaults to true, as do the other GENERICDH options below.
            get { return Parent.GetParameter(IODH_SwimifyParams.GENERICDH.EnableKeepAlive.ToString(), true); }
            set { Parent.SetParameter(IODH_SwimifyParams.GENERICDH.EnableKeepAlive.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Swimify_Paging_C", "3:Options")]
        [TDisplayName("IOParams_Swimify_SwitchToResult_N", "b:Auto Switch to Results")]
        [TDescription("IOParams_Swimify_SwitchToResult_D", "Switch to Results mode when official is pressed.\n")]
        public bool SwitchToResultsOnOfficial
        {
            get { return Parent.GetParameter(IODH_SwimifyParams.GENERICDH.SwitchToResultsOnOfficial.ToString(), true); }
            set { Parent.SetParameter(IODH_SwimifyParams.GENERICDH.SwitchToResultsOnOfficial.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }

        [TCategory("IOParams_Swimify_RemoveEmptyHeats_C", "3:Options")]
        [TDisplayName("IOParams_Swimify_RemoveEmptyHeats_N", "c:Remove empty heats")]
        [TDescription("IOParams_Swimify_RemoveEmptyHeats_D", "Remove empty heats after import")]
        public bool RemoveEmptyHeats
        {
            get { return Parent.GetParameter(IODH_SwimifyParams.GENERICDH.RemoveEmptyHeats.ToString(), true); }
            set { Parent.SetParameter(IODH_SwimifyParams.GENERICDH.RemoveEmptyHeats.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), false); }
        }

        [Browsable(false)]
        public bool SendBx
        {
            get { return Parent.GetParameter(IODH_SwimifyParams.GENERICDH.SendBx.ToString(), true); }
            // Unlike the other GENERICDH setters, this one passes true as the third SetParameter
            // argument.
            set { Parent.SetParameter(IODH_SwimifyParams.GENERICDH.SendBx.ToString(), value.ToString(System.Globalization.CultureInfo.InvariantCulture), true); }
        }

        #region test pattern
        [TCategory("IOParams_Swimify_Test_C", "6:Tests")]
        [TDisplayName("IOParams_Swimify_Test_N", "a:Test Command")]
        [TDescription("IOParams_Swimify_Test_D", "Start a test Pattern. \nThe scoreboard must be activated")]
        [System.ComponentModel.Editor(typeof(IOParamsTestStartStopView), typeof(IOParamsTestStartStopView))]
        public int TestCommand
        {
            // Reports 1 only when the IO exists, its MyIOSCB is an IOSCB_SITB, and that scoreboard
            // says a test is running. Every other case reports 0.
            get
            {
                if (Parent.IOHasBeenCreated)
                {
                    if (Parent.MyIOSCB is IOSCB_SITB wIoSCB)
                        return wIoSCB.TestIsRunning ? 1 : 0;
                }
                return 0;
            }
            set
            {
                // A value of 1 starts the pattern with argument 0, and 0 stops it. Both need the
                // IO to exist and be an IOSCB_SITB. Any other value does neither.
                if (value == 1)
                {
                    if (Parent.IOHasBeenCreated)
                    {
                        if (Parent.MyIOSCB is IOSCB_SITB wIoSCB)
                            wIoSCB.TestPatternStart(0);
                    }
                }
                if (value == 0)
                {
                    if (Parent.IOHasBeenCreated)
                    {
                        if (Parent.MyIOSCB is IOSCB_SITB wIoSCB)
                            wIoSCB.TestPatternStop();
                    }
                }
                // Raised for every assigned value, including ignored ones, so a bound editor reads
                // the getter again. The getter reports the scoreboard's actual test state, not the
                // value requested.
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("TestCommand"));
            }
        }
        #endregion

        #region SPY
        /// <summary>
        /// The setter stores the flag and passes it to AQDebugAccess.Instance.EnableCategory for
        /// DebugCategory.SCB. The getter returns only the field, not the debug category's state.
        /// </summary>
        public bool EnableSpy { get => fEnableSpy; set { fEnableSpy = value; AQDebugAccess.Instance.EnableCategory(DebugCategory.SCB, value); } }
        #endregion
    }
}
