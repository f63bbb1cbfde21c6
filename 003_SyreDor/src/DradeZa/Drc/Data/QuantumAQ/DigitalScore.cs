using SyreDor.ViewModels;
using DradeZa;
using DradeZa.Drc.Data;
using System.Windows;
using System.Windows.Controls;
using DradeZa.Drc;
using Xceed.Wpf.Toolkit;
using SyreDor.IOs;
using SyreDor.Simulator;
using DradeZa.Drc.Data.QuantumAQ;
using Newtonsoft.Json;
using DradeZa.Drc.Picolo;
using DradeZa.Wpf;
using DradeZa.Move.VirtualIO;
using DradeZa.Drc.VirtualIO;
using System.Printing;
using ST.Translation;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Wpf.Framework.Logging;
using SyreDor.Events;
using Newtonsoft.Json.Converters;
using SyreDor.IOsParams;
using System.Windows.Controls.Primitives;
using DradeZa.Drc.UdpIO;

namespace DradeZa.Drc.Data.QuantumAQ
{
    using SyreDor.Events;
    using DradeZa.Drc.Picolo;

    using DradeZa.Drc.UdpIO;

    using DradeZa.Move.VirtualIO;
    using DradeZa.Wpf.Framework;
    using PPosition = Point;
    using PSize = Size;

    /// <summary>
    /// None comes last, so it is not the default value; a zero value means HA1.
    /// </summary>
    public enum HAId
    {
        HA1,
        HA2,
        None
    }
    public enum HASide
    {
        Left,
        Right,
        None
    }

    /// <summary>
    /// As with HAId, a default StartId is ST1, not None.
    /// </summary>
    public enum StartId
    {
        ST1,
        ST2,
        None
    }

    /// <summary>
    /// Says on which side of the pool the starts or finishes are placed.
    /// </summary>
    public enum StartFinishPlaceEnum
    {
        AllFinishesLeft,
        AllFinishesRight,
        AllStartLeft,
        AllStartRight
    }
}
