/*
 * Defines enumerations for arm state, module number, id kind and the source that arms the touch
 * pad.
 */
using System.Windows;
using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data;


namespace DradeZa.Drc.Data.QuantumAQ
{
    public enum ArmStatus
    {
        NotArmed,
        Armed,
        Invalid
    } //MvcExtCstObjects_ArmStatus
    public enum ModuleID
    {
        M0,
        M1,
        M2,
        M3,
        M4,
        M5,
        M6,
        M7,
        M8,
        M9,
        M10,
        M11,
        /// <summary>
        /// None comes after M11, so its underlying value is 12, one past the last module.
        /// </summary>
        None

    }
    public enum TypeOfID
    {
        LeftModuleID,
        RightModuleID,
        LaneID
    }
    public enum ArmTPSource
    {
        ManualCommand,
        AfterTime,
        AfterTouch

    } //MvcExtCstObjects_ArmTPSource
}
