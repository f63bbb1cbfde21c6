/*
 * Turns scoreboard commands and race events into scoreboard state changes, link switching, serial
 * port setup and messages sent over the socket. OnSCBCommand either runs a one-shot action (test
 * pattern stop, lane presentation, podium) or stores the command as IOState, stops the paging loop
 * and switches the link. OnRaceEvent does nothing while ActivateAtStartup is 0. Otherwise it
 * handles meet, official-result, start and pool-test events. Any event that reaches the end
 * without returning early, and that carries a heat, also updates running time and sends a live
 * event.
 */
using SyreDor.Class;
using SyreDor.Interfaces;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Reflection;
using System.Windows;
using SyreDor.ExtensionMethod;
using System.Diagnostics;
using DradeZa.Drc;
using DradeZa.Drc.Data;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.BaseView;
using System.Net.NetworkInformation;

namespace SyreDor.IOs
{
    internal partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
        // ************************************************
        protected void OnSCBCommand(IOData iodata)
        {
            // Set to a value per state branch so the exception log shows which branch was running;
            // it stays 0 for REFRESH and the one-shot commands.
            int step = 0;
            try
            {
                // REFRESH does not change state: it loads the heat that matches the current state
                // (the results heat in RESULTS, the online heat otherwise) and replays IOState
                // through this method. The replay reaches the else branch, because that branch
                // never stores REFRESH as IOState.
                if ((IODSCommand)iodata.Subtype == IODSCommand.REFRESH)
                {
                    iodata.Heat = IOState == IODSCommand.RESULTS ? GetResultsHeat() : GetOnlineHeat();
                    iodata.Subtype = IOState;
                    OnSCBCommand(iodata);
                }
                else if ((IODSCommand)iodata.Subtype == IODSCommand.StopTestPattern)
                {
                    // This command and the two below perform an action only and leave IOState
                    // unchanged.
                    TestPatternStop();                    
                }
                else if ((IODSCommand)iodata.Subtype == IODSCommand.LanePresentation)
                {
                    SendLanePresentation(iodata);
                }
                else if ((IODSCommand)iodata.Subtype == IODSCommand.Podium)
                {
                    SendPodium(iodata);
                }
                else
                {
                    // Every other subtype, including values not handled in the switch, becomes the
                    // stored state.
                    IOState = (IODSCommand)iodata.Subtype;

                    switch (IOState)
                    {
                        case IODSCommand.ON:
                            step = 10;
                            // Each handled state stops the paging loop before passing its integer
                            // value to SetLinkOn.
                            m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                            SetLinkOn((int)IOState);
                            break;
                        case IODSCommand.OFF:
                            m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                            SetLinkOn((int)IOState);
                            step = 20;
                            break;
                        case IODSCommand.RESULTS:
                            step = 30;
                            m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                            SetLinkOn((int)IOState);
                            break;
                        case IODSCommand.SUMMARY:
                            step = 40;
                            m_IOPaging.Command(IOPaging.LoopCommand.Stop);
                            SetLinkOn((int)IOState);
                            break;
                        // Other states are stored, but the link and the paging loop are left as
                        // they are.
                        default:
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with the step reached and not rethrown, so the caller
                // carries on.
                Misc.LogException(GetType().Name, MethodBase.GetCurrentMethod().Name, step, ex.Message, EventLogEntryType.Error);
            }
        }

        // ************************************************
        protected void OnRaceEvent(IOData iodata)
        {
            // A value of 0 switches off all race event handling for this IO, including the live
            // event at the end.
            if (Parent.ActivateAtStartup.Value == 0)
            {
                return;
            }

            switch ((IODSRaceEvent)iodata.Subtype)
            {
                case IODSRaceEvent.MeetOpened:
                    // Routing and serial settings are set up again on every meet open, before the
                    // IO is reactivated if it is active.
                    Parent.MyIOSCB.InitSerialPortRouting();
                    Parent.MyIOSCB.SetSerialPortSettings();
                    
                    if (IsIOActive.Value)
                    {
                        SetActive(true);
                    }
                    break;

                case IODSRaceEvent.MeetClosed:
                    Parent.MyIOSCB.CloseSerial();
                    break;

                case IODSRaceEvent.Official:
                    // Without a heat nothing is sent, and the return below skips the running-time
                    // and live-event block in either case.
                    if (iodata.Heat is not null)
                    {
                        SITBMsg_HeatOfficial msgHeatOfficial = new();
                        msgHeatOfficial.EvHeader = ConstructEventHeader(iodata.Heat);
                        msgHeatOfficial.HeatHeader = ConstructHeatHeader(iodata.Heat);
                        msgHeatOfficial.Lanes = ConstructLanes(iodata.Heat, true);

                        SendMessageToSocket(msgHeatOfficial);

                        // Only the default Mode moves to RESULTS, and it does so by direct
                        // assignment, without stopping paging or calling SetLinkOn.
                        if (Mode == default(SITB_Mode))
                        {
                            IOState = IODSCommand.RESULTS;
                        }
                    }
                    return;

                case IODSRaceEvent.WaitingForStart:
                    // With no hold time, waiting for the next start ends the results display at
                    // once.
                    if (Param.ResultsHoldTime.Equals(0) && (IOState == IODSCommand.RESULTS))
                    {
                        SwitchSCBOnAfterStart(0, 0, null, this);
                    }
                    return;

                case IODSRaceEvent.StartPulseReceived:
                    if (Param.ResultsHoldTime > 0)
                    {
                        // The pending switch is removed before a new one is queued, so a second
                        // start pulse restarts the delay instead of adding a second switch. For
                        // example, ResultsHoldTime 5 gives a 5000 delay.
                        DrcApp.Remove(new StNetTask(SwitchSCBOnAfterStart));

                        // Delay of the display of the next scb heat to the end the result hold time
                        DrcApp.Timer(new StNetTask(SwitchSCBOnAfterStart), 0, 0, null, (long)(Param.ResultsHoldTime * 1000), 0, (DrcCmd)256);
                    }
                    break;

                case IODSRaceEvent.TestPoolEvent:
                    // Pool test events with a negative lane are ignored.
                    if (iodata.Lane >= 0)
                    {
                        SITB_PoolTest ptest = new();
                        ptest.Total = iodata.PulseSeqId.ToString();
                        ptest.Ln = iodata.Lane.ToString();

                        if (iodata.Obj is MvvmExtCstPoolEventsOnePulse pulse)
                        {
                            // PadLeft(1) gives an empty side string one space, so Substring(0, 1)
                            // cannot throw. Otherwise only the first character of the side is
                            // kept.
                            ptest.Side = pulse.HaSide.Value.ToString().PadLeft(1).Substring(0, 1);
                            ptest.Time = pulse.TimeOfPulse.Value.AQFormated();
                        }
                        else
                        {
                            ptest.Side = string.Empty;
                        }

                        // Each contact is mapped to a short code. Start also clears the total and
                        // lane fields. Any other contact returns without sending anything, which
                        // also skips the live event.
                        switch (iodata.Contact)
                        {
                            case Contact.TouchPad:
                                ptest.Contact = "T";
                                break;
                            case Contact.Platform:
                                ptest.Contact = "P";
                                break;
                            case Contact.B1:
                                ptest.Contact = "B1";
                                break;
                            case Contact.B2:
                                ptest.Contact = "B2";
                                break;
                            case Contact.B3:
                                ptest.Contact = "B3";
                                break;
                            case Contact.Start:
                                ptest.Contact = "S";
                                ptest.Total = string.Empty;
                                ptest.Ln = string.Empty;
                                break;
                            default:
                                return;
                        }

                        SendMessageToSocket(ptest);
                    }
                    break;

                case IODSRaceEvent.RaceIdle:
                case IODSRaceEvent.WaitingForSplit:
                case IODSRaceEvent.WaitingForFinish:
                case IODSRaceEvent.LaneStatusChanged:
                default:
                    break;
            }

            // Only events that used break above reach this point.
            if (iodata.Heat is not null)
            {
                DealWithRunningTime(iodata);

                ConstructAndSendLiveEvent(iodata, false, -1);
            }
        }
    }
}
