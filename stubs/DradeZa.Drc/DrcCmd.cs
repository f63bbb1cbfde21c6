// Stand-in for the DRC runtime's DrcCmd (DradeZa.Drc): command / task-mode flags (uint, cast by the data files).
// Only the thread flags change how DrcApp runs a task; aliases share the value of the name they mean.
using System;

namespace DradeZa.Drc
{
    [Flags]
    public enum DrcCmd : uint
    {
        DRC_CMD_Nothing = 0,
        NOT_USED = DRC_CMD_Nothing,
        V1 = DRC_CMD_Nothing,

        // run on the DRC proc thread (the UI thread once StApp.Start ran)
        DRC_CALL_THREAD_PROC = 0x1,
        Proc = DRC_CALL_THREAD_PROC,
        Back2Context = DRC_CALL_THREAD_PROC,
        cmdPaint = DRC_CALL_THREAD_PROC,
        // run on a background thread
        DRC_CALL_THREAD_BCKG = 0x2,

        Async = 0x4,
        MESSAGE_IMMEDIATELY = 0x8,
        NoQueued = 0x10,
        runOneInWork = 0x20,
        SHARED = 0x40,
        FORCE_ARG = 0x80,
        Normal = 0x100,
        Timer = Normal,
        TIMER = Normal,
        TimerDefault = Normal,
        TimerAt = 0x200,
        MsgBroadcast = 0x400,
        MsgUnique = 0x800,
        SkipMessagesIfNotInit = 0x1000,
        SkipUnmatchedMessage = 0x2000,
        CmdDebug = 0x4000,
        MSG_DIS_DATA = 0x8000,
        MinHigh = 0x10000,
        CST_DH_API_ALL = 0x20000,
        CST_MOD_UNFILTERED = 0x40000,
        DATA_BIN_BROWSER_REFRESH = 0x80000,
        StCommand = 0x100000,
        DirectCmd = 0x200000,
        AQ_TIMETABLE = 0x400000,
        ExportTimetable = AQ_TIMETABLE,
        CMD_RELOAD = 0x800000,
        CMD_KBD = 0x1000000,
        QUANTUM_HARNESS_STATUS = 0x2000000,
    }
}
