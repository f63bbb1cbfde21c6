/*
 * Declares byte-message callback signatures and the enums used for IO and connection handling:
 * connector states, message checking, debug categories, IO data kinds and commands, hardware
 * output indexes and printer parameter names.
 */
using Dbg = SyreDor.Class.AQDebugAccess;

namespace SyreDor.Class
{
    public delegate void CommunicationEvent(int sender, byte[] message);
    /// <summary>
    /// Like CommunicationEvent, but adds an integer subSender next to sender.
    /// </summary>
    public delegate void CommunicationEvent2(int sender, int subSender, byte[] message);

    public enum ConnectorState
    {
        Unknown = 0,
        Off = 1,
        Disconnected = 2,
        Connecting = 3,
        Retrying = 4,
        Connected = 5,
        Disconnecting = 6,
        NotConnected = 7,
        NoConfiguration = 8,
        Error = 9,
        Listening = 10
    }

    public enum CheckMethod
    {
        None = 0,
        CRC = 1
    }

    /// <summary>
    /// Passed to AQDebugAccess.DebugMessage to label log lines; the raw pulses wrapper uses
    /// TimingEvents (22).
    /// </summary>
    public enum DebugCategory
    {
        None = 0,
        SCB = 1,
        DH = 2,
        Simulator = 3,
        RunningTime = 4,
        ReactionTime = 5,
        TimerActions = 6,
        TimerAt = 7,
        OnMessage = 8,
        DRCAccess = 9,
        LaneAccess = 10,
        Race = 11,
        Results = 12,
        MeetMgmt = 13,
        PostMessage = 14,
        SendMessage = 15,
        HarnessStatus = 16,
        InputContactsStatus = 17,
        ListenersDbg = 18,
        KeyboardMgmt = 19,
        Context = 20,
        LapView = 21,
        TimingEvents = 22,
        Connection = 23,
        Parameters = 24,
        HarnessCommand = 25,
        InterfaceIO = 26
    }

    public enum IODType
    {
        Undefined = 0,
        Command = 1,
        RaceEvent = 2,
        RunningTime = 3,
        Misc = 4
    }

    public enum IODSCommand
    {
        Undefined = 0,
        ON = 1,
        OFF = 2,
        RESULTS = 3,
        SUMMARY = 4,
        REFRESH = 5,
        StopTestPattern = 6,
        StartTestPattern = 7,
        Blank = 8,
        LanePresentation = 9,
        Podium = 10
    }

    /// <summary>
    /// Has no access modifier, so it is internal to its assembly, as is IODSRunningTime.
    /// </summary>
    enum IODSRaceEvent
    {
        Started = 0,
        Finished = 1,
        StartPulseReceived = 2,
        RaceIdle = 3,
        WaitingForStart = 4,
        WaitingForSplit = 5,
        WaitingForFinish = 6,
        Official = 7,
        Unfinished = 8,
        ReactionTimeAtStart = 9,
        DeltaRelayTime = 10,
        ButtonTime = 11,
        LapMinusOne = 12,
        EditedTimeChange = 13,
        MeetOpened = 14,
        MeetClosed = 15,
        LaneStatusChanged = 16,       
            
        TestPoolEvent = 17,
        TestPoolArmStart = 18,
        TestPoolDisarmStart = 19,
        LapPlusOne = 20,
        MeetNew = 21,
        /// <summary>
        /// AC shares value 9 and Split shares value 5 with other members. Enum.ToString on such a
        /// value may return either name, and parsing either name yields the same value.
        /// </summary>
        AC = ReactionTimeAtStart,
        Split = WaitingForSplit
    }

    enum IODSRunningTime
    {
        Undefined = 0,
        EnterRace = 1,
        SetReadyForStart = 2,
        SetOneInputForRTStart = 3,
        UnsetReadyForStart = 4,
        SetOneInputForRTStop = 5,
        PrepareForFinish = 6,
        Resume = 7,
        RestartRunningTime = 8,
        StopRunningTime = 9,
        AXISSPEED = 10,
        REALTIME = 11
    }

    /// <summary>
    /// Declared out of numeric order, but the values together cover 0 to 12 with no gaps and no
    /// repeats; for example, READY_Start1 is 0 and HA1_Power is 8.
    /// </summary>
    public enum OutputList
    {
        HA1_Power = 8,
        HA2_Power = 9,
        HA1_SyncSignal = 6,
        HA2_SyncSignal = 7,
        READY_Start1 = 0,
        READY_Start2 = 1,
        SYNCPULSE_OnStartOut = 10,
        SYNCPULSE_Crossed1 = 11,
        SYNCPULSE_Crossed2 = 12,
        BANANE_OUT1 = 2,
        BANANE_OUT2 = 3,
        BANANE_OUT3 = 4,
        BANANE_OUT4 = 5
    }

    /// <summary>
    /// No explicit values are given, so members count up from 0 in declaration order (0 to 18).
    /// Inserting or reordering a member shifts every later value. The name suffixes _mm, _pts,
    /// _bool and _1_100 mark each setting's unit or kind.
    /// </summary>
    public enum PRT_PARAMS
    {
	    PRT_Logo_footer_file,
	    PRT_Logo_header_file,
	    PRT_Header_horizontal_alignment,
	    PRT_Margin_left_mm,
	    PRT_Margin_right_mm,
	    PRT_Margin_top_mm,
	    PRT_Margin_bottom_mm,
	    PRT_Font_Finish_size_pts,
	    PRT_Font_Laps_size_pts,
	    PRT_Alternate_Laps_rows_bool,
	    PRT_Alternate_Laps_shading_Color,
	    PRT_Alternate_Laps_opacity_1_100,
        PRT_XPSEnable,
        PRT_XPSFolder,
        PRT_Preview,
        PRT_UseDefaultPCPrinter,
        PRT_AutoPrintOnOfficial,
        PRT_EnablePCPrinter,
        PRT_IncludeButtonTime
        
    }

    /// <summary>
    /// Implicitly numbered 0 to 2 in declaration order.
    /// </summary>
    public enum PRTSER_PARAMS
    {
        PRTSER_AutoPrintOnOfficial,
        PRTSER_PrintInLaneOrder,
        PRTSER_Enabled
    }
}
