/*
 * Keeps one on/off switch per DebugCategory value and gates log output on those switches. It also
 * drives a repeating timer cycle that raises and lowers the TimerActions ready flag. The
 * constructor fills the list with every enum value switched off. The lookups in ShouldBeVisible
 * and EnableCategory read the list of the instance returned by AQDebugAccess.Instance, not this
 * object's own field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Drc.DataDirectAcces;

using SyreDor.DataAccess;

namespace SyreDor.Class
{
    public class AQDebug
    {
        /// <summary>
        /// One row of the category list, holding the enum name as text and its enabled flag in
        /// bindable wrappers.
        /// </summary>
        public class OneCategory
        {
            public OneCategory()
            {
                Name = new CustomDataWrapper<string>();
                Enable = new CustomDataWrapper<bool>();

            }
            public CustomDataWrapper<string> Name { get;private set; }
            public CustomDataWrapper<bool> Enable { get;private set; }
          }

        public ObservableCollection<OneCategory> m_CategoriesList;
        public ObservableCollection<OneCategory> CategoriesList
        {
            get
            {
                return m_CategoriesList; 
            }
        }

        public Chrono m_AppChrono = new Chrono();
        private readonly Dictionary<ModuleID, StTime> m_ModuleTimeDict = new Dictionary<ModuleID, StTime>();
        #region Debug Output

        public AQDebug()
        {
            // One entry per enum value, in enum order, all disabled, so every category is silent
            // until EnableCategory or a binding turns it on.
            m_CategoriesList = new ObservableCollection<OneCategory>();
            Array enumValues = System.Enum.GetValues(typeof(DebugCategory));

            foreach (var val in enumValues)
            {
                OneCategory Onecategory = new OneCategory();
                Onecategory.Name.Value = val.ToString();
                Onecategory.Enable.Value = false;

                m_CategoriesList.Add(Onecategory);
            }
        }

        /// <summary>
        /// The message is logged only when the category is enabled; formatParams are passed through
        /// unchanged.
        /// </summary>
        public void DebugMessage(DebugCategory category, string message, params object[] formatParams)
        {
            if (ShouldBeVisible(category))
            {
                DrcApp.Log(message, formatParams);
            }
        }

        public void TimerLogMessage(string message, params object[] formatParams)
        {
            StTimerShell.NewTimer.Log(message, formatParams);
        }

        public bool IsDebugEnabled(DebugCategory category)
        {
            if (ShouldBeVisible(category))
                return true;
            return false;
        }

        /// <summary>
        /// Matches by comparing the enum's ToString with the stored name and stops at the first
        /// match; a category with no row changes nothing.
        /// </summary>
        public void EnableCategory(DebugCategory category, bool enable)
        {
            foreach (OneCategory OneCategory in AQDebugAccess.Instance.CategoriesList)
            {
                if (OneCategory.Name.Value == category.ToString())
                {
                    OneCategory.Enable.Value = enable;
                    return;
                }
            }
        }

        void OnPulseReceived(Int64 seqId, Int64 dummy2, Object param1, Object param2)
        {
        }

        /// <summary>
        /// Only RunningTime data with the AXISSPEED or REALTIME subtype clears the per-module time
        /// dictionary; any other data or a non-IOData object is ignored.
        /// </summary>
        void OnIOData(Int64 seqId, Int64 dummy2, Object objIODATA, Object param2)
        {
            IOData data = objIODATA as IOData;
            if (data == null)
                return;
            if (data.Type != IODType.RunningTime)
                return;
            IODSRunningTime runTime = (IODSRunningTime)data.Subtype;
            if (runTime == IODSRunningTime.AXISSPEED || runTime == IODSRunningTime.REALTIME)
            {
                // clear module reception chrono
                m_ModuleTimeDict.Clear();
            }
        }

        /// <summary>
        /// Returns false both when the category is disabled and when no row carries its name.
        /// </summary>
        public static bool ShouldBeVisible(DebugCategory category)
        {
            foreach (OneCategory OneCategory in AQDebugAccess.Instance.CategoriesList)
            {
                if (OneCategory.Name.Value == category.ToString())
                {
                    if (OneCategory.Enable.Value)
                        return true;
                    else
                        return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the cycle: a pending PrepareOutputTestOn is removed and it is rescheduled with a
        /// 2 * 1000 argument.
        /// </summary>
        public void StartPrepareOutputTest()
        {
            DrcApp.Remove(PrepareOutputTestOn);
            DrcApp.Timer(PrepareOutputTestOn, 0, 0, null, 2 * 1000, 0, DrcCmd.MSG_DIS_DATA);
        }

        /// <summary>
        /// While the timer shell reports alive, sets ready to true and schedules the Off step with
        /// a 1 * 1000 argument; otherwise it reschedules itself with the same argument and retries.
        /// </summary>
        private void PrepareOutputTestOn(long p1, Int64 p2, Object data, Object sender)
        {
            if (StTimerShell.NewTimer.IsTimerAlive)
            {
                TimerActionAccess.Instance.SetReady(true);
                DrcApp.Remove(PrepareOutputTestOff);
                DrcApp.Timer(PrepareOutputTestOff, 0, 0, null, 1 * 1000, 0, DrcCmd.MSG_DIS_DATA);
            }
            else
            {
                DrcApp.Remove(PrepareOutputTestOn);
                DrcApp.Timer(PrepareOutputTestOn, 0, 0, null, 1 * 1000, 0, DrcCmd.MSG_DIS_DATA);
            }
            return;
        }

        /// <summary>
        /// Lowers the ready flag and calls GetReady(0) only while the timer is alive, but always
        /// schedules the On step again, so the cycle keeps running once started.
        /// </summary>
        private void PrepareOutputTestOff(long p1, Int64 p2, Object data, Object sender)
        {
            if (StTimerShell.NewTimer.IsTimerAlive)
            {
                InputContactStatusManager.Instance.GetReady(0);
                TimerActionAccess.Instance.SetReady(false);
            }
            DrcApp.Remove(PrepareOutputTestOn);
            DrcApp.Timer(PrepareOutputTestOn, 0, 0, null, 1 * 1000, 0, DrcCmd.MSG_DIS_DATA);
            return;
        }

        #endregion
    }
}
