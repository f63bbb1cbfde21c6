using System.Collections.Generic;

namespace DradeZa.Drc.DataDirectAcces
{
    /// <summary>
    /// Static holder for the table of open files, keyed by an int id; it is shared by every wrapper
    /// type whose static constructor calls Init.
    /// </summary>
    internal class CstDrcCategTools
    {
        public CstDrcCategTools()
        {
        }

        private static bool m_bInitOk = false;

        /// <summary>
        /// Allocates the table of open files once; every later call finds it in place.
        /// </summary>
        internal static void Init()
        {
            lock (typeof(CstDrcCategTools))
            {
                if (!m_bInitOk)
                {
                    m_OpenFiles = new Dictionary<int, DrcFileM>();
                    m_bInitOk = true;
                }
            }
        }

        private static int m_iEndNetAppId;
        internal static Dictionary<int, DrcFileM> m_OpenFiles;
    }
}
