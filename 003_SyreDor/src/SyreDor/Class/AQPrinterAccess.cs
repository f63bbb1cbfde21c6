/*
 * Lazily creates one shared AQPrinter on first read of Instance and returns that same object on
 * every later read.
 */
using DradeZa.Drc.Data.QuantumAQ;

namespace SyreDor.Class
{
    public class AQPrinterAccess
    {
        private static AQPrinter m_Instance = null;

        public static AQPrinter Instance => m_Instance ?? (m_Instance = new AQPrinter());
    }
}
