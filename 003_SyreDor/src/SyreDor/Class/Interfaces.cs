/*
 * Declares callback signatures for connector state changes and text messages, each with a sender
 * id and, in the 2 forms, a sub-sender id. It also declares the SCB state and readiness
 * enumerations.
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
using SyreDor.IOsParams;
using System.Windows.Controls;

namespace SyreDor.Class
{
    public delegate void StateChangeEvent(int sender, ConnectorState newState);
    public delegate void StateChangeEvent2(int sender, int subSender, ConnectorState newState);
    public delegate void StringMessageEvent(int sender, string message);
    public delegate void StringMessageEvent2(int sender, int subSender, string message);

    public enum SCBState
    {
        On,
        Off,
        Results,
        RaceIsOfficial,
        EnteredResultView,
        ClosedResultView,
        Refresh
    }
    /// <summary>
    /// Unused is value 0, the default for an unset field.
    /// </summary>
    public enum ReadyState
    {
        Unused,
        Waiting,
        Ok,
        Abnormal
    }
}
