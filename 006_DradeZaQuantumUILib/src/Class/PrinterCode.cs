namespace DradeZa.Quantum.UILib.Class
{
    using DradeZa.Quantum.UILib.BaseView;
    using DradeZa.Quantum.UILib.BaseControl;

    #region Enums

    public enum ComTypeEnum
    {
        Serial,
        USB,
        Ethernet
    }

    public enum PrinterTypeEnum
    {
        Apos_Axiohm
    }

    public enum PrinterConnectionEnum
    {
        /// <summary>
        /// ToPCRs232 is skipped in PrintPaper; only ToTimerRs232 sends lines to the timer's port.
        /// </summary>
        ToPCRs232,
        ToTimerRs232
    }

    #endregion
}
