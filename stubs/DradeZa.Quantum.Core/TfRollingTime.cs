// Stand-in for a rolling-time channel of the maker's timer, DradeZa.Quantum.Core.TfRollingTime: a handle on the
// timer's rolling time of that id, which runs in the stand-in timer (QuantumTimer) and raises its end of period
// there.
using DradeZa.Drc;

namespace DradeZa.Quantum.Core
{
    public class TfRollingTime
    {
        private readonly QuantumTimer m_Timer;
        private readonly TfRollTimeID m_RollTimeId;

        public TfRollingTime(QuantumTimer timer, TfRollTimeID rollTimeId)
        {
            m_Timer = timer;
            m_RollTimeId = rollTimeId;
        }

        // The start value of the last NewRollingTime; null before one.
        public StTime StartTime { get; private set; }

        // The stand-in counts up only, at the period's end each time (direction and repeatPeriod aside); the outputs
        // are not driven.
        public void NewRollingTime(TfRtStartMode startMode, TfRtCountDirection direction, StTime start, bool repeatPeriod, StTime period,
                                   byte pcDestination, TfOutputID[] outputs = null)
        {
            StartTime = start;
            m_Timer.NewRollingTime(m_RollTimeId, startMode, start, period, pcDestination);
        }

        public void NewState(TfRtNewState state, TfInputID inputId = TfInputID.TfiInputNone)
        {
            m_Timer.RtNewState(m_RollTimeId, state, inputId);
        }

        public void NewDestination(byte pcDestination, TfRtWhenNewDest when, TfInputID inputId = TfInputID.TfiInputNone)
        {
            m_Timer.RtNewDestination(m_RollTimeId, pcDestination, when, inputId);
        }
    }
}
