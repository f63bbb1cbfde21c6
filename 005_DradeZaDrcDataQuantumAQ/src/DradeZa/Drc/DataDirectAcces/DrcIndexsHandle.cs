namespace DradeZa.Drc.DataDirectAcces
{
    /// <summary>
    /// One level of an index path: the handle or index of the element at that level (m_iI1) and
    /// the engine's store node behind it (m_iI2). m_iI3 and m_iI4 are free for the level's own use.
    /// </summary>
    internal class DrcIndexsHandle : DrcIndexsList
    {
        public DrcIndexsHandle()
        {
        }

        public DrcIndexsHandle(DrcIndexsHandle Src)
        {
            m_iI1 = Src.m_iI1;
            m_iI2 = Src.m_iI2;
            m_iI3 = Src.m_iI3;
            m_iI4 = Src.m_iI4;
        }

        internal uint m_iI1;
        internal uint m_iI2;
        internal uint m_iI3;
        internal uint m_iI4;
    }
}
