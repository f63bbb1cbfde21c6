/*
 * Lists the kinds of timing pulse an event can carry: raw, backup or official.
 */
using SyreDor.Print;
using SyreDor.ViewModels;
using SyreDor.Simulator;
using SyreDor;
using DradeZa.Drc;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DradeZa.Drc.Data;
using DradeZa.Wpf.Framework;
using DradeZa.Wpf.Framework.UI;

namespace SyreDor.Events
{
    public enum P_Type
    {
        UNDEFINED,
        RAW_PULSE,
        BACKUP_PULSE,
        BACKUP_CALCULATED,
        OFFICIAL_PULSE,
        BACKUP_CALCULATED_OFFICIAL,
        OFFICIAL_EDITED,
        BACKUP_PULSE_OFFICIAL,
        /// <summary>
        /// Manual, Burel and BureLap are aliases with the values of OFFICIAL_EDITED, OFFICIAL_PULSE
        /// and BACKUP_PULSE_OFFICIAL, so each compares equal to its target.
        /// </summary>
        Manual = OFFICIAL_EDITED,
        Burel = OFFICIAL_PULSE,
        BureLap = BACKUP_PULSE_OFFICIAL
    }
}
