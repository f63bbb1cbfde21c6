/*
 * Holds a names array and a two-dimensional int size table.
 */
namespace DradeZa.Drc.DataDirectAcces
{
    internal class DrcObjectHelper
    {
        public DrcObjectHelper()
        {
        }

        internal string[] m_csaNames;
        internal int[,] m_iaSizes;
    }
}
