// Stand-in for the enums of the maker's timing-device library (DradeZa.Quantum.Core).
// The callers name the same value in several generations of names: each such name is an alias of one value.
namespace DradeZa.Quantum.Core
{
    // Timer inputs: 0 and 1 the two starts, 2-7 spare inputs, 8-19 touchpads of harness 1, 20-31 of harness 2.
    public enum TfInputID : byte
    {
        S1_START = 0, StartHA1 = 0,
        S2_START = 1, StartHA2 = 1,
        INPUT2 = 2,
        INPUT3 = 3,
        S1_FIN8 = 15,
        IDHchHSIC = 0xFD,
        TfiInputNone = 0xFE, iidManual = 0xFE, NoID = 0xFE, AQ_INP_NONE = 0xFE, TF_SNT_INPUT_NOT_SET = 0xFE, TF_NO_DEST = 0xFE,
        ALL = 0xFF, TF_ALL_INPUTS = 0xFF,
    }

    // Time-stamp inputs: four blocks of 24 (platform, B1, B2, B3), 12 per harness; 96 and above are invalid.
    public enum TfTsInputID
    {
        S1_Platform1 = 0, S1_Platform12 = 11, S2_Platform1 = 12, S2_Platform12 = 23,
        S1_B1_1 = 24, S1_B1_12 = 35, S2_B1_1 = 36, S2_B1_12 = 47,
        S1_B2_1 = 48, S1_B2_12 = 59, S2_B2_1 = 60, S2_B2_12 = 71,
        S1_B3_1 = 72, S1_B3_12 = 83, S2_B3_1 = 84, S2_B3_12 = 95,
        None = 0xFF,
    }

    // Outputs 0-12, numbered as SyreDor.Class.OutputList (the callers cast from it).
    public enum TfOutputID : byte
    {
    }

    // Generic outputs; 8 start-out polarity, 9 and 10 sampling-rate multiplier and prescaler.
    public enum TfGenOutputID : byte
    {
        MEET_AREA_4 = 4,
    }

    public enum TfSerialPortID
    {
        TF_SNT_SERIAL_COMM_PC = 0,
        TF_SNT_SERIAL_COMM_1 = 1, Serial_A = 1, Port1 = 1, ComPort1 = 1, Com1 = 1,
        TF_SNT_SERIAL_COMM_2 = 2, Serial_B = 2, Port2 = 2, ComPort2 = 2, Com2 = 2,
        TF_SNT_SERIAL_COMM_3 = 3, SerialAlt_A = 3, Port5 = 3, ComPort5 = 3, Com3 = 3,
        TF_SNT_SERIAL_COMM_4 = 4, SerialAlt_B = 4, ComPort6 = 4,
        // The printer port (App sets the printer's serial parameters on SerialPort2).
        COMPRT = 5, cstSPInt = 5, SerialPort2 = 5,
        HttpTcpip = 6,
        TF_SNT_SERIAL_COMM_NOT_SET = 0xFF, TypeInconnu = 0xFF,
    }

    public enum TfRedirectRTSerialPortID
    {
        TF_SNT_REDIRECT_RT_SERIAL_PORT_1 = 1, Redirect_Serial_A = 1, S1 = 1,
        TF_SNT_REDIRECT_RT_SERIAL_PORT_2 = 2, Redirect_Serial_B = 2, S2 = 2,
        TF_SNT_REDIRECT_RT_SERIAL_PORT_3 = 3, Redirect_SerialAlt_A = 3, S3 = 3,
        TF_SNT_REDIRECT_RT_SERIAL_PORT_4 = 4, Redirect_SerialAlt_B = 4, S4 = 4,
    }

    public enum TfRoutingSerialPortID
    {
        TF_SNT_ROUTING_SERIAL_PORT_1 = 1, RoutingSerial_A = 1,
        TF_SNT_ROUTING_SERIAL_PORT_2 = 2, RoutingSerial_B = 2,
        TF_SNT_ROUTING_SERIAL_PORT_3 = 3, RoutingSerialAlt = 3,
    }

    public enum TfSerialRoutingMode
    {
        None = 0,
        Rs232 = 1, E_SERIAL_PORT_ENABLED = 1, TF_SNT_SERIAL_ROUTING_EXT = 1,
        Tcpip = 2,
        Black = 3,
        SerialCarSetup = 4,
    }

    // The value is the speed in baud.
    public enum TfSerialPortSpeed
    {
        TF_SNT_SERIAL_SPEED_2400 = 2400,
        TF_SNT_SERIAL_SPEED_4800 = 4800,
        TF_SNT_SERIAL_SPEED_9600 = 9600, Baud9600 = 9600,
        TF_SNT_SERIAL_SPEED_19200 = 19200,
        TF_SNT_SERIAL_SPEED_38400 = 38400,
        TF_SNT_SERIAL_SPEED_57600 = 57600,
        TF_SNT_SERIAL_SPEED_115200 = 115200,
    }

    public enum TfSerialPortParity
    {
        TF_SNT_SERIAL_PARITY_NONE = 0, PrtyNone = 0,
        TF_SNT_SERIAL_PARITY_ODD = 1,
        TF_SNT_SERIAL_PARITY_EVEN = 2,
    }

