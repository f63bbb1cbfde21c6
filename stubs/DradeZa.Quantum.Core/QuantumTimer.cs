// Stand-in for the maker's timing-device host DradeZa.Quantum.Core.QuantumTimer. It answers as a connected timer
// that is not a real one: started with keep-alive on, it reports itself alive at each keep-alive period once the
// program has set its communication port to one of the PC's ports; it keeps what the program reads back, and its day
// time is the PC's (moved by a synchronisation). Its rolling times tick at their period, to the PC and to the serial
// ports routed to them; a simulated input pulse comes back as the input's pulse event, starts the rolling times
// waiting on that input and gives them the destinations waiting on it, as a timer in simulation mode would. What is
// sent to the timer's serial ports is kept in SerialPortOutput; Log writes a daily file in the Log folder under the
// working directory. Events ending in UI are raised on the WPF dispatcher when one runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using DradeZa.Drc;

namespace DradeZa.Quantum.Core
{
    public class QuantumTimer
    {
        // One setting per input: the value for all inputs, overridden input by input.
        private sealed class PerInput<TKey, TValue>
        {
            private readonly Dictionary<TKey, TValue> m_One = new Dictionary<TKey, TValue>();
            private TValue m_All;

            public PerInput(TValue all) { m_All = all; }

            public TValue this[TKey key] { get { lock (m_One) return m_One.TryGetValue(key, out TValue v) ? v : m_All; } }

            public void SetAll(TValue value)
            {
                lock (m_One) { m_All = value; m_One.Clear(); }
            }

            public void Set(TValue value, IEnumerable<TKey> keys)
            {
                lock (m_One) foreach (TKey key in keys) m_One[key] = value;
            }
        }

        private readonly string m_AppName;
        private readonly bool m_WpfLoaded;
        private Timer m_KeepAlive;
        private long m_DayTimeOffset1mus;
        private readonly PerInput<TfInputID, bool> m_Armed = new PerInput<TfInputID, bool>(false);
        private readonly PerInput<TfInputID, bool> m_Enabled = new PerInput<TfInputID, bool>(true);
        private readonly PerInput<TfTsInputID, bool> m_TsEnabled = new PerInput<TfTsInputID, bool>(true);
        private readonly Dictionary<TfSerialPortID, TfSerialParameter> m_SerialParameters = new Dictionary<TfSerialPortID, TfSerialParameter>();
        private readonly Dictionary<TfRollTimeID, RollingTimeChannel> m_RollingTimes = new Dictionary<TfRollTimeID, RollingTimeChannel>();
        private readonly Dictionary<TfRollTimeID, Dictionary<TfRedirectRTSerialPortID, string>> m_SerialRoutes = new Dictionary<TfRollTimeID, Dictionary<TfRedirectRTSerialPortID, string>>();
        // Keeps the reports of the rolling times in the order their values were taken.
        private readonly object m_ReportLock = new object();
        private TfCommType m_CommType;
        private string m_PortName = "";
        private bool m_PortIsPc;
        private PcSerialPortSpeed m_PortSpeed = PcSerialPortSpeed.Bauds115200;
        private readonly object m_LogLock = new object();
        private int m_MaxDaysLogged;
        private DateTime m_LogDay;
        private readonly object m_SynchroLock = new object();
        private TfSynchronization m_PulseSynchro;
        private TfInputID m_PulseSynchroInput;
        private StTime m_PulseSynchroDayTime;

        public QuantumTimer(string appName, TfConnectionType connectionType, int keepAliveSeconds, bool useKeepAlive)
        {
            m_AppName = appName;
            // Without WPF (tests under Mono) events are raised directly and WPF is never touched.
            m_WpfLoaded = AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework");
            if (useKeepAlive)
                m_KeepAlive = new Timer(_ => RaiseUI(() => OnKeepAliveUI?.Invoke(this, new TfKeepAliveEventArgs(IsTimerAlive))),
                                        null, keepAliveSeconds * 1000, keepAliveSeconds * 1000);
        }

