/*
 * Hands out one lazily created TimerActions shared by all callers; the first read of Instance
 * creates it, and later reads return it.
 */
using DradeZa.Drc;
using DradeZa.Drc.Data;
using DradeZa.Drc.Data.QuantumAQ;


namespace SyreDor.Class
{
    public class TimerActionAccess
    {
        private static TimerActions m_Instance = null;
        public static TimerActions Instance
        {
            get
            {
                if (m_Instance == null)
                    m_Instance = new TimerActions();
                return m_Instance;
            }
        }
    }
}
