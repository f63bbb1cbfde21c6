/*
 * Holds one choice of delay for the next sync pulse. AppUpdateInfo takes the current time and
 * finds the first multiple of Modulo that lies more than Delay ahead. It stores that time in
 * PulseTime and builds a label such as "delta: (time)" in DisplayValue.
 */
using System;

using DradeZa.Drc;
using DradeZa.Quantum.Core;

using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.UILib.BaseView;


namespace SyreDor.ViewModels
{
    public class NextPulseElem
    {

        public NextPulseElem()
        {
            DisplayValue = new CustomDataWrapper<string>();
        }
        public StTime PulseTime { get; set; }
        public long Modulo { get; set; }
        public long Delay { get; set; }
        public string DeltaString { get; set; }
        public CustomDataWrapper<string> DisplayValue { get; set; }

        /// <summary>
        /// Example with t_milliSec = 95000, Delay = 30000 and Modulo = 30000: 95000 + 30001 =
        /// 125001, and 125001 minus (125001 % 30000 = 5001) gives 120000. A Modulo of zero raises a
        /// DivideByZeroException, which the catch below logs.
        /// </summary>
        public void AppUpdateInfo(StTime timeNow)
        {
            try
            {

                long t_milliSec = timeNow.Time / 1000;
                t_milliSec += Delay + 1;
                t_milliSec -= (t_milliSec % Modulo);
                // PulseTime is created on first use and reused afterwards, so any holder of its
                // reference sees later updates.
                if (PulseTime == null)
                {
                    PulseTime = new StTime(StPrecision.Second);

                }
                PulseTime.Precision = StPrecision.Second;
                PulseTime.Time = t_milliSec;
                DisplayValue.Value = String.Format("{0,5}: ({1})", DeltaString, PulseTime.ToString("HH:MM:SS"));


            }
            catch (Exception ex)
            {
                DradeZa.Quantum.UILib.BaseView.Misc.LogException(this.GetType().ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
            }

        }
    }


}