        public event InputPulseHandler OnArmedInputUI;
        public event InputPulseHandler OnNotArmedInputUI;
        public event TsInputPulseHandler OnTimeStampInputUI;
        public event EventHandler<TfKeepAliveEventArgs> OnKeepAliveUI;
        public event RollingTimeEndPeriodHandler OnRollingTimeEndPeriod;
        public event RollingTimeEndPeriodHandler OnRollingTimeEndPeriodUI;
        public event HarnessStatusHandler OnHarnessStatusUI;
        public event EventHandler<TfGpsTimeEvtArgs> OnNewGpsTimeUI;

        // Alive from its start with keep-alive on until Stop, while its communication port is one of the PC's; not a
        // real timer. Its firmware is the stand-in itself.
        public bool IsTimerAlive => m_KeepAlive != null && m_PortIsPc;
        public bool IsRealTimer => false;
        public bool IsMainTimer => true;
        public bool MainBackupSwitchPos => true;
        public TfExternalClockStatus ExternalClockStatus => TfExternalClockStatus.TfecsDisconnted;
        public string CpuVersion => typeof(QuantumTimer).Assembly.GetName().Version.ToString(2);
        public string FpgaVersion => "";

        // What the program sent to each timer serial port, message by message (strings as Latin-1 bytes).
        public Dictionary<TfSerialPortID, List<byte[]>> SerialPortOutput { get; } = new Dictionary<TfSerialPortID, List<byte[]>>();

        public void Stop()
        {
            m_KeepAlive?.Dispose();
            m_KeepAlive = null;
            lock (m_RollingTimes)
                foreach (RollingTimeChannel rt in m_RollingTimes.Values)
                    Run(rt, false);
        }

        // No link to a device, so no communication errors.
        public int GetNbCommErrors() => 0;

        public void SetMaxDaysLogged(int days) => m_MaxDaysLogged = days;

        // One file a day, <app name>_<yyyyMMdd>.log in the Log folder under the working directory; on a new day the
        // files older than the last SetMaxDaysLogged days go.
        public void Log(string format, params object[] args)
        {
            string text = args == null || args.Length == 0 ? format : string.Format(format, args);
            string folder = Path.Combine(Directory.GetCurrentDirectory(), "Log");
            DateTime now = DateTime.Now;
            lock (m_LogLock)
            {
                Directory.CreateDirectory(folder);
                if (m_LogDay != now.Date && m_MaxDaysLogged > 0)
                    foreach (string file in Directory.GetFiles(folder, m_AppName + "_*.log"))
                        if (File.GetLastWriteTime(file) < now.Date.AddDays(1 - m_MaxDaysLogged))
                            File.Delete(file);
                m_LogDay = now.Date;
                File.AppendAllText(Path.Combine(folder, m_AppName + "_" + now.ToString("yyyyMMdd") + ".log"),
                                   now.ToString("HH:mm:ss.fff ") + text + Environment.NewLine);
            }
        }

        #region Communication

        public void SetCommunicationType(TfCommType commType) => m_CommType = commType;

        // The device's own connection dialog: nothing to configure without a device.
        public void EditConnectionConfiguration()
        {
            Log("No timer device to configure ({0})", m_CommType);
        }

        public SerialPortConfiguration GetCommunicationSerialPort()
        {
            return new SerialPortConfiguration { PortName = m_PortName, SerialPortSpeed = m_PortSpeed, AllComPorts = System.IO.Ports.SerialPort.GetPortNames() };
        }

        public void SetCommunicationSerialPort(SerialPortConfiguration configuration)
        {
            m_PortName = configuration.PortName;
            m_PortSpeed = configuration.SerialPortSpeed;
            m_PortIsPc = System.IO.Ports.SerialPort.GetPortNames().Contains(m_PortName);
        }

        // The timer's own display and automatic printing are not stood in for.
        public void Set24HoursMode(bool on) { }

        public void SetAutomaticPrintMode(AutomaticPrintMode mode) { }

        #endregion

        #region Device information

        public StTime GetCurrentDayTime()
        {
            StTime dayTime = new StTime(StPrecision.Us);
            dayTime.Now();
            dayTime.SignedTime1mus += Interlocked.Read(ref m_DayTimeOffset1mus);
            return dayTime;
        }