    // The value is the number of stop bits.
    public enum TfSerialPortStopBits
    {
        TF_SNT_SERIAL_STOPBIT_1 = 1, StopBits1 = 1,
        TF_SNT_SERIAL_STOPBIT_2 = 2,
    }

    // The value is the number of data bits.
    public enum TfSerialPortData
    {
        TF_SNT_SERIAL_DATA_7BIT = 7,
        TF_SNT_SERIAL_DATA_8BIT = 8, Data8Bit = 8,
    }

    // Rolling-time channels: 0-5 the scoreboard channels (0 also the race chronometer).
    public enum TfRollTimeID : byte
    {
        TF_SNT_ROLL_TIME_ONE = 0, RT1 = 0, TF_RT_Ascending_Chronometer = 0,
        TF_SNT_ROLL_TIME_TWO = 1,
        TF_SNT_ROLL_TIME_THREE = 2,
        TF_SNT_ROLL_TIME_FOUR = 3,
        TF_SNT_ROLL_TIME_FIVE = 4,
        TF_SNT_ROLL_TIME_SIX = 5,
        TfrtHarness = 24,
        IRollingTime25Now = 25, AQ_RT_DAYTIME = 25, TF_DAYTIME_ID = 25, SDMainClock = 25,
        TF_SNT_ROLL_TIME_NOT_DEFINE = 0xFF,
    }

    // OnEvent waits for a start input (the IOs' ready and register modes); a heat's resume gives its start time to
    // Immediate, E_RT_START_RESUME or TF_RT_START_AT_FIRST_START.
    public enum TfRtStartMode
    {
        Immediate = 0, RtmQuick = 0,
        OnEvent = 1, Automatic = 1, E_RT_START_WAITINPUT = 1, TF_RT_START_AT_LAST_STOP = 1, Time = 1,
        TfrtStartContinue = 2, E_RT_START_RESUME = 2, TF_RT_START_AT_FIRST_START = 2,
        Manual = 3,
        FromAbsolute = 4,
        TF_RT_RUNNING_TIME_RESET = 5,
    }

    public enum TfRtCountDirection
    {
        CountUp = 0, Countup = 0, E_RT_DIR_UP = 0, Increasing = 0, RtdUp = 0, TF_RT_COUNT_UP = 0, TfrtCountUp = 0,
    }

    public enum TfRtNewState
    {
        RtsHold = 0, TF_RT_RUNNING_TIME_STOPPED = 0, TfrtStoppedAllWays = 0,
        TfrtStoppedForOneWay = 1,
        RtsFreeRunning = 2, TF_RT_RUNNING_TIME_STARTED = 2, RUNNING = 2, RuningTime = 2,
        E_RT_STATE_READY = 3,
        E_RT_CTNEW_STATE_CANCELREADY = 4,
        AbortRt = 5,
        SetNewDestination = 6,
        WaitInputClear = 7,
    }

    public enum TfRtWhenNewDest
    {
        IMMEDIATE = 0, RTND_IMMEDIATE = 0, ForceNow = 0,
        E_RT_PULSE_RECEIVED = 1,
        E_RT_ENTRUST_INPUT = 2,
        TF_RT_WHEN_NEW_DEST_CONTINUE_RUNNING_TIME = 3,
        TF_RT_WHEN_NEW_DEST_RESET_RUNNING_TIME = 4,
        ReplaceLast = 5,
        Replay = 6,
    }

    public enum TfRtClearWaitInput : byte
    {
        ClearAllWaitInput = 0xFF, AQ_CLEARALL_INPUTS = 0xFF, TF_CLEAR_ALL_INPUTS = 0xFF, TF_SNT_RT_CLEAR_WAIT_INPUT_RESET = 0xFF,
    }

    // Bit 0 the rising edge, bit 1 the falling edge.
    public enum TfInputSlopeMode
    {
        Rising = 1, InputSlopeUp = 1,
        BothSlopes = 3,
    }

    public enum TfExternalClockStatus
    {
        TfecsDisconnted = 0,
        TfecsConnected = 1,
        TfecsNearLimit = 2,
    }

    // Same order as DradeZa.Quantum.UILib.Class.ComTypeEnum.
    public enum TfCommType
    {
        TF_COMM_TYPE_SERIAL = 0, Serial = 0,
        TF_COMM_TYPE_USB = 1,
        TF_COMM_TYPE_ETHERNET = 2,
    }

    public enum TfConnectionType
    {
        Tcp = 0,
    }

    // How a simulated pulse is armed: AutoArm as the program armed its input, Forced always armed.
    public enum TfSimulationArmMode
    {
        AutoArm = 0,
        Forced = 1,
    }

    // Whether a simulated pulse needs its input enabled: AutoEnable as the program set, Enabled always taken.
    public enum TfSimulationEnableMode
    {
        AutoEnable = 0,
        Enabled = 1,
    }

    // PC-side speed of the link to the timer, in baud.
    public enum PcSerialPortSpeed
    {
        Bauds115200 = 115200, SPS115200 = 115200,
    }

    public enum AutomaticPrintMode
    {
        NoStrucure = 0,
    }
}
