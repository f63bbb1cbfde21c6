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
        /// ToPCRs232 is skipped in PrintPaper; ToTimerRs232 and UsbOptional send lines to the timer's port.
        /// </summary>
        ToPCRs232,
        ToTimerRs232,
        UsbOptional
    }

    #endregion

    /// <summary>
    /// Turns a printer line into the text a given printer model needs, its control codes
    /// included.
    /// </summary>
    public abstract class PrinterCode
    {
        public abstract string BuildString(string txtLine, StPrinter.PrinterColorEnum prtColor);
    }
}
