using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using DradeZa.Quantum.UILib.Class;

namespace SyreDor.Class
{
    #region QUANTUMAQ MEET OPTIONS XML
    /// <summary>
    /// Summary of a meet kept beside its data files (MeetInformations.xml).
    /// </summary>
    [Serializable]
    public class QuantumAQMeetOptions : XmlOptions
    {
        public QuantumAQMeetOptions()
        {
            m_MeetOptions = new MeetOptionsWA();
        }
        [XmlIgnore]
        public MeetOptionsWA m_MeetOptions;
        public MeetOptionsWA MeetOptions
        {
            get { return m_MeetOptions; }
            set
            {
                m_MeetOptions = value;
                OnPropertyChanged("MeetOptions");
            }
        }
    }

    [Serializable]
    public class MeetOptionsWA
    {
        public int NbOfCompetitors { get; set; }
        public int NbOfRaces { get; set; }
    }

    /// <summary>
    /// Meet folders that could not be deleted yet (Meet2Delete.xml).
    /// </summary>
    [Serializable]
    public class MeetDeleteWA
    {
        public MeetDeleteWA()
        {
            Directories2Delete = new List<string>();
        }
        public List<string> Directories2Delete { get; set; }
    }
    #endregion QUANTUMAQ MEET OPTIONS XML

    public class QuantumAQMeetOptionsAccess
    {
        private static QuantumAQMeetOptions m_Instance = null;

        public static QuantumAQMeetOptions Instance
        {
            get => m_Instance ?? (m_Instance = new QuantumAQMeetOptions());
        }
    }

    public class QuantumAQMeetDeleteAccess
    {
        private static QuantumAQMeetDelete m_Instance = null;

        /// <summary>
        /// The queue as kept in Meet2Delete.xml in the meets folder, read on first use.
        /// </summary>
        public static QuantumAQMeetDelete Instance
        {
            get => m_Instance ?? (m_Instance = XmlOptions.ReadOptions<QuantumAQMeetDelete>(SyreDor.ViewModels.MeetManagerViewModel.MeetsDirectory + "\\Meet2Delete.xml"));
        }
    }
}