        // The stand-in has no boards, FPGA, EEPROM data or voltages.
        public TfTimerBoardVersion GetBoardsVersion() => new TfTimerBoardVersion();
        public uint GetAqFpgaVersion() => 0;
        public List<byte> GetEEpromData(ushort block) => new List<byte>();
        public TfVoltageMeasure GetVoltageValues() => new TfVoltageMeasure();
        public int GetLevelOneInput(TfInputID inputId) => 0;

        #endregion

        #region Inputs

        public void ArmDisarmOneInput(bool arm, TfInputID inputId) => m_Armed.Set(arm, new[] { inputId });
        public void EnableDisableOneInput(bool enable, TfInputID inputId) => m_Enabled.Set(enable, new[] { inputId });
        public void EnableDisableAllInputs(bool enable) => m_Enabled.SetAll(enable);
        public void EnableDisableSeveralInputs(bool enable, TfInputID[] inputIds) => m_Enabled.Set(enable, inputIds);
        public void EnableDisableAllTsInputs(bool enable) => m_TsEnabled.SetAll(enable);
        public void EnableDisableSeveralTsInputs(bool enable, TfTsInputID[] inputIds) => m_TsEnabled.Set(enable, inputIds);
        // No harness is attached, and simulated pulses have no edge to filter: these change nothing.
        public void EnableDisableHarnessStatus(bool enable) { }
        public void SetActiveSlopeAllInputs(TfInputSlopeMode slope) { }
        public void SetActiveSlopeSeveralInputs(TfInputSlopeMode slope, TfInputID[] inputIds) { }
        public void SetDebouncingTimeAllInputs(StTime time) { }
        public void SetDebouncingTimeOneInput(StTime time, TfInputID inputId) { }
        public void SetDebouncingTimeSeveralInputs(StTime time, TfInputID[] inputIds) { }

        // A pulse on an input in simulation mode, stamped with the timer's day time. It is armed when the program
        // armed the input or armMode is Forced; AutoEnable drops it on an input the program disabled.
        public void SimulateInputPulse(TfInputID inputId, TfSimulationArmMode armMode, TfSimulationEnableMode enableMode)
        {
            if (enableMode == TfSimulationEnableMode.AutoEnable && !m_Enabled[inputId])
                return;
            TfSynchronization synchro = TakePulseSynchronization(inputId, out StTime synchroDayTime);
            if (synchro != null)
            {
                SetDayTime(synchroDayTime);
                // The synchronising input stays disabled until the program enables it again.
                EnableDisableOneInput(false, inputId);
                TfSynchroEventArgs synchroArgs = new TfSynchroEventArgs(false, synchroDayTime, inputId);
                RaiseUI(() => synchro.RaiseTimerSynchronized(synchroArgs));
                return;
            }
            bool armed = armMode == TfSimulationArmMode.Forced || m_Armed[inputId];
            TfInputPulseEventArgs args = new TfInputPulseEventArgs(inputId, GetCurrentDayTime(), true);
            if (armed)
            {
                StartRollingTimes(inputId, args.DayTimeAtPulse);
                TakeWaitingDestinations(inputId, args.DayTimeAtPulse);
            }
            RaiseUI(() => (armed ? OnArmedInputUI : OnNotArmedInputUI)?.Invoke(this, args));
        }

        public void SimulateTsInputPulse(TfTsInputID inputId, TfSimulationEnableMode enableMode)
        {
            if (enableMode == TfSimulationEnableMode.AutoEnable && !m_TsEnabled[inputId])
                return;
            TfTsInputPulseEventArgs args = new TfTsInputPulseEventArgs(inputId, GetCurrentDayTime(), true);
            RaiseUI(() => OnTimeStampInputUI?.Invoke(this, args));
        }

        #endregion

        #region Outputs

        // The stand-in has no outputs to drive.
        public void PrepareOutput(TfOutputID outputId, StTime at, int count, StTime length, TfInputID[] inputIds) { }
        public void ResetOneOutput(TfOutputID outputId) { }
        public void EnableDisableOneOutput(bool enable, TfOutputID outputId) { }
        public void SetOneGenericOutput(int value, TfGenOutputID outputId) { }

