/*
 * Pairs a position with a length; the constructor sets both and they stay publicly writable.
 */
namespace SyreDor.IOs
{
    internal class IOSCB_AlphaFieldSize
    {
        public int m_Pos;
        public int m_Len;

        public IOSCB_AlphaFieldSize(int x, int cx)
        {
            this.m_Pos = x;
            this.m_Len = cx;
        }
    }
}
