/*
 * Reports the scoreboard listening socket's state and clears the display. Also maps the I/O state
 * to a mode prefix and fits a lane's competitor name to a field of a display format. UpdateInfo
 * writes the listen port and connection status into the parent's info text and a numeric
 * connection code. ClearScreen resets the rolling time and sends an empty frame selection over the
 * socket. FormatName chooses which competitor to name, shortens the name to the width the format
 * gives one parameter, and then applies fallbacks and optional right-to-left reversal.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using SyreDor.Class;
using SyreDor.Interfaces;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using SyreDor.ViewModels;
using SyreDor.Converters;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.IOs
{
    partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        /// <summary>
        /// Update info
        /// </summary>
        public override void UpdateInfo()
        {
            // Connection codes: 3 when no socket exists yet, 2 when it exists but is not
            // connected, and 1 when connected, with the client count added to the text.
            if (m_Socket == null)
            {
                Parent.Info.Value = Param.TCPListenPort + "(not started)";
                IsConnected.Value = 3;
            }
            else if (m_Socket.State != ConnectorState.Connected)
            {
                Parent.Info.Value = Param.TCPListenPort + " Not connected";
                IsConnected.Value = 2;
            }
            else
            {
                Parent.Info.Value = Param.TCPListenPort + " Nb Clients:" + m_Socket.NbClientsConnected;
                IsConnected.Value = 1;
            }
        }

        /// <summary>
        /// Clear the screen
        /// </summary>
        /// <returns>0: no error</returns>
        public override int ClearScreen()
        {
            int retCode = 0;
            try
            {
                // reboot OME I/O
                RollingTime.NewDestination(0, TfRtWhenNewDest.RTND_IMMEDIATE, TfInputID.NoID); // reboot OME I/O

                // The rolling-time reset above runs even when ActivateAtStartup is 0; only the
                // empty-frame message is skipped, and the method returns 0 either way.
                if (Parent.ActivateAtStartup.Value==0) return 0;

                SITBMsg_FrameSelect msg = new SITBMsg_FrameSelect(0); // 0=empty
                SendMessageToSocket(msg);
            }
            catch (Exception e) { Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, retCode, e.Message); }
            return 0;
        }

        /// <summary>
        /// Build mode string
        /// </summary>
        /// <returns></returns>
        private String GetModeString()
        {
            int retCode = 0;
            // Any IOState other than ON, RESULTS or SUMMARY keeps the "START_" prefix.
            String mode = "START_";
            try
            {
                switch (IOState)
                {
                    case IODSCommand.ON: mode = "RACE_"; break;
                    case IODSCommand.RESULTS: mode = "RESULT_"; break;
                    case IODSCommand.SUMMARY: mode = "SUM_"; break;
                }
            }
            catch (Exception e) { Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, retCode, e.Message); }
            return mode;
        }

        private Boolean ShouldWeDisplayName(MvvmExtCstCompOneLane mvvmLane)
        {
            // The name is shown for a lane that is active or marked DNF, DNS or DSQ.
            return mvvmLane.IsLaneON.Value || mvvmLane.IsLaneDNF.Value || mvvmLane.IsLaneDNS.Value || mvvmLane.IsLaneDSQ.Value;
        }

        private String FormatName(MvvmExtCstCompOneLane mvvmLane, String format, int paramIndex, bool fClear = false, MvvmExtCstPoolEventsOnePulse pulse = null, int relayIndex = -1)
        {
            int retCode = 0;

            try
            {
                String nameToShow = "";
                if (!ShouldWeDisplayName(mvvmLane))
                {
                    // This early return sits outside the inner try, so the fallbacks in the
                    // finally block do not apply and the result stays empty.
                    return nameToShow; // return empty String if we don't display name for the lane
                }

                try
                {
                    if (mvvmLane.GetHeatParent().LapsInfo.IsRaceRelay)
                    {
                        // The relay leg is chosen in priority order. Results and summary force leg
                        // 0, then an explicit relayIndex is used, then a heat waiting for start
                        // uses leg 0. Otherwise the pulse lap is used, plus one when fClear so the
                        // next leg is named, and without a pulse the lane's current lap is used.
                        int q = 0;
                        if (IOState == IODSCommand.RESULTS || IOState == IODSCommand.SUMMARY) // Display first relay leg for results and sumup
                        {
                            q = 0;
                        } else if (relayIndex!=-1) // Use the relayIndex in priority on results
                        {
                            q = relayIndex;
                        }                            
                        else if (mvvmLane.GetHeatParent().ExtHeatStatus.Value == RacesStatus.WaitingForStart)
                        {
                            q = 0;
                        }
                        else if (pulse != null)
                        {
                            var lap = pulse.Lap.Value;
                            if (fClear) lap++;
                            q = mvvmLane.DetermineRelayCompetitorIndex(lap);
                        }
                        else
                        {
                            q = mvvmLane.DetermineRelayCompetitorIndex(mvvmLane.CurrentLap.Value);
                        }

                        MvvmExtCstCompetitor comp = mvvmLane.GetCompetitor(q);
                        if (comp == null)
                        {
                            // If the chosen leg has no competitor, the first competitor is used
                            // instead.
                            comp = mvvmLane.GetCompetitor(0);
                        }
                        // SCBName1 takes precedence, and Name is used when it is empty.
                        if (comp != null && !String.IsNullOrEmpty(comp.SCBName1.Value))
                        {
                            nameToShow = comp.SCBName1.Value;
                        }
                        else if (comp != null)
                        {
                            nameToShow = comp.Name.Value;
                        }
                        else
                        {
                            nameToShow = "";
                        }
                    }
                    else
                    {
                        MvvmExtCstCompetitor comp = mvvmLane.GetCompetitor(0);
                        if (comp != null && !String.IsNullOrEmpty(comp.SCBName1.Value))
                        {
                            nameToShow = comp.SCBName1.Value;
                        }
                        else if (comp != null)
                        {
                            nameToShow = comp.Name.Value;
                        }
                        else
                        {
                            nameToShow = "";
                        }
                    }

                    // calc length of string
                    string strFake = String.Format(strFormatInfo, format, new string('0', 50), new string('1', 50), new string('2', 50), new string('3', 50), new string('4', 50), new string('5', 50), new string('6', 50), new string('7', 50), new string('8', 50));
                    // strFake fills each format argument 0 to 8 with fifty copies of its own
                    // digit. Counting the digit for paramIndex therefore gives how many characters
                    // the format shows for that argument, for example 12 if the field keeps twelve
                    // '2's when paramIndex is 2.
                    int length = strFake.Count(p => p == Convert.ToChar(48 + paramIndex));
                    string lastName=nameToShow.Trim();
                    if (lastName.Length>length) // we only want first names
                    {
                        // When the name is too long, it is cut just after the first letter
                        // following the last space. For example, "Anna Maria Smith" becomes "Anna
                        // Maria S", which fits a width of 12; with a width of 10 the next step
                        // cuts it to "Anna Maria".
                        int i = lastName.LastIndexOf(' ');
                        if (i > 0)
                            lastName=lastName.Substring(0, i+2);
                    }
                    if (lastName.Length>length) 
                        lastName=lastName.Substring(0, length); // we truncate

                    nameToShow = lastName;
                }
                finally
                {
                    // in case of empty name, return competitorScbName
                    if (String.IsNullOrEmpty(nameToShow))
                    {
                        // This finally block also runs when the inner code throws. An empty name
                        // becomes the lane's CompetitorScbName, and if that is null, a single
                        // space is used.
                        nameToShow=mvvmLane.CompetitorScbName.Value;
                    }
                    // in case of null name, return " "
                    if (nameToShow == null)
                    {
                        nameToShow = " ";
                    }

                    // The whole string is reversed only when conversion is enabled and its first
                    // character is right-to-left.
                    if (Param.AllowRTLConversion && !String.IsNullOrEmpty(nameToShow) && IsRTL(nameToShow[0]))
                        nameToShow = Reverse(nameToShow); // RTL name required for SCB

                }

                retCode++;
                return nameToShow;
            }
            catch (Exception e) { Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, retCode, e.Message); }
            // Any exception is logged and produces an empty name.
            return "";
        }
    }
}