        #endregion

        #region Rolling times and serial ports

        // A rolling time of the timer. Its value is the day time less Origin1mus: started at once, it counts from
        // its start value taken as the day time it started at (0 gives the day time itself); waiting for a pulse on
        // one of its start inputs, it counts from its start value at the pulse.
        private sealed class RollingTimeChannel
        {
            public RollingTimeChannel(TfRollTimeID id) { Id = id; }

            public readonly TfRollTimeID Id;
            public readonly HashSet<TfInputID> StartInputs = new HashSet<TfInputID>();
            // Destinations waiting for a pulse on their input.
            public readonly Dictionary<TfInputID, byte> WaitingDestinations = new Dictionary<TfInputID, byte>();
            public long Start1mus;
            public long Origin1mus;
            public long Period1mus;
            public byte PcDestination;
            public bool Waiting;
            public Timer Ticker;
        }

        internal void NewRollingTime(TfRollTimeID rollTimeId, TfRtStartMode startMode, StTime start, StTime period, byte pcDestination)
        {
            lock (m_RollingTimes)
            {
                if (!m_RollingTimes.TryGetValue(rollTimeId, out RollingTimeChannel rt))
                    m_RollingTimes[rollTimeId] = rt = new RollingTimeChannel(rollTimeId);
                rt.Start1mus = start.SignedTime1mus;
                rt.Origin1mus = startMode == TfRtStartMode.TF_RT_RUNNING_TIME_RESET ? GetCurrentDayTime().SignedTime1mus - rt.Start1mus : rt.Start1mus;
                rt.Period1mus = Math.Max(1000, period.SignedTime1mus);
                rt.PcDestination = pcDestination;
                rt.Waiting = startMode == TfRtStartMode.OnEvent;
                Run(rt, !rt.Waiting);
            }
        }

        // Hold stops the rolling time, abort also forgets its start; a running state runs it again. The other
        // states name a start input it waits on.
        internal void RtNewState(TfRollTimeID rollTimeId, TfRtNewState state, TfInputID inputId)
        {
            lock (m_RollingTimes)
            {
                if (!m_RollingTimes.TryGetValue(rollTimeId, out RollingTimeChannel rt))
                    return;
                bool hold = state == TfRtNewState.RtsHold || state == TfRtNewState.TfrtStoppedForOneWay;
                if (hold || state == TfRtNewState.AbortRt)
                    Run(rt, false);
                if (state == TfRtNewState.AbortRt || state == TfRtNewState.E_RT_CTNEW_STATE_CANCELREADY)
                {
                    rt.Waiting = false;
                    rt.StartInputs.Clear();
                }
                else if (!hold && inputId < TfInputID.IDHchHSIC)
                    rt.StartInputs.Add(inputId);
                if (state == TfRtNewState.RtsFreeRunning && !rt.Waiting && rt.Ticker == null)
                    Run(rt, true);
            }
        }

        // Destination 0 stops reporting the rolling time, which goes on counting; another reports it again. Given
        // with an input, it waits for that input's armed pulse (a later one for the same input replaces it); one
        // forced now, or with no input (0 or none), is taken at once.
        internal void RtNewDestination(TfRollTimeID rollTimeId, byte pcDestination, TfRtWhenNewDest when, TfInputID inputId)
        {
            lock (m_RollingTimes)
            {
                if (!m_RollingTimes.TryGetValue(rollTimeId, out RollingTimeChannel rt))
                    return;
                if (when != TfRtWhenNewDest.ForceNow && inputId != 0 && inputId < TfInputID.IDHchHSIC)
                    rt.WaitingDestinations[inputId] = pcDestination;
                else
                    rt.PcDestination = pcDestination;
            }
        }

        public void ClearRtWaitInputs(TfRollTimeID rollTimeId, TfInputID inputId, TfRtClearWaitInput clear)
        {
            lock (m_RollingTimes)
            {
                if (!m_RollingTimes.TryGetValue(rollTimeId, out RollingTimeChannel rt))
                    return;
                if (inputId < TfInputID.IDHchHSIC)
                {
                    rt.StartInputs.Remove(inputId);
                    rt.WaitingDestinations.Remove(inputId);
                }
                else
                {
                    rt.StartInputs.Clear();
                    rt.WaitingDestinations.Clear();
                }
            }
        }

