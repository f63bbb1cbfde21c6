/*
 * Wraps one MeetDeleteWA, created in the constructor so it starts non-null, behind a property
 * whose setter calls OnPropertyChanged with the property name.
 */
using System;
using System.Windows;
using System.Xml.Serialization;
using DradeZa.Quantum.UILib.Class;

namespace SyreDor.Class
{
    #region QUANTUMAQ MEET DELETE XML
    [Serializable]
    public class QuantumAQMeetDelete : XmlOptions
    {
        public QuantumAQMeetDelete()
        {
            m_MeetDelete = new MeetDeleteWA();
        }
        /// <summary>
        /// XmlIgnore keeps this public field out of XML, so the object is serialized only once,
        /// through MeetDelete.
        /// </summary>
        [XmlIgnore]
        public MeetDeleteWA m_MeetDelete;
        public MeetDeleteWA MeetDelete
        {
            get { return m_MeetDelete; }
            set
            {
                m_MeetDelete = value;
                OnPropertyChanged("MeetDelete");
            }
        }
    }
    #endregion QUANTUMAQ MEET DELETE XML
}
