/*
 * Contract for an input/output connection shown on a dashboard. It builds and holds its context
 * menu and exposes wrapped values for enablement, activity, connection, direction, progress and
 * name.
 */
using DradeZa;
using System;
using SyreDor.ViewModels;
using SyreDor.Interfaces;
using SyreDor.Simulator;
using System.Net.NetworkInformation;
using System.Windows;
using System.Net.Sockets;
using DradeZa.Drc;
using System.IO.Ports;
using DradeZa.Wpf.Framework;
using System.Collections.ObjectModel;
using DradeZa.Drc.Data;
using System.Windows.Controls.Primitives;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Drc.DataDirectAcces;
using Newtonsoft.Json;

namespace SyreDor.Interfaces
{
    public interface IODashBoard
    {
        ObservableCollection<WPFMenuItem> CreateContextMenu();
        ObservableCollection<WPFMenuItem> ContextMenu { get; set; }
        /// <summary>
        /// Enabled and IsConnected are int rather than bool, so they can carry more than two
        /// states.
        /// </summary>
        CustomDataWrapper<int> Enabled { get; set; }
        CustomDataWrapper<bool> IsIOActive { get; set; }
        CustomDataWrapper<int> IsConnected { get; set; }
        CustomDataWrapper<bool> IsBidirectional { get; set; }
        CustomDataWrapper<bool> Progressing { get; set; }
        CustomDataWrapper<int> Progress { get; set; }
        CustomDataWrapper<string> Name { get; set; }

    }
}