        private void StartRollingTimes(TfInputID inputId, StTime dayTimeAtPulse)
        {
            lock (m_RollingTimes)
                foreach (RollingTimeChannel rt in m_RollingTimes.Values.Where(r => r.Waiting && r.StartInputs.Contains(inputId)))
                {
                    rt.Waiting = false;
                    rt.Origin1mus = dayTimeAtPulse.SignedTime1mus - rt.Start1mus;
                    Run(rt, true);
                }
        }

        // A running rolling time reports its value at the pulse, then takes the destination that waited on the input.
        private void TakeWaitingDestinations(TfInputID inputId, StTime dayTimeAtPulse)
        {
            lock (m_ReportLock)
            {
                var reports = new List<TfRollingTimeEndPeriodEventArgs>();
                lock (m_RollingTimes)
                    foreach (RollingTimeChannel rt in m_RollingTimes.Values.Where(r => r.WaitingDestinations.ContainsKey(inputId)))
                    {
                        if (rt.Ticker != null && rt.PcDestination != 0)
                            reports.Add(new TfRollingTimeEndPeriodEventArgs(rt.Id, new StTime(StPrecision.Us, dayTimeAtPulse.SignedTime1mus - rt.Origin1mus), rt.PcDestination));
                        rt.PcDestination = rt.WaitingDestinations[inputId];
                        rt.WaitingDestinations.Remove(inputId);
                    }
                foreach (TfRollingTimeEndPeriodEventArgs args in reports)
                    Report(args);
            }
        }

        // Ticks at the end of each period of the rolling time's value, the next due from the value reached.
        private void Run(RollingTimeChannel rt, bool on)
        {
            rt.Ticker?.Dispose();
            rt.Ticker = null;
            if (!on)
                return;
            long value = GetCurrentDayTime().SignedTime1mus - rt.Origin1mus;
            Timer ticker = null;
            ticker = new Timer(_ => EndPeriod(rt, ticker));
            rt.Ticker = ticker;
            ticker.Change((rt.Period1mus - (value % rt.Period1mus + rt.Period1mus) % rt.Period1mus) / 1000, Timeout.Infinite);
        }

        private void EndPeriod(RollingTimeChannel rt, Timer ticker)
        {
            lock (m_ReportLock)
            {
                TfRollingTimeEndPeriodEventArgs args;
                lock (m_RollingTimes)
                {
                    if (rt.Ticker != ticker)
                        return;
                    long value = GetCurrentDayTime().SignedTime1mus - rt.Origin1mus;
                    long end = (long)Math.Round((double)value / rt.Period1mus) * rt.Period1mus;
                    ticker.Change((end + rt.Period1mus - value) / 1000, Timeout.Infinite);
                    if (rt.PcDestination == 0)
                        return;
                    args = new TfRollingTimeEndPeriodEventArgs(rt.Id, new StTime(StPrecision.Us, end), rt.PcDestination);
                }
                Report(args);
            }
        }

        // To the PC, and to each serial port routed to the rolling time: its format with the value in the StTime
        // format between braces, control-code names as the DRC serial port converts them.
        private void Report(TfRollingTimeEndPeriodEventArgs args)
        {
            List<KeyValuePair<TfRedirectRTSerialPortID, string>> routes;
            lock (m_SerialRoutes)
                routes = m_SerialRoutes.TryGetValue(args.RollingTimeId, out var r) ? r.ToList() : null;
            foreach (var route in routes ?? Enumerable.Empty<KeyValuePair<TfRedirectRTSerialPortID, string>>())
                SendMessageToSerialPort(System.Text.RegularExpressions.Regex.Replace(route.Value, @"\{([^{}]*)\}",
                                        m => args.RollingTimeValue.ToString(m.Groups[1].Value)).StringToSerMess(), (TfSerialPortID)(int)route.Key);
            OnRollingTimeEndPeriod?.Invoke(this, args);
            RaiseUI(() => OnRollingTimeEndPeriodUI?.Invoke(this, args));
        }

