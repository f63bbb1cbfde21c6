/*
 * Turns race timing events into scoreboard messages, sends them over a socket, and handles the
 * operator commands for the scoreboard link. Timing events arrive as IOData, and
 * ConstructAndSendLiveEvent maps the event subtype and the pulse contact type to short Kind and
 * Type codes. Every message built here leaves through SendMessageToSocket, which checks the
 * socket, the ActivateAtStartup setting and the main/backup switch before sending. Lane
 * presentation and podium messages are built from a heat's lane results after
 * RefreshCompetitorsNames; relay lanes carry a team name and one swimmer per leg. A test pattern
 * loop reschedules itself on DrcApp timers until TestPatternStop clears TestIsRunning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using FTD2XX_NET;
using Microsoft.CSharp.RuntimeBinder;
using SyreDor.Class;
using SyreDor.ExtensionMethod;
using SyreDor.Interfaces;
using SyreDor.ViewModels;
using SyreDor.Views;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.Class;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor
{
	namespace IOs
	{
		internal partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
		{
			public void RecoverRunningTime(StTime newStartTime)
			{
				// The rolling time is put into the running state first, then restarted counting up
				// from the absolute time newStartTime.
				this.RollingTime.NewState(TfRtNewState.RuningTime);
				this.RollingTime.NewRollingTime(TfRtStartMode.FromAbsolute, TfRtCountDirection.CountUp, newStartTime, false, new StTime(2, "0.1"), 1, new TfOutputID[0]);
			}

			void ConstructAndSendLiveEvent(IOData iodata, bool fClear = false, int lap = -1)
			{
				// The pulse is looked up before the state check and may be null; later steps that
				// read it are guarded by a null test on eventPulse.
				MvvmExtCstPoolEventsOnePulse eventPulse = iodata.Heat.MyTimingEvent.GetPulse(iodata.PulseSeqId);

				// No message of any kind is sent unless the link state is ON.
				if (IOState != IODSCommand.ON)
				{
					return;
				}

				SITBMsg_LiveEvent live = new SITBMsg_LiveEvent
				{
					EventNumber = iodata.Heat.GetRaceParent().RaceId.Value,
					HeatNumber = iodata.Heat.HeatStr
				};
				int HeadID;
				// HeadID is only set when the heat's HeatId parameter parses as an integer;
				// otherwise the message keeps its default value.
				if (Int32.TryParse(iodata.Heat.Params[HeatParams.HeatId.ToString()].str.Value, out HeadID))
				{
					live.HeadID = HeadID;
				}

				// The lane comes from the IOData first and is overwritten by the pulse's own lane
				// when a pulse exists.
				live.Ln = iodata.Lane;
				if (eventPulse != null)
				{
					live.Time = eventPulse.NetTime.Value.AQFormated().Trim();
					live.Lap = eventPulse.Lap.Value;
					live.Ln = eventPulse.Lane.Value;
					if (!String.IsNullOrEmpty(eventPulse.Distance.Value))
					{
						live.Dist = eventPulse.Distance.Value;
					}
				}

				live.Rk = iodata.Rank.ToString();
				// The key stays 0 when the pulse is not among the times recorded for its lap. For
				// button contacts B1 to B3, a zero key reports "B" instead of the button number.
				UInt64 key = 0;

				MvvmExtCstCompOneLane lc = iodata.Heat.GetLane(iodata.Lane);

				if (lc != null && eventPulse != null)
				{
					// Searches the lap's recorded time entries for the one whose item equals the
					// pulse sequence id, which links the pulse to a stored result.
					MvvmSimpleObsItem<uint> pulseInResult = lc.GetLap(eventPulse.Lap.Value).Time.FirstOrDefault((MvvmSimpleObsItem<uint> t) => t.Item.Value == eventPulse.SeqID.Value);

					if (pulseInResult != null)
					{
						key = pulseInResult.ObjectInfo.BinKey;
					}

					// The lap time and the current relay swimmer are filled in only for pulses
					// flagged as official times.
					if (eventPulse.IsOfficialTime.Value)  // construct LapTime
					{
						live.LT = lc.GetLastLapTime()?.AQFormated().Trim();
						if (iodata.Heat.LapsInfo.IsRaceRelay)
						{
							// The index is asked for lap + 1, so a pulse on lap 2 looks up the
							// competitor for lap 3; only a positive index is used. The
							// competitor's SCBName1 is preferred over Name when it is not empty.
							int cmpIndex = lc.DetermineRelayCompetitorIndex(eventPulse.Lap.Value + 1);
							if (cmpIndex > 0)
							{
								MvvmExtCstCompetitor competitor = lc.GetCompetitor(cmpIndex);
								if (competitor != null)
								{
									if (!String.IsNullOrEmpty(competitor.SCBName1.Value))
									{
										live.CurrentRelaySwimmer = competitor.SCBName1.Value;
									}
									else
									{
										live.CurrentRelaySwimmer = competitor.Name.Value;
									}
								}
							}
						}
					}

					// Sets a default Type from the contact. For example, B2 with a recorded key
					// gives "2" and without one gives "B"; a touch pad gives "T"; a backup gives
					// "B". Other contacts leave Type unset, and the subtype switch below may
					// override any of these.
					switch (eventPulse.ContactType.Value)
					{
						case Contact.B1:
							if (key!=0)
								live.Type = "1";
							else
								live.Type = "B";
							break;
						case Contact.B2:
							if (key!=0)
								live.Type = "2";
							else
								live.Type = "B";
							break;
						case Contact.B3:
							if (key!=0)
								live.Type = "3";
							else
								live.Type = "B";
							break;
						case Contact.TouchPad:
							live.Type = "T";
							break;
						case Contact.Backup:
							live.Type = "B";
							break;
					}
				}

				// The event subtype sets Kind and may override Type, Time, Lap and Rk; some
				// subtypes return without sending anything.
				switch (iodata.Subtype)
				{
					case IODSRaceEvent.Started:
						live.Kind = "I";
						break;
					case IODSRaceEvent.Finished:
						live.Kind = "F";
						break;

					// A start pulse sends a separate start message stamped with the time of the
					// pulse, with Type "M" when the pulse is not real, and sends no live message.
					case IODSRaceEvent.StartPulseReceived:
						if (eventPulse.ContactType.Value != Contact.Start)
							return;
						SITBMsg_Start s = new SITBMsg_Start();
						s.TS = eventPulse.TimeOfPulse.Value.AQFormated().Trim();
						s.Type = "S";
						if (!eventPulse.RealPulse.Value)
							s.Type = "M";
						SendMessageToSocket(s);
						return;
					case IODSRaceEvent.LapMinusOne:
						live.Kind = "-";
						live.Type = "D";
						// Picks the last lap that has an official time pulse. With none, the time
						// and rank are blanked and the lap is 0; on lap 0 only the time is
						// blanked.
						MvvmExtCstCompOneLap lapPrevious = lc.Laps.LastOrDefault((MvvmExtCstCompOneLap L) => L.OfficialTimePulse != null);
						if (lapPrevious == null)
						{
							live.Time = "";
							live.Lap = 0;
							live.Rk = "";
						}
						else
						{
							if (lapPrevious.Lap.Value > 0)
							{
								live.Time = lapPrevious.OfficialTimePulse.NetTimeStr.Value.Trim();
								live.Lap = lapPrevious.Lap.Value;
								live.Rk = lapPrevious.Rank.Value.ToString();
							}
							else
							{
								live.Time = "";
								live.Lap = lapPrevious.Lap.Value;
								live.Rk = lapPrevious.Rank.Value.ToString();
							}
						}
						break;
					// Reports the lane's current lap with an empty time.
					case IODSRaceEvent.LapPlusOne:
						live.Kind = "+";
						live.Type = "I";
						live.Time = "";
						live.Lap = lc.CurrentLap.Value;
						break;

					// Type is "T" when the race starts in the water, otherwise "P"; the time is
					// formatted as a delta and the rank is blanked.
					case IODSRaceEvent.ReactionTimeAtStart:
						live.Kind = "R";
						live.Type = "P";
						if (iodata.Heat != null && iodata.Heat.GetRaceParent().IsStartInWater)
							live.Type = "T";
						live.Lap = 0;
						live.Rk = "";
						live.Time = eventPulse.NetTime.Value.AQDeltaFormated().Trim();
						break;
					case IODSRaceEvent.DeltaRelayTime:
						live.Kind = "T";
						live.Rk = "";
						live.Type = "";
						live.Time = eventPulse.NetTime.Value.AQDeltaFormated().Trim();
						break;
					case IODSRaceEvent.ButtonTime:
						// Kind is "F" when the pulse lap equals the heat's lap count and "I"
						// otherwise; in an 8-lap race a lap 8 pulse gives "F" and lap 5 gives "I".
						live.Kind = eventPulse.Lap.Value == iodata.Heat.LapsInfo.GetNbOfLaps(HASide.None) ? "F" : "I";
						live.Type = "B";
						switch (eventPulse.ContactType.Value)
						{
							case Contact.B1:
								live.Type = "1";
								break;
							case Contact.B2:
								live.Type = "2";
								break;
							case Contact.B3:
								live.Type = "3";
								break;
						}
						break;
					// For button contacts, Type is changed only when a key was found, so otherwise
					// it keeps the value set by the contact switch above.
					case IODSRaceEvent.EditedTimeChange:
						live.Kind = eventPulse.Lap.Value == iodata.Heat.LapsInfo.GetNbOfLaps(HASide.None) ? "F" : "I";
						switch (eventPulse.ContactType.Value)
						{
							case Contact.B1:
								if (key != 0)
									live.Type = "1";
								break;
							case Contact.B2:
								if (key != 0)
									live.Type = "2";
								break;
							case Contact.B3:
								if (key != 0)
									live.Type = "3";
								break;
							// A platform contact on lap 0 is reported as a reaction ("R") with no
							// rank; on any other lap it is reported as "T". Both use a
							// delta-formatted time.
							case Contact.Platform:
								if (eventPulse.Lap.Value == 0)
								{
									live.Kind = "R";
									live.Rk = "";
								}
								else
									live.Kind = "T";
								live.Time = eventPulse.NetTime.Value.AQDeltaFormated().Trim();
								break;
							// A touch pad pulse that is not armed is reported with Type "I"
							// instead of "T".
							case Contact.TouchPad:
								live.Type = "T";
								if (!eventPulse.Armed.Value)
									live.Type = "I";
								break;
							case Contact.Backup:
								live.Type = "B";
								break;

						}
						break;
					// These race states produce no live message.
					case IODSRaceEvent.RaceIdle:
					case IODSRaceEvent.WaitingForStart:
					case IODSRaceEvent.WaitingForSplit:
					case IODSRaceEvent.WaitingForFinish:
					case IODSRaceEvent.Official:
					case IODSRaceEvent.Unfinished:
					case IODSRaceEvent.MeetOpened:
					case IODSRaceEvent.MeetClosed:
						return;

					case IODSRaceEvent.LaneStatusChanged:
						// A status id of 0 sends an empty status; any other id sends its
						// abbreviation.
						if (lc.StatusId.Value == 0)
							live.Stat = "";
						else
							live.Stat = lc.StatusDescAbbrev.Value;
						live.Kind = "S";
						break;

					default:
						return;
				}

				// Runs after the subtype mapping, so a backup pulse that is not real always ends
				// up with Type "M", whatever was set before.
				if (eventPulse != null && !eventPulse.RealPulse.Value && eventPulse.ContactType.Value == Contact.Backup)
				{
					live.Type = "M";
				}
				SendMessageToSocket(live);
			}
			/// <summary>
			/// Its signature fits the DrcApp task callback shape. Unless the link is OFF, it clears
			/// the screen and turns the link on.
			/// </summary>
			void SwitchSCBOnAfterStart(long p1, long p2, object obj, object sender)
			{
				if (IOState != IODSCommand.OFF)
				{
					ClearScreen();
					SetLinkOn(1);
				}
			}

			/// <summary>
			/// Reverses each maximal run of characters that IsRTL flags and leaves every other
			/// character where it is. For input a,X,Y,b with X and Y flagged, the output is
			/// a,Y,X,b.
			/// </summary>
			private string RearrangeForRTL(string source)
			{
				string reoderedResult = string.Empty;
				StringBuilder stringBuilder = new StringBuilder();
				foreach (Char ch in source)
				{
					if (IsRTL(ch))
						reoderedResult += ch;
					else
					{
						if (reoderedResult != string.Empty)
							stringBuilder.Append(Reverse(reoderedResult));
						stringBuilder.Append(ch);
						reoderedResult = string.Empty;
					}
				}
				// Flushes a flagged run that reaches the end of the string, which the loop above
				// would otherwise drop.
				if (reoderedResult != string.Empty)
					stringBuilder.Append(Reverse(reoderedResult));
				return stringBuilder.ToString();
			}

			private string Reverse(string source)
			{
				return new string(source.ToCharArray().Reverse().ToArray());
			}

			/// <summary>
			/// Tests the character code against fixed ranges. Codes below 1470 or above 68479 give
			/// false. Code 8207 gives true, and every other code from 2143 to 64284 gives false.
			/// </summary>
			bool IsRTL(char prm)
			{
				int unicode = (int)prm;
				int result = 0;
				if (unicode >= 1470 && unicode <= 68479)
				{
					if (unicode <= 2142)
					{
						// The listed single codes and the 1488 to 1514 range fall to the else
						// branch below and return true; the same pattern holds for the codes
						// listed in the next else-if.
						if (unicode != 1470 && unicode != 1472 && unicode != 1475 && unicode != 1478 && (1488 > unicode || unicode > 1514))
						{
							if (1520 <= unicode && unicode <= 1524)
							{
								result = 1;
							}
							else if (unicode != 1544 && unicode != 1547 && unicode != 1549 && unicode != 1563 && (1566 > unicode || unicode > 1610))
							{
								if (1645 <= unicode && unicode <= 1647)
								{
									result = 1;
								}
								else if (1649 <= unicode && unicode <= 1749)
								{
									result = 1;
								}
								else if (1765 <= unicode && unicode <= 1766)
								{
									result = 1;
								}
								else if (1774 <= unicode && unicode <= 1775)
								{
									result = 1;
								}
								else if (1786 <= unicode && unicode <= 1805)
								{
									result = 1;
								}
								else if (unicode == 1808)
								{
									result = 1;
								}
								else if (1810 <= unicode && unicode <= 1839)
								{
									result = 1;
								}
								else if (1869 <= unicode && unicode <= 1957)
								{
									result = 1;
								}
								else if (unicode == 1969)
								{
									result = 1;
								}
								else if (1984 <= unicode && unicode <= 2026)
								{
									result = 1;
								}
								else if (2036 <= unicode && unicode <= 2037)
								{
									result = 1;
								}
								else if (unicode == 2042)
								{
									result = 1;
								}
								else if (2048 <= unicode && unicode <= 2069)
								{
									result = 1;
								}
								else if (unicode == 2074)
								{
									result = 1;
								}
								else if (unicode == 2084)
								{
									result = 1;
								}
								else if (unicode == 2088)
								{
									result = 1;
								}
								else if (2096 <= unicode && unicode <= 2110)
								{
									result = 1;
								}
								else if (2112 <= unicode && unicode <= 2136)
								{
									result = 1;
								}
								else if (unicode == 2142)
								{
									result = 1;
								}
							}
							else
							{
								result = 1;
							}
						}
						else
						{
							result = 1;
						}
					}
					else if (unicode != 8207)
					{
						// Above 64284, only the listed codes and ranges return true; any code in a
						// gap between them stays false.
						if (unicode >= 64285)
						{
							if (unicode == 64285)
							{
								result = 1;
							}
							else if (64287 <= unicode && unicode <= 64296)
							{
								result = 1;
							}
							else if (64298 <= unicode && unicode <= 64310)
							{
								result = 1;
							}
							else if (64312 <= unicode && unicode <= 64316)
							{
								result = 1;
							}
							else if (unicode == 64318)
							{
								result = 1;
							}
							else if (64320 <= unicode && unicode <= 64321)
							{
								result = 1;
							}
							else if (64323 <= unicode && unicode <= 64324)
							{
								result = 1;
							}
							else if (64326 <= unicode && unicode <= 64449)
							{
								result = 1;
							}
							else if (64467 <= unicode && unicode <= 64829)
							{
								result = 1;
							}
							else if (64848 <= unicode && unicode <= 64911)
							{
								result = 1;
							}
							else if (64914 <= unicode && unicode <= 64967)
							{
								result = 1;
							}
							else if (65008 <= unicode && unicode <= 65020)
							{
								result = 1;
							}
							else if (65136 <= unicode && unicode <= 65140)
							{
								result = 1;
							}
							else if (65142 <= unicode && unicode <= 65276)
							{
								result = 1;
							}
							else if (67584 <= unicode && unicode <= 67589)
							{
								result = 1;
							}
							else if (unicode == 67592)
							{
								result = 1;
							}
							else if (67594 <= unicode && unicode <= 67637)
							{
								result = 1;
							}
							else if (67639 <= unicode && unicode <= 67640)
							{
								result = 1;
							}
							else if (unicode == 67644)
							{
								result = 1;
							}
							else if (67647 <= unicode && unicode <= 67669)
							{
								result = 1;
							}
							else if (67671 <= unicode && unicode <= 67679)
							{
								result = 1;
							}
							else if (67840 <= unicode && unicode <= 67867)
							{
								result = 1;
							}
							else if (67872 <= unicode && unicode <= 67897)
							{
								result = 1;
							}
							else if (unicode == 67903)
							{
								result = 1;
							}
							else if (unicode == 68096)
							{
								result = 1;
							}
							else if (68112 <= unicode && unicode <= 68115)
							{
								result = 1;
							}
							else if (68117 <= unicode && unicode <= 68119)
							{
								result = 1;
							}
							else if (68121 <= unicode && unicode <= 68147)
							{
								result = 1;
							}
							else if (68160 <= unicode && unicode <= 68167)
							{
								result = 1;
							}
							else if (68176 <= unicode && unicode <= 68184)
							{
								result = 1;
							}
							else if (68192 <= unicode && unicode <= 68223)
							{
								result = 1;
							}
							else if (68352 <= unicode && unicode <= 68405)
							{
								result = 1;
							}
							else if (68416 <= unicode && unicode <= 68437)
							{
								result = 1;
							}
							else if (68440 <= unicode && unicode <= 68466)
							{
								result = 1;
							}
							else if (68472 <= unicode && unicode <= 68479)
							{
								result = 1;
							}
						}
					}
					else
					{
						result = 1;
					}
				}
				return result > 0;
			}

			void SendMessageToSocket(SITB_MsgBase msg)
			{
				// Nothing is sent without a socket or when ActivateAtStartup is 0.
				if (m_Socket == null)
					return;

				if (Parent.ActivateAtStartup.Value == 0)
					return;

				bool doIt = false;

				// Keep-alive and schedule requests pass whatever the switch position. Every other
				// message passes only when MainBackupSwitchPos is true.
				if ((msg as SITBMsg_KeepAlive != null) || (msg as SITBMsg_AskSchedule != null))
				{
					doIt = true;
				}

				if (StTimerShell.NewTimer.MainBackupSwitchPos == true)
				{
					doIt = doIt || true;
				}

				if (doIt)
				{
					// The message is built once. The same bytes are decoded as UTF-8 for the SCB
					// debug log, when that category is visible, and are then written to the
					// socket.
					var msgBuild = msg.BuildMsg();
					if(Class.AQDebug.ShouldBeVisible(DebugCategory.SCB))
					{
						Class.AQDebugAccess.Instance.DebugMessage(Class.DebugCategory.SCB, "SITB SEND {0}", Encoding.UTF8.GetString(msgBuild.ToArray()));
					}

					m_Socket.Send(0, msgBuild.ToArray());
				}
			}


			public void TestPatternStart(int idPattern = 0)
			{
				// The link is turned on and the flag set before the first step, because
				// TestPatternSend stops rescheduling once TestIsRunning is false.
				SetLinkOn(1);
				TestIsRunning = true;

				TestPatternSend();
			}
			public void TestPatternStop()
			{
				// The screen is cleared only if a test was running, but the pending timer task is
				// removed in either case.
				if (TestIsRunning)
				{
					TestIsRunning = false;
					ClearScreen();
				}
				DrcApp.Remove(new StNetTask(TestPatternSend));
			}

			void TestPatternSend(long cmd = 0, long par = 0, object data = null, object sender = null)
			{
				// The pattern index advances before the running check, so a last call after
				// stopping still moves it on by one.
				CurrentTestPattern = TestPatternSend(CurrentTestPattern);

				if (!TestIsRunning)
					return;

				// A step duration of 0 falls back to 3000.
				if (LoopStepDuration == 0)
				{
					LoopStepDuration = 3000;
				}

				// The pending task is removed before a new timer is added, so at most one pattern
				// step is scheduled at a time.
				DrcApp.Remove(new StNetTask(TestPatternSend));
				DrcApp.Timer(new StNetTask(this.TestPatternSend), 0, 0, null, LoopStepDuration);

				AQDebugAccess.Instance.DebugMessage(DebugCategory.TimerAt, "**** TIMERAT : " + this.GetType() + " " + MethodBase.GetCurrentMethod().Name);
			}

			/// <summary>
			/// Cycles the index through 1, 2, 3, 4 and then back to 0: an input of 4 returns 0, and
			/// 0 returns 1.
			/// </summary>
			public int TestPatternSend(int idPattern)
			{
				idPattern += 1;

				if (idPattern > 4)
					return 0;

				return idPattern;
			}

			void CallLanePresentation()
			{
				var popup = new SCBLanePresentationView();

				// The popup is owned by the TimingView window only when that view is registered.
				// Its view model gets the online heat.
				StUserControl uc = Misc.GetFromDictionnary("TimingView") as StUserControl;
				if (uc != null)
				{
					popup.Owner = Window.GetWindow(uc);
				}

				(popup.DataContext as SCBLanePresentationViewModel).MyHeat = GetOnlineHeat();
				Class.AQPopupsAccess.Instance.CreateMyPopup(popup, this, "PopupCommand");

			}

			/// <summary>
			/// Sends one lane's presentation. It returns quietly when the IOData, the heat or a
			/// matching lane result is missing; exceptions are logged and not rethrown.
			/// </summary>
			void SendLanePresentation(IOData iodata)
			{
				try
				{
					if (iodata == null || iodata.Heat == null)
					{
						return;
					}


					MvvmExtCstCompOneLane lc = iodata.Heat.LaneResults.FirstOrDefault((MvvmExtCstCompOneLane l) => l.Lane.Value == iodata.Lane);
					if (lc == null)
					{
						return;
					}

					RefreshCompetitorsNames();
					SITBMsg_LanePresentation msg = new SITBMsg_LanePresentation();
					msg.EvHeader = ConstructEventHeader(iodata.Heat);
					msg.HeatHeader = ConstructHeatHeader(iodata.Heat);

					LaneElem le = new LaneElem();

					le.Ln = lc.Lane.Value;
					le.Name = lc.CompetitorName.Value;
					le.ScbName = lc.CompetitorScbName.Value;
					le.Nat = lc.CompetitorNation.Value;
					le.Club = lc.CompetitorClub.Value;
					le.Cat = lc.CompetitorCategory.Value;
					le.Hcp = lc.LHandicap.Value;
					le.Born = lc.CompetitorBirthYear.Value;
					le.Time = lc.FinishTimeStr.Trim();
					// A status abbreviation is included only when the competitor's status is not
					// OK.
					if (lc.GetCompetitorStatus() != CompetitorStatus.OK)
						le.Stat = lc.StatusDescAbbrev.Value;
					// For relays with more than one leg, the team name replaces both names. The
					// swimmer list always has one entry per leg, with "" for a missing competitor:
					// 4 legs with leg 3 missing give [n1, n2, "", n4].
					int nbRelays = iodata.Heat.GetRaceParent().DistanceInfo.NbOfRelays.Value;
					if (nbRelays > 1)
					{
						le.Name = lc.TeamName.Value;
						le.ScbName = lc.TeamName.Value;
						le.Swimmers = new List<string>();

						for (int indexRelay = 1; indexRelay <= nbRelays; indexRelay++)
						{
							MvvmExtCstCompetitor comp = (lc as MvvmExtCstCompOneLane).GetCompetitor(indexRelay);
							if (comp != null)
							{
								le.Swimmers.Add(comp.Name.Value);
							}
							else
								le.Swimmers.Add("");
						}
					}


					msg.Lane = le;

					SendMessageToSocket(msg);
				}
				catch (Exception ex)
				{
					Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message.ToString(), System.Diagnostics.EventLogEntryType.Error);
				}
			}

			void CallPodium()
			{
				// Uses the results heat. Without one, no popup is opened.
				MvvmExtCstCompOneHeat heat = GetResultsHeat();
				if (heat == null)
					return;

				var popup = new SCBPodiumView();


				StUserControl uc = Misc.GetFromDictionnary("TimingView") as StUserControl;
				if (uc != null)
				{
					popup.Owner = Window.GetWindow(uc);
				}

				(popup.DataContext as SCBPodiumViewModel).MyHeat = heat;

				Class.AQPopupsAccess.Instance.CreateMyPopup(popup, this, "PopupCommand");

			}

			/// <summary>
			/// Sends the podium lanes in the order that PodiumInfo lists them. VisibleRanks is
			/// filled in parallel with Lanes, one rank per lane, and exceptions are logged and not
			/// rethrown.
			/// </summary>
			void SendPodium(IOData iodata)
			{
				try
				{
					if (iodata == null || iodata.Heat == null)
					{
						return;
					}

					RefreshCompetitorsNames();
					PodiumInfo pi = iodata.Obj as PodiumInfo;
					var lanes = pi.lanes;
					if (lanes == null)
						return;



					SITBMsg_Podium ptb = new SITBMsg_Podium();
					ptb.EvHeader = ConstructEventHeader(iodata.Heat);
					ptb.HeatHeader = ConstructHeatHeader(iodata.Heat);
					ptb.VisibleRanks = new List<int>();

					foreach (MvvmExtCstCompOneLane lc in lanes)
					{
						int rank = lc.Rank.Value;
						// In summary mode the shown rank comes from SummaryRank instead of Rank.
						if (pi.Mode == PodiumInfo.mode.UseSummaryRank)
						{
							rank = lc.SummaryRank.Value;
						}

						ptb.VisibleRanks.Add(rank);

						LaneElem le = new LaneElem();

						le.Ln = lc.Lane.Value;
						le.Name = lc.CompetitorName.Value;
						le.ScbName = lc.CompetitorScbName.Value;
						le.Nat = lc.CompetitorNation.Value;
						le.Club = lc.CompetitorClub.Value;
						le.Cat = lc.CompetitorCategory.Value;
						le.Hcp = lc.LHandicap.Value;
						le.Born = lc.CompetitorBirthYear.Value;
						le.Time = lc.FinishTimeStr.Trim();
						// The record note follows the heat Rank, even when summary ranks are
						// shown.
						if (lc.Rank.Value == 1)
						{
							le.Note = lc.RecordType.Value;
						}
						// A rank is shown only for competitors with OK status; the others show
						// their status abbreviation.
						if (lc.GetCompetitorStatus() == CompetitorStatus.OK)
							le.Rk = rank.ToString();
						else
							le.Stat = lc.StatusDescAbbrev.Value;
						// The relay handling matches the lane presentation: the team name replaces
						// the names, with one swimmer entry per leg and "" for a gap.
						int nbRelays = iodata.Heat.GetRaceParent().DistanceInfo.NbOfRelays.Value;
						if (nbRelays > 1)
						{
							le.Name = lc.TeamName.Value;
							le.ScbName = lc.TeamName.Value;
							le.Swimmers = new List<string>();

							for (int indexRelay = 1; indexRelay <= nbRelays; indexRelay++)
							{
								MvvmExtCstCompetitor comp = lc.GetCompetitor(indexRelay);
								if (comp != null)
								{
									le.Swimmers.Add(comp.Name.Value);
								}
								else
									le.Swimmers.Add("");
							}
						}
						ptb.Lanes.Add(le);
					}
					SendMessageToSocket(ptb);
				}
				catch (Exception ex)
				{
					Misc.LogException(GetType().ToString(), MethodBase.GetCurrentMethod().Name, 0, ex.Message.ToString(), System.Diagnostics.EventLogEntryType.Error);
				}
			}

			public void OnSendCommand(object o)
			{
				string s = o as string;

				AQDebugAccess.Instance.TimerLogMessage("Cmd VM:{0} M:{1} Prm:{2}", GetType().Name, MethodBase.GetCurrentMethod().Name, s);

				// The import queue is cleared before every command, including unrecognised
				// strings, which otherwise do nothing.
				RacesToImportQueue.Clear();
				switch (s)
				{
					// On, Off, SendResults and Summary map to SetLinkOn codes 1, 2, 3 and 4 in
					// that order.
					case "On":
						SetLinkOn(1);
						break;

					case "Off":
						SetLinkOn(2);
						break;

					case "SendResults":
						SetLinkOn(3);
						break;

					case "Summary":
						SetLinkOn(4);
						break;

					case "LanePresentation":
						CallLanePresentation();
						break;

					case "Podium":
						CallPodium();
						break;

					case "ResendHeat":
						// The heat resend is queued as a DrcApp task rather than run inline.
						DrcApp.Task(new StNetTask(TaskResendHeat));
						break;
					case "ImportSchedule":
						// Both schedule imports make the same call; only LastImportAll differs,
						// true for the full import and false for the schedule-only one.
						LastImportAll = true;
						ImportCompetition(DHImportOption.ImportOneMeet, "", "");
						break;
					case "ImportScheduleOnly":
						LastImportAll = false;
						ImportCompetition(DHImportOption.ImportOneMeet, "", "");
						break;
					case "RefreshStartList_Race":
						// The start list is refreshed only when the timetable view model is
						// registered and a race is selected in it.
						TimeTableViewModel p = Misc.GetFromDictionnary("TimeTableViewModel") as TimeTableViewModel;
						if (p != null)
						{
							if (p.SelectedRace.Value != null)
							{
								ImportStartList(DHImportOption.ImportOneRace, p.SelectedRace.Value, null);
							}
						}
						break;
				}

			}
		}
	}
}
