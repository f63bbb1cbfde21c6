/*
 * Defines the message names and command codes that are passed with those messages. MeetCmd and
 * LapsModeFrom reuse the values of other enums, so they compare equal as integers.
 */
namespace SyreDor
{
    public enum TT_CMD
    {
        SORT = 0,
        CLEAR_SORT = 1,
        SELECT_CURRENT = 2,
        OPEN_SELECTED_HEAT = 3
    }

    public enum RACE_CMD
    {
        OPEN = 0,
        OPEN_OFFLINE = 1,
        RESUME = 2,
        CLOSE = 3,
        CLOSED = 4,
        OPEN_HEAT = 5,
        OPEN_ONLINE = 6,
        OPEN_SIMULATED_OFFLINE = 7,
        ROUND_SELECTED = 8,
        SELECT_NEXT_ROUND = 9
    }

    public enum LTVM
    {
        ONLINE = 0,
        OFFLINE = 1
    }

    public enum MEET_CMD
    {
        OPEN = 0,
        CLOSE = 1
    }

    public enum MeetCmd
    {
        /// <summary>
        /// Equals MEET_CMD.OPEN, which is 0.
        /// </summary>
        LoadSucceeded = MEET_CMD.OPEN
    }

    /// <summary>
    /// LAPS_TIMING_VIEW_MODE sent by the laps view: viewing a heat offline, or following the live one.
    /// </summary>
    public enum LapsModeFrom
    {
        /// <summary>
        /// Register carries OFFLINE (1) and Unregister carries ONLINE (0).
        /// </summary>
        Register = LTVM.OFFLINE,
        Unregister = LTVM.ONLINE
    }

    /// <summary>
    /// Numbered 0 to 17 with no gaps; each message's integer value is fixed explicitly.
    /// </summary>
    public enum DRCMsg // name of messages
    {
        QuantumUIHomeEvent = 0,
        RACE_CMD = 1,
        MEET_CMD = 2,
        TIMETABLE_CMD = 3,
        IO_DATA = 4,
        RACE_STATUS_CHANGED = 5,
        LAPS_TIMING_VIEW_MODE = 6,
        TE_TO_VM_ADDED_PULSE = 7,
        QUANTUM_HARNESS_STATUS_UPDATED = 8,
        IO_VALUE_CHANGED = 9,
        MEET_SELECTED_TAB_CHANGED = 10,
        PULSE_RECEIVED = 11,
        SELECTED_HEAT_CHANGED = 12,
        LANE_STATUS_CHANGED = 13,
        LAP_TIMES_CHANGED = 14,
        MSG_TO_POPUP = 15,
        INFO_MSG = 16,
        REFRESH_PULSE_LIST = 17
    }
}
