/*
 * Builds a start pulse's display text from bindable Selected and Armed flags and the pulse time. A
 * change to Selected rebuilds it through Refresh, while other changes need an explicit Refresh
 * call.
 */
using System.ComponentModel;
using DradeZa.Drc.DataDirectAcces;
using DradeZa.Quantum.Core;

namespace SyreDor.Events
{
    public class OneStartPulse
    {
        public OneStartPulse()
        {
            Selected = new CustomDataWrapper<bool>();
            DayTime = new CustomDataWrapper<string>();
            Armed = new CustomDataWrapper<bool>();
            // Only Selected is watched, so changes to Armed or m_Args reach DayTime only after
            // Refresh is called.
            Selected.PropertyChanged += delegate(object s, PropertyChangedEventArgs a)
            {
                OnSelectedChanged(a);
            };
        }
        public TfInputPulseEventArgs m_Args;
        public CustomDataWrapper<string> DayTime { get; set; }
        public CustomDataWrapper<bool> Selected { get; set; }
        public CustomDataWrapper<bool> Armed { get; set; }

        private void OnSelectedChanged(PropertyChangedEventArgs a)
        {
            if (a.PropertyName != "Value")
                return;
            Refresh();
        }

        public void Refresh()
        {
            // Text containing Edit keeps just the selection marker, so a selected entry gives
            // *Edit; otherwise selected and armed together put *+ before the time.
            if (DayTime.Value != null && DayTime.Value.Contains("Edit"))
                DayTime.Value = (Selected.Value ? "*" : "") + "Edit";
            else
                DayTime.Value = (Selected.Value ? "*" : "") + (Armed.Value ? "+" : "") +
                                    m_Args.DayTimeAtPulse.ToString("hh:mm:ss.dcmd");
            if (m_Args != null && !m_Args.RealPulse)
                DayTime.Value += "M";
        }
    }
}