        // An active route sends the rolling time to the timer's serial port at each report; an inactive one ends it.
        public void RtNewSerialPortDest(TfRollTimeID rollTimeId, TfRedirectRTSerialPortID portId, bool active, string format)
        {
            lock (m_SerialRoutes)
            {
                if (!m_SerialRoutes.TryGetValue(rollTimeId, out var routes))
                    m_SerialRoutes[rollTimeId] = routes = new Dictionary<TfRedirectRTSerialPortID, string>();
                if (active) routes[portId] = format;
                else routes.Remove(portId);
            }
        }

        // A port never set has the timer's default, 9600 baud, 8 data bits, no parity, 1 stop bit.
        public TfSerialParameter GetSerialPortParameters(TfSerialPortID portId)
        {
            lock (m_SerialParameters)
                return Copy(m_SerialParameters.TryGetValue(portId, out TfSerialParameter p) ? p : new TfSerialParameter
                {
                    SerialNr = portId,
                    SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_9600,
                    SerialDataLen = TfSerialPortData.TF_SNT_SERIAL_DATA_8BIT,
                    SerialParity = TfSerialPortParity.TF_SNT_SERIAL_PARITY_NONE,
                    SerialStopBit = TfSerialPortStopBits.TF_SNT_SERIAL_STOPBIT_1
                });
        }

        public void SetSerialPortParameters(TfSerialParameter parameter)
        {
            lock (m_SerialParameters) m_SerialParameters[parameter.SerialNr] = Copy(parameter);
        }

        public void SetSerialPortRouting(TfRoutingSerialPortID portId, TfSerialRoutingMode mode) { }

        public void SendMessageToSerialPort(string message, TfSerialPortID portId)
        {
            SendMessageToSerialPort(Encoding.GetEncoding(28591).GetBytes(message), portId);
        }

        public void SendMessageToSerialPort(byte[] message, TfSerialPortID portId)
        {
            lock (SerialPortOutput)
            {
                if (!SerialPortOutput.TryGetValue(portId, out List<byte[]> sent))
                    SerialPortOutput[portId] = sent = new List<byte[]>();
                sent.Add(message.ToArray());
            }
        }

        #endregion

        #region Synchronisation (TfSynchronization)

        internal void SetDayTime(StTime dayTime)
        {
            StTime now = new StTime(StPrecision.Us);
            now.Now();
            Interlocked.Exchange(ref m_DayTimeOffset1mus, dayTime.SignedTime1mus - now.SignedTime1mus);
        }

        internal void ArmPulseSynchronization(TfSynchronization synchro, TfInputID inputId, StTime dayTime)
        {
            lock (m_SynchroLock)
            {
                m_PulseSynchro = synchro;
                m_PulseSynchroInput = inputId;
                m_PulseSynchroDayTime = dayTime;
            }
        }

        internal void CancelPulseSynchronization(TfSynchronization synchro)
        {
            lock (m_SynchroLock)
                if (m_PulseSynchro == synchro) m_PulseSynchro = null;
        }

        private TfSynchronization TakePulseSynchronization(TfInputID inputId, out StTime dayTime)
        {
            lock (m_SynchroLock)
            {
                TfSynchronization synchro = m_PulseSynchroInput == inputId ? m_PulseSynchro : null;
                dayTime = m_PulseSynchroDayTime;
                if (synchro != null) m_PulseSynchro = null;
                return synchro;
            }
        }

        internal void RaiseUI(Action raise)
        {
            if (m_WpfLoaded) RaiseOnDispatcher(raise);
            else raise();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void RaiseOnDispatcher(Action raise)
        {
            System.Windows.Threading.Dispatcher dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null || dispatcher.CheckAccess()) raise();
            else dispatcher.BeginInvoke(raise);
        }

        #endregion

        private static TfSerialParameter Copy(TfSerialParameter p)
        {
            return new TfSerialParameter { SerialNr = p.SerialNr, SerialSpeed = p.SerialSpeed, SerialParity = p.SerialParity, SerialStopBit = p.SerialStopBit, SerialDataLen = p.SerialDataLen };
        }
    }
}
