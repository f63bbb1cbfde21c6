/*
 * Holds the competitor map of the competitors table passed to Initialize, and creates new
 * competitors under the lowest unused id. Initialize must run first: it stores the table and an
 * ID, drops any cached map and raises a change notification. The Competitors getter loads the map
 * on first read once the table is open, switches it to asynchronous read-write refresh and
 * notifies again. CreateOneCompetitor takes its id from DetermineCompetitorId, which scans that
 * map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.BaseView;

namespace SyreDor.Class
{
    public class CompetitorsContext : ADrcContext
    {
        #region Properties

        MvvmExtCstCompetitorObsMapBin m_Competitors = null;

        private MvvmExtQuantumAQFT_COMPETITORS CompetitorsFT { get; set; }

        public override void Initialize(params object[] args)
        {
            // Clearing the cache forces the next Competitors read to load from the newly supplied
            // table.
            m_Competitors = null;

            // If args[0] is not of the expected type, CompetitorsFT becomes null and Competitors
            // then stays null.
            if (args.GetLength(0) > 0)
                CompetitorsFT = args[0] as MvvmExtQuantumAQFT_COMPETITORS;

            if (args.GetLength(0) > 1)
                ID = args[1];

            UseMvvmNotification = true;
            NotifyPropertiesChanged();
        }

        public bool UseMvvmNotification { get; private set; }


        public MvvmExtCstCompetitorObsMapBin Competitors
        {
            get
            {
                // Loading is retried on every read while the map is still null, for example when
                // the table was not yet open on an earlier read.
                if (m_Competitors == null && CompetitorsFT != null)
                {
                    if (CompetitorsFT.IsOpen())
                    {
                        // Any exception during loading is swallowed, and the getter returns
                        // whatever m_Competitors holds, possibly null.
                        try
                        {
                            m_Competitors = CompetitorsFT.CompetitorsStringMapMvvm;

                            // m_Competitors can be null if for example
                            //      the Static DataAccess is not filled yet (case CT_CLIENT_APP)

                            if (m_Competitors != null)
                                (m_Competitors as MvvmExtCstCompetitorObsMapBin).SetDrcDataMode(DrcDataMode.RW_REFRESH_ASYNC, UseMvvmNotification);

                            NotifyPropertiesChanged();
                        }
                        catch
                        {
                        }
                    }
                }
                return m_Competitors;
            }
            set { m_Competitors = value; }
        }


        #endregion

        #region Tools
        public MvvmExtCstCompetitor CreateOneCompetitor()
        {
            try
            {
                int newId = DetermineCompetitorId();
                // If Competitors is null or item creation throws, the exception is logged below
                // and null is returned instead of a competitor.
                MvvmExtCstCompetitor result = (MvvmExtCstCompetitor)Competitors.CreateItem((ulong)newId);
                result.CompetitorId.Value = newId;


                return result;
            }
            catch (Exception e)
            {
                Misc.LogException(this.GetType().ToString(),
                                                System.Reflection.MethodBase.GetCurrentMethod().Name,
                                                0,
                                                e.Message,
                                                System.Diagnostics.EventLogEntryType.Error);

                return null;
            }
        }

        /// <summary>
        /// Returns the smallest positive id not used by any competitor. For ids {1, 2, 4}, 1 and 2
        /// are found, 3 is not, so the result is 3; an empty map gives 1.
        /// </summary>
        public int DetermineCompetitorId()
        {
            if(Competitors.Count == 0)
            {
                return 1;
            }

            //look for holes
            List<int> ids = new List<int>();

            foreach (MvvmExtCstCompetitor comp in Competitors)
            {
                ids.Add(comp.CompetitorId.Value);
            }

            int prevId = 1;

            // Each step rescans the whole id list, so the cost grows with the square of the
            // competitor count.
            while (ids.Any(c => c == prevId))
            {
                prevId++;
            }

            return prevId;
        }

        #endregion

        #region INotifyPropertyChanged Members

        private void NotifyPropertiesChanged()
        {
            OnPropertyChanged("Competitors");
        }

        #endregion
    }
}
