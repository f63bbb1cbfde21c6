/*
 * Reacts to running-time status events by driving a TfRollingTime clock through
 * StTimerShell.NewTimer. Resume and EnterRace rebuild the serial routing, settings and frame, and
 * replace the RollingTime instance. Most later events act on that instance and on
 * m_StartInputDict, so they expect one of those two events to have run first. Any exception is
 * logged with the step reached instead of propagating.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using SyreDor.Class;
using SyreDor.Interfaces;
using DradeZa.Drc;
using DradeZa.Quantum.Core;
using DradeZa.Quantum.UILib.BaseView;
using System;
using System.Collections.Concurrent;
using System.IO.Compression;
using System.IO.Ports;
using System.Reflection;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using Timer = System.Timers.Timer;
using System.Windows.Controls;
using System.Reflection.Emit;

namespace SyreDor.IOs
{
    partial class IOSCB_SITB : IO_Base, IODashBoard, IOPagingUser, IDHImport
    {
		protected void OnRTStatus(IOData iodata)
		{
			// step records which case was reached so the catch block can report it; Resume,
			// RestartRunningTime and StopRunningTime leave it at 0.
			int step = 0;
			try
			{
				IODSRunningTime data = (IODSRunningTime)iodata.Subtype;

				AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "OnRTStatusChanged:" + data.ToString() + iodata.InputId.ToString());

				switch (data)
				{
					case Class.IODSRunningTime.Resume:				//启动热号
						// The old clock is dropped before routing and frame are rebuilt, and a new
						// one is then bound to RollingTimeId.
						RollingTime = null;
						InitSerialPortRouting();

						SetSerialPortSettings();

						InitRollingTimeFrame();

						RollingTime = new TfRollingTime(StTimerShell.NewTimer, this.RollingTimeId);

						m_ShouldBePCDest = 1;		//PC遥控
						byte bOutput = m_ShouldBePCDest;
						// The output value is 1 only while IOState is ON; otherwise the clock is
						// armed with output 0.
						if (this.IOState != IODSCommand.ON)		//IODSCommand类重定义的类型
							bOutput = 0;
						// Without a heat start time, the new clock is created but not started.
						if (iodata.Heat != null && iodata.Heat.GetStartTime() != null)
						{
							RollingTime.NewRollingTime(TfRtStartMode.Immediate, TfRtCountDirection.CountUp, iodata.Heat.GetStartTime(),
							false, new StTime(2, "0.1"), bOutput);
						}
						break;

					case Class.IODSRunningTime.EnterRace: //入赛道
						step = 10;
						RollingTime = null;
						InitSerialPortRouting();

						SetSerialPortSettings();

						InitRollingTimeFrame();

						RollingTime = new TfRollingTime(StTimerShell.NewTimer, this.RollingTimeId);

						m_ShouldBePCDest = 1;        //PC遥控
						bOutput = m_ShouldBePCDest;
						if (this.IOState != IODSCommand.ON)     //IODSCommand类重定义的类型
							bOutput = 0;
						// Unlike Resume, the clock waits for an event and counts up from zero.
						RollingTime.NewRollingTime(TfRtStartMode.OnEvent, TfRtCountDirection.CountUp, new StTime(2, "0.00"),
						false, new StTime(2, "0.1"), bOutput);
						break;

					case Class.IODSRunningTime.SetReadyForStart: //计时准备
						step = 20;
						// Without an online heat, nothing is rearmed and the collected start
						// inputs are kept.
						if (GetOnlineHeat() == null)
							return;

						m_ShouldBePCDest = 1;        //PC遥控
						bOutput = m_ShouldBePCDest;
						if (this.IOState != IODSCommand.ON)     //IODSCommand类重定义的类型
							bOutput = 0;

						// Same arming as EnterRace, but with the fourth argument true and on the
						// existing RollingTime instance.
						RollingTime.NewRollingTime(TfRtStartMode.OnEvent, TfRtCountDirection.CountUp, new StTime(2, "0.00"),
							true, new StTime(2, "0.1"), bOutput);

						m_StartInputDict.Clear();

						// SetLinkOn(1) is sent only when IOState is ON and ResultsHoldTime is
						// zero.
						if ((this.IOState == IODSCommand.ON) && (Param.ResultsHoldTime.Equals(0)))
							SetLinkOn(1);

						break;

					case Class.IODSRunningTime.SetOneInputForRTStart:
						step = 30;
						if (!m_StartInputDict.ContainsKey(iodata.InputId))
						{
							m_StartInputDict.Add(iodata.InputId, iodata.InputId); //因同时会多次触发此命令，收集当前命令里的起跑信号
						}

						// The waits are cleared and every collected input is registered again, so
						// if inputs 3 and then 5 arrive, the second event leaves both 3 and 5
						// waiting.
						StTimerShell.NewTimer.ClearRtWaitInputs(RollingTimeId, (TfInputID)0xFF, (TfRtClearWaitInput)0xFF);
						foreach (var newInput in m_StartInputDict)
							RollingTime.NewState(TfRtNewState.WaitInputClear, newInput.Value);
						break;

					case Class.IODSRunningTime.UnsetReadyForStart:
						step = 40;
						StTimerShell.NewTimer.ClearRtWaitInputs(RollingTimeId, iodata.InputId, (TfRtClearWaitInput)0xFF);
						m_StartInputDict.Clear();
						break;

					case Class.IODSRunningTime.SetOneInputForRTStop: //第一名到达
						step = 50;
						// With RunningTimeHoldTime of 0 or less, stop and finish events leave the
						// clock untouched.
						if (Param.RunningTimeHoldTime > 0)
						{
							RollingTime.NewDestination(0, 0, iodata.InputId);      //STOP信号只接一路。去除1/4秒延迟
						}
						break;

					case Class.IODSRunningTime.PrepareForFinish:
						step = 60;
						if (Param.RunningTimeHoldTime > 0)
						{
							RollingTime.NewDestination(0, 0, iodata.InputId);      //开关量STOP信号只接一路。取消1/4秒延迟
						}
						break;

					case Class.IODSRunningTime.RestartRunningTime:
						//重新计时 取消残留的PrepareForStop等
						if (iodata.Heat != null && iodata.Heat.GetStartTime() != null)
						{
							RestartRunningTime(0, 0, null, null);
						}
						break;

					case Class.IODSRunningTime.StopRunningTime:
						//一组结束 取消残留的PrepareForStop等
						StopRunningTime(0, 0, null, null);
						break;
				}
			}
			catch (Exception ex)
			{
				// An invalid subtype cast or a failing timer call ends here, and the event is
				// dropped after logging.
				Misc.LogException(this.GetType().Name, MethodInfo.GetCurrentMethod().Name, step, ex.Message);
			}
		}
}
}
