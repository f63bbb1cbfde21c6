/*
 * Names the title variants of a heat for display and printing.
 */
using DradeZa.Drc.Data;

namespace DradeZa.Drc.Data.QuantumAQ
{
    public enum HeatTitle
    {
        TopLeftWindow,
        ShortHeat,
        TextLine17Char,
        ScbTitle,
        PrtTitle,
        PrtSummaryTitle
    } //ADB_HeatTitle
}
