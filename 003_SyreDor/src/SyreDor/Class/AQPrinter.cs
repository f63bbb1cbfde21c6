/*
 * Turns race-timing events (heat opened, heat started, touch and start times, lane status changes,
 * manual lap changes, edits, pulse selection and lap or finish results) into text lines for a
 * printer. Each public Print method formats translated templates and passes every line to the
 * public AddLine. That method queues the line through DrcApp.Task, and the private AddLine handler
 * then runs it. The handler mirrors the line to StTimerShell.Print and, when asked and when the
 * printer is enabled, writes it in code page 437 to the internal serial port, pacing lines by the
 * time of the last line sent. A spacer timer decides whether a blank line goes before the next
 * touch time, and switching the printer off purges the printer buffer. AQDebugAccess creates an
 * AQDebug on first use and returns the same instance after that.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Wpf.Framework.BusinessObjects;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.Translation;
using DradeZa.Quantum.UILib.BaseView;
using static DradeZa.Quantum.UILib.BaseControl.StPrinter;
using System.Text;
using SyreDor.DataAccess;
using SyreDor.ExtensionMethod;

namespace SyreDor.Class
{
    /// <summary>
    /// Holds two pieces of state: the time of the last line sent, which paces the serial output,
    /// and a flag for a gap between touch times, which Touch and PrinterTouch maintain.
    /// </summary>
    public class AQPrinter
    {
        /// <summary>
        /// Set to true by PrinterTouch when the spacer timer fires and reset to false by Touch. It
        /// starts false, so the first official net time gets no blank line before it.
        /// </summary>
        private bool m_IsTimeElapsed;
        /// <summary>
        /// Time the last line was handled. It stays null until the first line, then the private
        /// AddLine creates it.
        /// </summary>
        private StTime m_LastLineTime;

        /// <summary>
        /// Passed as the send-to-serial flag on every line these methods add. It is read once from
        /// SerialPrinterParams in the constructor and later changes only when a caller sets it.
        /// </summary>
        public bool fSendToTimer { get; set; } = false;

        public AQPrinter()
        {
            // Watches the printer-enabled setting so the printer buffer can be purged as soon as
            // printing is switched off.
            StTimerShell.Print.PrinterEnabled.PropertyChanged += (s, a) => OnPrinterEnabledChanged(a);
            SerialPrinterParams paramsForTimer = new SerialPrinterParams();
            fSendToTimer = paramsForTimer.Enabled;
        }

        private void OnPrinterEnabledChanged(PropertyChangedEventArgs a)
        {
            // Reacts only to changes of the Value property and ignores notifications for other
            // properties.
            if (a.PropertyName != "Value")
            {
                return;
            }

            if (!StTimerShell.Print.PrinterEnabled.Value)
            {
                PurgePrinterBuffer();
            }
        }

        public void PrintHeatOpen(MvvmExtCstCompOneHeat heat)
        {
            // Builds the heat title from the parent race: id, distance, category, style, round and
            // heat string.
            string sLineInfo = heat.GetRaceParent().RaceId + " - " + heat.GetRaceParent().DistanceString.Value + " " + heat.GetRaceParent().CategoryAbbrevString.Value + " " + heat.GetRaceParent().StyleAbbrevString.Value + " - " + heat.GetRaceParent().OneRoundString.Value + " " + heat.HeatStr;
            // If any character code in the title is above 256, the category, style and round
            // strings are dropped and only race id, distance and heat remain.
            if (sLineInfo.Any(c => (c > 256)))
            {
                sLineInfo = heat.GetRaceParent().RaceId + " - " + heat.GetRaceParent().DistanceString.Value + " " + heat.HeatStr;
            }
            string sHeatOpenMsg = TranslateProvider.GetTranslation("PrinterMsg_OpenHeat", "Heat Opened");
            StTime now = new StTime(0);
            // The banner shows whether this timer is the main one or not.
            if (StTimerShell.NewTimer.IsMainTimer)
            {
                AddLine("*********   PRIMARY  ***********", PrinterColorEnum.ColorBlack, fSendToTimer);
            }
            else
            {
                AddLine("*********  SECONDARY ***********", PrinterColorEnum.ColorBlack, fSendToTimer);
            }
            // The date and time line comes from the timer's current day time, taken as a 24-hour
            // day, when the timer is alive; otherwise it comes from the local StTime object after
            // Now() is called on it.
            if (StTimerShell.NewTimer.IsTimerAlive)
            {
                now = StTimerShell.NewTimer.GetCurrentDayTime().As24HoursDay;
                AddLine(now.ToDateTime().ToShortDateString() + " - " + now.ToDateTime().ToLongTimeString(), PrinterColorEnum.ColorBlack, fSendToTimer);
            }
            else
            {
                now.Now();
                AddLine(now.ToDateTime().ToShortDateString() + " - " + now.ToDateTime().ToLongTimeString(), PrinterColorEnum.ColorBlack, fSendToTimer);
            }
            AddLine(sLineInfo, PrinterColorEnum.ColorBlack, fSendToTimer);
            AddLine(sHeatOpenMsg, PrinterColorEnum.ColorBlack, fSendToTimer);
        }

        public void PrintHeatStart()
        {
            string sHeatStartMsg = TranslateProvider.GetTranslation("PrinterMsg_StartHeat", "Heat Started");
            AddLine(sHeatStartMsg, PrinterColorEnum.ColorBlack, fSendToTimer);
        }

        public void PrintOfficialNetTime(MvvmExtCstPoolEventsOnePulse pulse)
        {
            if (pulse == null)
            {
                throw new ArgumentNullException("pulse");
            }
            // A blank line goes before this touch time only if the spacer timer from the previous
            // Touch has fired. This visually separates bursts of touches.
            if (m_IsTimeElapsed)
            {
                AddLine("", PrinterColorEnum.ColorBlack, fSendToTimer);
            }
            // Restarts the spacer timer so that the next net time is checked against this one.
            Touch();
            // Argument order for the template: 0 is the formatted net time, 1 the lane, 2 the
            // side, 3 the lap and 4 the contact type. A translation must keep these indices, even
            // though the default template prints the contact type first.
            string sPrintLine= TranslateProvider.GetTranslation("PrinterMsg_LaneOffNetTime", "{4,2} {0} {2} L{1,2}, Lap {3,2}");
            sPrintLine = String.Format(sPrintLine, pulse.NetTime.Value.AQFormated(), pulse.Lane.Value, pulse.SideStr.Value, pulse.Lap.Value, pulse.ContactTypeStr.Value);
            AddLine(sPrintLine, PrinterColorEnum.ColorBlack, fSendToTimer);
        }

        public void PrintRawNetTime(MvvmExtCstPoolEventsOnePulse pulse)
        {
        }

        public void PrintStartTime(MvvmExtCstPoolEventsOnePulse pulse)
        {
            if (pulse == null)
            {
                throw new ArgumentNullException("pulse");
            }
            string startMsg = TranslateProvider.GetTranslation("PrinterMsg_StartNetTime", "{0,2} {1:hh:mm:ss.dcmd} {2}");
            // Argument 1 is the raw NetTime value, not an AQFormated string, so the template's
            // format specifier is applied to that value directly.
            startMsg = string.Format(startMsg, pulse.ContactTypeStr.Value, pulse.NetTime.Value, pulse.SideStr.Value);
            AddLine(startMsg, PrinterColorEnum.ColorBlack, fSendToTimer);
        }

        public void PrintOnAirChange()
        {
            // Two independent choices make up the second line: Primary or Secondary from
            // IsMainTimer, and On Air or Not On Air from the main/backup switch position.
            string mytiming = TranslateProvider.GetTranslation("BaseView_Main_TX", "Primary ");
            if (!StTimerShell.NewTimer.IsMainTimer)
            {
                mytiming = TranslateProvider.GetTranslation("BaseView_Backup_TX", "Secondary ");
            }
            string onairMsg = TranslateProvider.GetTranslation("PrinterMsg_ON_AIR_TX", "On Air");
            if (!StTimerShell.NewTimer.MainBackupSwitchPos)
            {
                onairMsg = TranslateProvider.GetTranslation("PrinterMsg_NOT_ON_AIR_TX", "Not On Air");
            }
            string txt = TranslateProvider.GetTranslation("PrinterMsg_PrySec_Changed_TX", "Pry/Sec switch changed");
            // String.Format gets no arguments here, so the translated text must not contain
            // placeholders such as {0}.
            txt = String.Format(txt);
            AddLine(txt, PrinterColorEnum.ColorRed, fSendToTimer);
            txt = String.Format("{0} {1}", mytiming, onairMsg);
            AddLine(txt, PrinterColorEnum.ColorRed, fSendToTimer);
        }

        public void PrintLaneStatus(MvvmExtCstCompOneLane lane)
        {
            if (lane == null)
            {
                throw new ArgumentNullException("lane");
            }
            string txt = TranslateProvider.GetTranslation("PrinterMsg_LaneStatusChanged", "Lane {0,2} Status changed to {1}");
            // Refreshes the lane's status strings before reading StatusDescAbbrev, so the
            // abbreviation matches the current status.
            lane.UpdateStatusStrings();
            txt = string.Format(txt, lane.Lane.Value, lane.StatusDescAbbrev.Value);
            AddLine(txt, PrinterColorEnum.ColorRed, fSendToTimer);
        }

        public void PrintManualLapChange(bool up, HASide side, MvvmExtCstCompOneLane lane)
        {
            string txt = TranslateProvider.GetTranslation("PrinterMsg_LaneLapChanged", "Lane {0,2} {1,5} Lap {2}1 Lap:{3}");
            // A Left side selects the arrow "<-" and the left lap count; every other side selects
            // "->" and the right lap. The template's "{2}1" yields "+1" or "-1". For example, lane
            // 3, Left, up, with left lap 2 gives "Lane  3    <- Lap +1 Lap:2".
            txt = String.Format(txt, lane.Lane.Value, (int)side == (int)HASide.Left ? "<-" : "->", up ? "+" : "-", (int)side == (int)HASide.Left ? lane.LeftLap.Value : lane.RightLap.Value);
            AddLine(txt, PrinterColorEnum.ColorRed, fSendToTimer);
        }

        public void PrintTakeBackupTime(bool up, MvvmExtCstCompOneLap lap)
        {
            if (lap == null)
            {
                throw new ArgumentNullException("lap");
            }
            // The template contains "\n", so one queued AddLine carries two printed lines: the
            // lane with its lap distance, then the action.
            string txt = TranslateProvider.GetTranslation("PrinterMsg_TakeBackupTime", "Lane {0,2} Dist: {1}: \nTake Backup Time");
            txt = string.Format(txt, lap.GetLaneParent().Lane.Value, lap.GetLapDistanceStr());
            AddLine(txt, PrinterColorEnum.ColorRed, fSendToTimer);
        }

        public void PrintEditTime(bool up, MvvmExtCstCompOneLap lap)
        {
            if (lap == null)
            {
                throw new ArgumentNullException("lap");
            }

            string txt = TranslateProvider.GetTranslation("PrinterMsg_EditTime", "Lane {0,2} Dist: {1}: \nEdited Time");
            txt = string.Format(txt, lap.GetLaneParent().Lane.Value, lap.GetLapDistanceStr());
            AddLine(txt, PrinterColorEnum.ColorRed, fSendToTimer);

        }

        public void PrintPulseSelected(bool up, MvvmExtCstCompOneLap lap)
        {
            if (lap == null)
            {
                throw new ArgumentNullException("lap");
            }
            string txt = TranslateProvider.GetTranslation("PrinterMsg_PulseSelected", "Lane {0,2} Dist: {1}: \nPulse Selected");
            txt = string.Format(txt, lap.GetLaneParent().Lane.Value, lap.GetLapDistanceStr());
            AddLine(txt, PrinterColorEnum.ColorRed, fSendToTimer);
        }

        public void PrintResults(MvvmExtCstCompOneHeat heat, int lap, StTime startTime)
        {
            if (heat == null)
            {
                throw new ArgumentNullException("heat");
            }
            // Records how far the printout got, so the log entry on failure points at a stage: 1
            // to 4 for the header steps, then 10 plus the number of lanes processed. For example,
            // a failure on the third lane logs 13.
            int printCounter = 0;
            try
            {
                string sLineInfo = heat.GetRaceParent().RaceId + " - " + heat.GetRaceParent().DistanceString.Value + " " + heat.GetRaceParent().CategoryAbbrevString.Value + " " + heat.GetRaceParent().StyleAbbrevString.Value + " - " + heat.GetRaceParent().OneRoundString.Value + " " + heat.HeatStr;
                printCounter = 1;
                AddLine("********************************", PrinterColorEnum.ColorBlack, fSendToTimer);
                AddLine(sLineInfo, PrinterColorEnum.ColorBlack, fSendToTimer);

                string txt;
                // The title says Finish only when the requested lap equals the heat's lap count
                // for HASide.None; any other lap gets a numbered title.
                if (lap == heat.LapsInfo.GetNbOfLaps(HASide.None))
                {
                    txt = TranslateProvider.GetTranslation("PrinterMsg_ResultsTitleFinish", "Results for Finish");
                }
                else
                {
                    txt = TranslateProvider.GetTranslation("PrinterMsg_ResultsTitleLap", "Results for Lap {0}");
                    txt = String.Format(txt, lap);
                }
                // The race sequence number line is printed only when the heat has a non-empty
                // HeatSeqNb parameter. It comes before the title line.
                string sRaceSequenceNb = heat.GetParam(HeatParams.HeatSeqNb.ToString());
                if (!String.IsNullOrEmpty(sRaceSequenceNb))
                {
                    string sRaceSequenceNbMessage = TranslateProvider.GetTranslation("PRT_RaceNb_TX", "RaceNb:");
                    sRaceSequenceNbMessage += sRaceSequenceNb;
                    AddLine(sRaceSequenceNbMessage, PrinterColorEnum.ColorBlack, fSendToTimer);
                }
                HASide side;
                printCounter = 2;
                // The side for this lap decides, further down, whether the pool is TP on that side
                // and which contact configuration the button lines use.
                side = heat.LapsInfo.GetLapInfo(lap).Side;
                AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                txt = TranslateProvider.GetTranslation("PrinterMsg_ResultsStartTime", "Start Time: {0:hh:mm:ss.dcmc}");
                txt = String.Format(txt, startTime);
                printCounter = 3;
                AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                AddLine("", PrinterColorEnum.ColorBlack, fSendToTimer);
                // Lap 0 uses a header without the rank column, because for lap 0 each lane prints
                // a reaction time instead of a ranked time.
                if (lap != 0)
                {
                    txt = TranslateProvider.GetTranslation("PrinterMsg_ResultsHeader", " Rk La              Time");
                }
                else
                {
                    txt = TranslateProvider.GetTranslation("PrinterMsg_ResultsHeaderLap0", " La              Time");
                }
                AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                printCounter = 4;

                // Only lanes whose lap record for this lap really has that lap number are printed,
                // sorted by the lap's SortId. The query is deferred and runs in the foreach below.
                IOrderedEnumerable<MvvmExtCstCompOneLane> orderedLanes = heat.LaneResults.Where(lane => lane.GetLap(lap).Lap.Value == lap).OrderBy(lane => lane.GetLap(lap).SortId.Value);

                SerialPrinterParams printerParams = new SerialPrinterParams();
                // When the printer parameters ask for lane order, the same filter is sorted by
                // lane number instead.
                if (printerParams.PrintInLaneOrder)
                {
                    orderedLanes = heat.LaneResults.Where(lane => lane.GetLap(lap).Lap.Value == lap).OrderBy(lane => lane.Lane.Value);
                }

                printCounter = 10;
                foreach (MvvmExtCstCompOneLane lane in orderedLanes)
                {
                    printCounter = printCounter + 1;
                    // A lane with OK status prints a time line. If the needed pulse is missing,
                    // txt becomes empty and no line is printed for that lane.
                    if (lane.StatusId.Value == (int)Quantum2Constants.TfLaneStatus.cstLaneOK)
                    {
                        if (lap != 0)
                        {
                            txt = TranslateProvider.GetTranslation("PrinterMsg_OfficialTime", "{0,2} {1,2}        {3}{2}");
                            if (lane.GetLap(lap).OfficialTimePulse != null)
                            {
                                // Arguments are rank, lane, pulse type and formatted official
                                // time. The default template puts the time ({3}) before the pulse
                                // type marker ({2}).
                                txt = string.Format(txt, lane.GetLap(lap).Rank.Value, lane.Lane, lane.GetLap(lap).OfficialTimePulse.PulseTypeStr.Value, lane.GetLap(lap).OfficialTimePulse.NetTime.Value.AQFormated());
                            }
                            else
                            {
                                txt = "";
                            }
                        }
                        else
                        {
                            txt = TranslateProvider.GetTranslation("PrinterMsg_OfficialTimeLap0", "{0,2} React.    {1}");
                            if (lane.GetLap(lap).PlatformTimePulse != null)
                            {
                                // For lap 0 the platform pulse's net time is printed in the delta
                                // format as the reaction time.
                                txt = string.Format(txt, lane.Lane, lane.GetLap(lap).PlatformTimePulse.NetTime.Value.AQDeltaFormated());
                            }
                            else
                            {
                                txt = "";
                            }
                        }
                    }
                    else
                    {
                        // Lanes with the cstLaneString status are skipped entirely: no status
                        // line, no backup lines and no spacing line.
                        if (lane.StatusId.Value == (int)Quantum2Constants.TfLaneStatus.cstLaneString)
                        {
                            continue;
                        }
                        // Other non-OK statuses print the refreshed status abbreviation. For laps
                        // other than 0, a blank stands in the rank column.
                        lane.UpdateStatusStrings();
                        if (lap != 0)
                        {
                            txt = TranslateProvider.GetTranslation("PrinterMsg_Status", "{0,2} {1,2}            {2}");
                            txt = string.Format(txt, " ", lane.Lane, lane.StatusDescAbbrev.Value);
                        }
                        else
                        {
                            txt = TranslateProvider.GetTranslation("PrinterMsg_StatusLap0", "{0,2}               {1}");
                            txt = string.Format(txt, lane.Lane, lane.StatusDescAbbrev.Value);
                        }
                    }
                    if (txt != "")
                    {
                        AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                    }
                    if (lane.StatusId.Value == (int)Quantum2Constants.TfLaneStatus.cstLaneOK)
                    {
                        // Backup and button lines are considered only for OK lanes whose lap has a
                        // backup times pulse.
                        if (lane.GetLap(lap).BackupTimesPulse != null)
                        {
                            int nbOfButtons;
                            List<bool> buttonEnabled;
                            if (heat.MyPoolConfig.IsTP(side))
                            {
                                // The default template uses only arguments 1 and 2, so it prints
                                // the backup time and the split in parentheses but not the pulse
                                // type (argument 0).
                                txt = TranslateProvider.GetTranslation("PrinterMsg_BackupTime", "      B-Up {1} {2}");
                                string splitTimeString = "";
                                if (lane.GetLap(lap).DeltaTime != null)
                                {
                                    splitTimeString = "(" + lane.GetLap(lap).DeltaTime.AQDeltaFormated() + ")";
                                }
                                txt = string.Format(txt, lane.GetLap(lap).BackupTimesPulse.PulseTypeStr.Value, lane.GetLap(lap).BackupTimesPulse.NetTime.Value.AQFormated(), splitTimeString);
                                if (txt != "")
                                {
                                    AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                                }
                            }

                            // Counts and flags are read from the global meet pool configuration
                            // for this lap's side, not from heat.MyPoolConfig.
                            nbOfButtons = DetermineNumberOfButtons(side);
                            buttonEnabled = DetermineButtonsStates(side);
                            // Per-button lines appear only when more than one contact is enabled
                            // on the side. Flag 0, 1 and 2 correspond to the racetime, button 1
                            // and button 2 contacts, and they print the B1, B2 and B3 pulses.
                            if (nbOfButtons > 1)
                            {
                                if (buttonEnabled[0])
                                {
                                    txt = TranslateProvider.GetTranslation("PrinterMsg_B1Time", "      B1:  {1}{0}");
                                    if (lane.GetLap(lap).B1Pulse != null)
                                    {
                                        txt = string.Format(txt, lane.GetLap(lap).B1Pulse.PulseTypeStr.Value, lane.GetLap(lap).B1Pulse.NetTime.Value.AQFormated());
                                    }
                                    else
                                    {
                                        // With no pulse, "      --.--" fills {0} and an empty
                                        // string fills {1}, so the default "{1}{0}" template shows
                                        // the dashes in place of a time.
                                        txt = string.Format(txt, "      --.--", "");
                                    }
                                    AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                                }
                                if (buttonEnabled[1])
                                {
                                    txt = TranslateProvider.GetTranslation("PrinterMsg_B2Time", "      B2:  {1}{0}");
                                    if (lane.GetLap(lap).B2Pulse != null)
                                    {
                                        txt = string.Format(txt, lane.GetLap(lap).B2Pulse.PulseTypeStr.Value, lane.GetLap(lap).B2Pulse.NetTime.Value.AQFormated());
                                    }
                                    else
                                    {
                                        txt = string.Format(txt, "      --.--", "");
                                    }
                                    AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                                }
                                if (buttonEnabled[2])
                                {
                                    txt = TranslateProvider.GetTranslation("PrinterMsg_B3Time", "      B3:  {1}{0}");
                                    if (lane.GetLap(lap).B3Pulse != null)
                                    {
                                        txt = string.Format(txt, lane.GetLap(lap).B3Pulse.PulseTypeStr.Value, lane.GetLap(lap).B3Pulse.NetTime.Value.AQFormated());
                                    }
                                    else
                                    {
                                        txt = string.Format(txt, "      --.--", "");
                                    }
                                    AddLine(txt, PrinterColorEnum.ColorBlack, fSendToTimer);
                                }
                            }
                        }
                        // A blank separator line follows an OK lane only when the last text built
                        // for it is not empty. A lane with no official time and no button lines
                        // therefore gets no gap.
                        if (txt != "")
                        {
                            AddLine("", PrinterColorEnum.ColorBlack, fSendToTimer);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure ends the printout. Lines already queued stay queued, and the
                // exception is logged with the stage counter.
                Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, printCounter, ex.Message, EventLogEntryType.Error);
            }
        }

        /// <summary>
        /// Only queues the work: the private AddLine overload runs later as a DrcApp task. It
        /// receives the color as an int, the send flag as 1 or 0, and the message as the data
        /// object.
        /// </summary>
        public void AddLine(string msg, PrinterColorEnum col, bool fSendToTimer)
        {
            DrcApp.Task(AddLine, (int)col, fSendToTimer ? 1 : 0, msg);
        }

        private static void PurgePrinterBuffer()
        {
            // Sends the "[CAN]" marker, converted by StringToSerMess, to the internal serial port
            // to purge the printer buffer.
            StTimerShell.NewTimer.SendMessageToSerialPort(SerialPort.StringToSerMess("[CAN]"), TfSerialPortID.cstSPInt);
        }

        private void AddLine(long lColorEnum, long lfSendToTimer, object objmsg, object sender)
        {
            try
            {
                string value = objmsg as string;
                var sendToTimer = (lfSendToTimer != 0);
                // On the first line the last-line time is set 30001 in the past, so the diff below
                // exceeds 30000 and the lead-in runs once for that first line.
                if (m_LastLineTime == null)
                {
                    m_LastLineTime = new StTime();

                    m_LastLineTime.Time = m_LastLineTime.Now();
                    m_LastLineTime.Subtract(30001);
                }
                // Elapsed time since the previous line, taken before any sleeping. Thread.Sleep
                // below treats it as milliseconds.
                long diff = new StTime().Now() - m_LastLineTime.Time;
                string sLine = "";
                // After more than 30000 without a line, 60 "[NUL]" markers are sent first,
                // followed by a 200 ms pause. This happens only when the printer is enabled,
                // whatever the send flag says.
                if (diff > 30000)
                {
                    for (int i = 0; i < 60; i++)
                    {
                        sLine += "[NUL]";
                    }
                    if(StTimerShell.Print.PrinterEnabled.Value)
                    {
                        StTimerShell.NewTimer.SendMessageToSerialPort(SerialPort.StringToSerMess(sLine), TfSerialPortID.cstSPInt);
                        Thread.Sleep(200);
                    }
                }
                // Lines closer together than 25 are held back for the remainder. For example, a
                // diff of 10 sleeps 15. A negative diff causes no wait.
                if (diff >= 0 && diff < 25)
                {
                    Thread.Sleep((int)(25 - diff));
                }
                sLine = value;
                // The screen copy always goes to StTimerShell.Print in black with the timer flag
                // off, before CR LF is appended for the serial copy.
                StTimerShell.Print.Addline(sLine, PrinterColorEnum.ColorBlack, false);
                sLine += SerialPort.StringToSerMess("[CR][LF]");
                // The last-line time is updated before the serial write, so the next line is paced
                // from this point.
                m_LastLineTime.Time = m_LastLineTime.Now();
                // The serial copy goes out only if the caller asked for it and the printer is
                // currently enabled. It is encoded in code page 437 with CR LF at the end.
                if (sendToTimer && StTimerShell.Print.PrinterEnabled.Value)
                {
                    var encoding = Encoding.GetEncoding(437);
                    var buffer = encoding.GetBytes(sLine);
                    StTimerShell.NewTimer.SendMessageToSerialPort(buffer, TfSerialPortID.cstSPInt);
                }
            }
            catch (Exception ex)
            {
                Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message, EventLogEntryType.Error);
            }
        }


        private void Touch()
        {
            // Removes a pending PrinterTouch task before scheduling a new one, so the spacer
            // interval counts from the latest touch time.
            DrcApp.Remove(new StNetTask(PrinterTouch));
            m_IsTimeElapsed = false;

            // The meet's PrinterSpacerTime setting is multiplied by 1000 and passed to
            // DrcApp.Timer as the delay before PrinterTouch runs.
            int printerSpacerTime = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx.TimingParams.PrinterSpacerTime * 1000;
            DrcApp.Timer(new StNetTask(PrinterTouch), 0, 0, null, printerSpacerTime, 0);

            AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, $"**** TIMERAT : {this.GetType()} {MethodBase.GetCurrentMethod().Name}");
        }

        /// <summary>
        /// Timer callback; it only marks that the spacer interval passed without another touch
        /// time.
        /// </summary>
        private void PrinterTouch(long cmd, long par, object data, object sender)
        {
            m_IsTimeElapsed = true;
        }

        /// <summary>
        /// Counts how many of the racetime, button 1 and button 2 contacts are enabled for the
        /// side, giving a result from 0 to 3. Left reads LeftContacts; any other side reads
        /// RightContacts.
        /// </summary>
        private int DetermineNumberOfButtons(HASide side)
        {
            var cstCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            var poolConfig = cstCtx.PoolConfig;
            int nbOfButtons = 0;
            if (side == HASide.Left)
            {
                if (poolConfig.LeftContacts[(int)Quantum2Constants.TContactIndex.contactRacetime].m_Contact.Value)
                {
                    nbOfButtons = nbOfButtons + 1;
                }
                if (poolConfig.LeftContacts[(int)Quantum2Constants.TContactIndex.contactButton1].m_Contact.Value)
                {
                    nbOfButtons = nbOfButtons + 1;
                }
                if (poolConfig.LeftContacts[(int)Quantum2Constants.TContactIndex.contactButton2].m_Contact.Value)
                {
                    nbOfButtons = nbOfButtons + 1;
                }
            }
            else
            {
                if (poolConfig.RightContacts[(int)Quantum2Constants.TContactIndex.contactRacetime].m_Contact.Value)
                {
                    nbOfButtons = nbOfButtons + 1;
                }
                if (poolConfig.RightContacts[(int)Quantum2Constants.TContactIndex.contactButton1].m_Contact.Value)
                {
                    nbOfButtons = nbOfButtons + 1;
                }
                if (poolConfig.RightContacts[(int)Quantum2Constants.TContactIndex.contactButton2].m_Contact.Value)
                {
                    nbOfButtons = nbOfButtons + 1;
                }
            }
            return nbOfButtons;
        }

        /// <summary>
        /// Returns exactly three flags in a fixed order: racetime, button 1, button 2. PrintResults
        /// can therefore index 0 to 2 without checking the count. The side is chosen the same way
        /// as in DetermineNumberOfButtons.
        /// </summary>
        private List<bool> DetermineButtonsStates(HASide side)
        {
            var cstCtx = DRCAccessGlobals.Instance.CurrentMeetGlobalsCtx;
            var poolConfig = cstCtx.PoolConfig;
            List<bool> buttonsEnabled = new List<bool>();

            if (side == HASide.Left)
            {
                if (poolConfig.LeftContacts[(int)Quantum2Constants.TContactIndex.contactRacetime].m_Contact.Value)
                {
                    buttonsEnabled.Add(true);
                }
                else
                {
                    buttonsEnabled.Add(false);
                }
                if (poolConfig.LeftContacts[(int)Quantum2Constants.TContactIndex.contactButton1].m_Contact.Value)
                {
                    buttonsEnabled.Add(true);
                }
                else
                {
                    buttonsEnabled.Add(false);
                }
                if (poolConfig.LeftContacts[(int)Quantum2Constants.TContactIndex.contactButton2].m_Contact.Value)
                {
                    buttonsEnabled.Add(true);
                }
                else
                {
                    buttonsEnabled.Add(false);
                }
            }
            else
            {
                if (poolConfig.RightContacts[(int)Quantum2Constants.TContactIndex.contactRacetime].m_Contact.Value)
                {
                    buttonsEnabled.Add(true);
                }
                else
                {
                    buttonsEnabled.Add(false);
                }
                if (poolConfig.RightContacts[(int)Quantum2Constants.TContactIndex.contactButton1].m_Contact.Value)
                {
                    buttonsEnabled.Add(true);
                }
                else
                {
                    buttonsEnabled.Add(false);
                }
                if (poolConfig.RightContacts[(int)Quantum2Constants.TContactIndex.contactButton2].m_Contact.Value)
                {
                    buttonsEnabled.Add(true);
                }
                else
                {
                    buttonsEnabled.Add(false);
                }
            }

            return buttonsEnabled;
        }
    }

    public class AQDebugAccess
    {
        private static AQDebug m_Instance;

        public static AQDebug Instance
        {
            get
            {
                // Creates the AQDebug on first access; later calls return the same object.
                if (m_Instance == null)
                {
                    m_Instance = new AQDebug();
                }

                return m_Instance;
            }

        }
    }
}
