/*
 * Builds a list's array of index handles from its parent's handles, either one-for-one or with one
 * extra handle appended, and links the list to that parent.
 */
namespace DradeZa.Drc.DataDirectAcces
{
    internal class DrcIndexsList
    {
        public DrcIndexsList()
        {
        }

        /// <summary>
        /// Each parent handle goes through the DrcIndexsHandle constructor into a same-length
        /// array. With no parent, or a parent without handles, m_Indexs becomes null. A null parent
        /// leaves any earlier m_Parent in place.
        /// </summary>
        internal void NewIndexs(DrcIndexsList Parent)
        {
            if ((Parent != null) && (Parent.m_Indexs != null))
            {
                int iNb = Parent.m_Indexs.Length;
                m_Indexs = new DrcIndexsHandle[iNb];
                for (int i = 0; i < iNb; i++)
                {
                    m_Indexs[i] = new DrcIndexsHandle(Parent.m_Indexs[i]);
                }
            }
            else m_Indexs = null;
            if (Parent != null)
            {
                m_Parent = Parent;
            }
        }

        /// <summary>
        /// A parent with 2 handles gives 3 entries, with Current at index 2; without parent handles
        /// the array holds Current alone. Current is assigned as given rather than passed through
        /// the constructor.
        /// </summary>
        internal void NewIndexs(DrcIndexsList Parent, DrcIndexsHandle Current)
        {
            if ((Parent != null) && (Parent.m_Indexs != null))
            {
                int iNb = Parent.m_Indexs.Length;
                m_Indexs = new DrcIndexsHandle[iNb + 1];
                for (int i = 0; i < iNb; i++)
                {
                    m_Indexs[i] = new DrcIndexsHandle(Parent.m_Indexs[i]);
                }
                m_Indexs[iNb] = Current;
            }
            else
            {
                DrcIndexsHandle[] lHandles = new DrcIndexsHandle[1];
                m_Indexs = lHandles;
                lHandles[0] = Current;
            }
            if (Parent != null)
            {
                m_Parent = Parent;
            }
        }

        internal DrcIndexsHandle[] m_Indexs;
        internal DrcIndexsList m_Parent;
        internal ushort m_NbMember;
    }
}
