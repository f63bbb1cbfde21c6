/*
 * Defines enumerations for the HA identifier and its side, the start identifier, and where starts
 * and finishes are placed. Each of the first three ends with None as a no-value member.
 */
using SyreDor.ViewModels;
using DradeZa;
using DradeZa.Drc.Data;
using System.Windows;
using System.Windows.Controls;
using DradeZa.Drc;
using SyreDor.IOs;
using SyreDor.Simulator;
using DradeZa.Drc.Data.QuantumAQ;
using Newtonsoft.Json;
using DradeZa.Wpf;
using System.Printing;
using DradeZa.Wpf.Framework.UI;
using SyreDor.Events;
using Newtonsoft.Json.Converters;
using SyreDor.IOsParams;
using System.Windows.Controls.Primitives;

namespace DradeZa.Drc.Data.QuantumAQ
{
    using SyreDor.Events;


    using DradeZa.Wpf.Framework;
    using PPosition = Point;
    using PSize = Size;

    public enum HAId
    {
        HA1,
        HA2,
        /// <summary>
        /// None has value 2, right after the two real ids; HASide and StartId follow the same
        /// layout.
        /// </summary>
        None
    }
    public enum HASide
    {
        Left,
        Right,
        None
    }

    public enum StartId
    {
        ST1,
        ST2,
        None
    }

    public enum StartFinishPlaceEnum
    {
        AllFinishesLeft,
        AllFinishesRight,
        AllStartLeft,
        AllStartRight,
        FinishesLeftAuto,
        OneHAFinishesLeftOtherRight
    }
}
