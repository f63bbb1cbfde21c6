using SyreDor.Class;
using DradeZa.Drc.Data.QuantumAQ;
using DradeZa.Quantum.Core;

namespace SyreDor.Simulator
{
    public partial class SimulatorSW
    {
        /// <summary>
        /// Timer task planned by GenerateMessages at the play time of one event: fires that pulse
        /// on the timer as a simulated pulse and frees its place in the planned load.
        /// </summary>
        private void ExecuteTask(long indexDict, long plannedTask, object item, object sender)
        {
            if (m_TasksLoad > 0)
                m_TasksLoad--;
            m_LastIndexDictPlayed = (int)indexDict;

            Event ev = item as Event;
            if (ev == null)
                return;

            // Starts and touchpads are plain inputs; platforms and buttons are time-stamp inputs.
            if (ev.Element != 1 || ev.Contact == Contact.TouchPad || ev.Contact == Contact.Start)
                m_Timer.SimulateInputPulse(ev.TimerInputId, ev.IsArmed ? TfSimulationArmMode.Forced : m_InputArmMode, m_InputEnabledMode);
            else
                m_Timer.SimulateTsInputPulse(ev.TimerExtendedInputId, m_InputEnabledMode);

            AQDebugAccess.Instance.DebugMessage(DebugCategory.Simulator, "Pulse played, index " + indexDict + ", task " + plannedTask + ":" + ev);
        }
    }
}
