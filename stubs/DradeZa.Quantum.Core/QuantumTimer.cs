// Stand-in for the maker's timing-device host DradeZa.Quantum.Core.QuantumTimer. No device is attached:
// every keep-alive reports the timer not alive, it keeps what the program sets and answers reads from that,
// and its day time is the PC's (moved by a synchronisation). A simulated input pulse comes back as the
// input's pulse event, as a timer in simulation mode would. What the program sends to the timer's serial
// ports is kept in SerialPortOutput. Events ending in UI are raised on the WPF dispatcher when one runs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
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
        private readonly PerInput<TfInputID, TfInputSlopeMode> m_Slope = new PerInput<TfInputID, TfInputSlopeMode>(TfInputSlopeMode.Rising);
        private readonly PerInput<TfInputID, StTime> m_Debouncing = new PerInput<TfInputID, StTime>(null);
        private readonly PerInput<TfOutputID, bool> m_OutputEnabled = new PerInput<TfOutputID, bool>(true);
        private readonly Dictionary<TfOutputID, object[]> m_PreparedOutputs = new Dictionary<TfOutputID, object[]>();
        private readonly Dictionary<TfGenOutputID, int> m_GenericOutputs = new Dictionary<TfGenOutputID, int>();
        private readonly Dictionary<TfSerialPortID, TfSerialParameter> m_SerialParameters = new Dictionary<TfSerialPortID, TfSerialParameter>();
        private readonly Dictionary<TfRoutingSerialPortID, TfSerialRoutingMode> m_SerialRouting = new Dictionary<TfRoutingSerialPortID, TfSerialRoutingMode>();
        private readonly Dictionary<Tuple<TfRollTimeID, TfRedirectRTSerialPortID>, string> m_RtSerialDestinations = new Dictionary<Tuple<TfRollTimeID, TfRedirectRTSerialPortID>, string>();
        private bool m_HarnessStatusEnabled;
        private TfCommType m_CommType;
        private string m_PortName = "";
        private PcSerialPortSpeed m_PortSpeed = PcSerialPortSpeed.Bauds115200;
        private bool m_24HoursMode;
        private AutomaticPrintMode m_AutomaticPrintMode;
        private int m_MaxDaysLogged;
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

        // No device is attached.
        public bool IsTimerAlive => false;
        public bool IsRealTimer => false;
        public bool IsMainTimer => true;
        public bool MainBackupSwitchPos => true;
        public TfExternalClockStatus ExternalClockStatus => TfExternalClockStatus.TfecsDisconnted;
        public string CpuVersion => "";
        public string FpgaVersion => "";

        // What the program sent to each timer serial port, message by message (strings as Latin-1 bytes).
        public Dictionary<TfSerialPortID, List<byte[]>> SerialPortOutput { get; } = new Dictionary<TfSerialPortID, List<byte[]>>();

        public void Stop()
        {
            m_KeepAlive?.Dispose();
            m_KeepAlive = null;
        }

        // No link to a device, so no communication errors.
        public int GetNbCommErrors() => 0;

        public void SetMaxDaysLogged(int days) => m_MaxDaysLogged = days;

        public void Log(string format, params object[] args)
        {
            Trace.WriteLine(m_AppName + ": " + (args == null || args.Length == 0 ? format : string.Format(format, args)));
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
        }

        public void Set24HoursMode(bool on) => m_24HoursMode = on;

        public void SetAutomaticPrintMode(AutomaticPrintMode mode) => m_AutomaticPrintMode = mode;

        #endregion

        #region Device information

        public StTime GetCurrentDayTime()
        {
            StTime dayTime = new StTime(StPrecision.Us);
            dayTime.Now();
            dayTime.SignedTime1mus += Interlocked.Read(ref m_DayTimeOffset1mus);
            return dayTime;
        }

        // Nothing is read without a device.
        public TfTimerBoardVersion GetBoardsVersion() => new TfTimerBoardVersion();
        public uint GetAqFpgaVersion() => 0;
        public List<byte> GetEEpromData(ushort block) => null;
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
        public void EnableDisableHarnessStatus(bool enable) => m_HarnessStatusEnabled = enable;
        public void SetActiveSlopeAllInputs(TfInputSlopeMode slope) => m_Slope.SetAll(slope);
        public void SetActiveSlopeSeveralInputs(TfInputSlopeMode slope, TfInputID[] inputIds) => m_Slope.Set(slope, inputIds);
        public void SetDebouncingTimeAllInputs(StTime time) => m_Debouncing.SetAll(time);
        public void SetDebouncingTimeOneInput(StTime time, TfInputID inputId) => m_Debouncing.Set(time, new[] { inputId });
        public void SetDebouncingTimeSeveralInputs(StTime time, TfInputID[] inputIds) => m_Debouncing.Set(time, inputIds);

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

        public void PrepareOutput(TfOutputID outputId, StTime at, int count, StTime length, TfInputID[] inputIds)
        {
            lock (m_PreparedOutputs) m_PreparedOutputs[outputId] = new object[] { at, count, length, inputIds };
        }

        public void ResetOneOutput(TfOutputID outputId)
        {
            lock (m_PreparedOutputs) m_PreparedOutputs.Remove(outputId);
        }

        public void EnableDisableOneOutput(bool enable, TfOutputID outputId) => m_OutputEnabled.Set(enable, new[] { outputId });

        public void SetOneGenericOutput(int value, TfGenOutputID outputId)
        {
            lock (m_GenericOutputs) m_GenericOutputs[outputId] = value;
        }

        #endregion

        #region Rolling times and serial ports

        // The stand-in's rolling times wait on no inputs, so there is nothing to clear.
        public void ClearRtWaitInputs(TfRollTimeID rollTimeId, TfInputID inputId, TfRtClearWaitInput clear)
        {
        }

        // Routes a rolling time to a serial port with a message format; inactive removes the route.
        public void RtNewSerialPortDest(TfRollTimeID rollTimeId, TfRedirectRTSerialPortID portId, bool active, string format)
        {
            Tuple<TfRollTimeID, TfRedirectRTSerialPortID> key = Tuple.Create(rollTimeId, portId);
            lock (m_RtSerialDestinations)
            {
                if (active) m_RtSerialDestinations[key] = format;
                else m_RtSerialDestinations.Remove(key);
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

        public void SetSerialPortRouting(TfRoutingSerialPortID portId, TfSerialRoutingMode mode)
        {
            lock (m_SerialRouting) m_SerialRouting[portId] = mode;
        }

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
