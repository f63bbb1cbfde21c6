namespace DradeZa.Quantum.UILib.Class
{
    using DradeZa.Quantum.UILib.BaseControl;

    /// <summary>
    /// Axiohm (APOS) two-colour tape printer: each line starts with ESC r n, which selects black
    /// (n = 0) or red (n = 1) ink.
    /// </summary>
    public class AxiohmCode : PrinterCode
    {
        private const char Esc = '\x1B';

        public override string BuildString(string txtLine, StPrinter.PrinterColorEnum prtColor)
        {
            char ink = prtColor == StPrinter.PrinterColorEnum.Normal ? '\x00' : '\x01';
            return new string(new[] { Esc, 'r', ink }) + txtLine;
        }
    }
}
