/*
 * Defines view-level enumerations: tab indexes, several single-member enums set to the Settings
 * tab index, the pool test side filter, and numbered IO setup names.
 */
using SyreDor.ViewModels;
using SyreDor.Interfaces;
using SyreDor.IOs;
using SyreDor.Simulator;
using DradeZa.Drc;
using DradeZa.Drc.Data;
using DradeZa.Wpf.Framework;
using DradeZa.Wpf.Framework.UI;
using System.Windows;
using System.Windows.Controls;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.IOsParams;
using Newtonsoft.Json.Linq;

namespace SyreDor.ViewModels
{
    public enum RaceTabs
    {
        Meet = 0,
        Settings = 1,
        IO = 2,
        PoolConfig = 3,
        PoolTest = 4,
        Timing = 5,
        /// <summary>
        /// RACE_TAB_MEET and LapsTiming are aliases equal to Meet (0) and Timing (5).
        /// </summary>
        RACE_TAB_MEET = Meet,
        LapsTiming = Timing
    }

    public enum MeetGlobalsCtxSelectedTab
    {
        /// <summary>
        /// Team takes the value of RaceTabs.Settings, which is 1.
        /// </summary>
        Team = RaceTabs.Settings
    }

    public enum TWNewParamsTabDisplay
    {
        TwWaitingParametersPage = RaceTabs.Settings
    }

    /// <summary>
    /// Pool test side filter, by the index of its selector.
    /// </summary>
    public enum Side
    {
        Left,
        Right,
        Both
    }

    public enum DRCMeetTables
    {
        RECORDS = RaceTabs.Settings
    }
    enum IOSetupNames
    {
        SCB1 = 0,
        SCB2 = 1,
        SCB3 = 2,
        DH1 = 3,
        DH2 = 4,
        DH3 = 5
    }
}
