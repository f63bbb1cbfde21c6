/*
 * Defines the text commands and display states for Picolo text output.
 */
using SyreDor;
using SyreDor.ViewModels;
using DradeZa;
using SyreDor.Interfaces;
using System.Windows;
using SyreDor.Simulator;
using SyreDor.IOsParams;
using DradeZa.Drc;
using DradeZa.Wpf.Framework;
using DradeZa.Drc.Data;
using System.Windows.Controls.Primitives;
using DradeZa.Wpf.Framework.UI;
using DradeZa.Drc.DataDirectAcces;

namespace SyreDor.IOs
{
    public enum PicoloTextCommand
    {
        Stop,
        ShowTitle,
        ShowStart,
        WaitStart,
        WaitFinish,
        ShowResultsNum,
        ShowResultsText,
        /// <summary>
        /// The timed aliases reuse command values: Timeout and After2Sec equal ShowTitle and
        /// ShowStart, After3Sec equals WaitStart, and After5Sec and After6Sec equal the two results
        /// commands.
        /// </summary>
        Timeout = ShowTitle,
        After2Sec = ShowStart,
        After3Sec = WaitStart,
        After5Sec = ShowResultsNum,
        After6Sec = ShowResultsText
    }
    public enum PicoloTextState
    {
        Inactive,
        Title,
        StartList,
        InRace,
        ResultNum,
        ResultText
    }
}
