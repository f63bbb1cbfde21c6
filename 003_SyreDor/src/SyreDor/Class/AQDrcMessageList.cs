/*
 * Tracks one registration handle per message name, so that messages can be registered and
 * unregistered with DrcApp. Registering a name that is already present first unregisters the old
 * handle. This keeps the dictionary and DrcApp in step.
 */
using System.Collections.Generic;
using DradeZa.Drc;

namespace SyreDor.Class
{
    //-------------------------------------------------------------------
    public class AQDrcMessageList
    {
        //-----------------------------------------------------------
        public void RegUnregOneMess(bool fRegister, string msg, StNetTask task)
        {
            if (fRegister)
            {
                // Without this removal, Add below would throw on the duplicate key and the earlier
                // handle would stay registered with DrcApp.
                if (m_DRCMessDict.ContainsKey(msg))
                {
                    DrcApp.UnRegMess(m_DRCMessDict[msg]);
                    m_DRCMessDict.Remove(msg);
                }
                int res = DrcApp.RegMess(msg, task);
                m_DRCMessDict.Add(msg, res);
            }
            else
            {
                // Unregistering a name that was never registered does nothing.
                if (m_DRCMessDict.ContainsKey(msg))
                {
                    DrcApp.UnRegMess(m_DRCMessDict[msg]);
                    m_DRCMessDict.Remove(msg);
                }
            }
        }

        #region Privates

        private readonly Dictionary<string, int> m_DRCMessDict = new Dictionary<string, int>();

        #endregion
    }

}
