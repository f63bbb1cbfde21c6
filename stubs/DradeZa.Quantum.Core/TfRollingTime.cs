// Stand-in for a rolling-time channel of the maker's timer, DradeZa.Quantum.Core.TfRollingTime: keeps what
// the program sets. Without a device the channel does not run, so no end of period is reported.
using DradeZa.Drc;

namespace DradeZa.Quantum.Core
{
    public class TfRollingTime
    {
        private readonly QuantumTimer m_Timer;
        private readonly TfRollTimeID m_RollTimeId;
        private TfRtStartMode m_StartMode;
        private TfRtCountDirection m_Direction;
        private bool m_RepeatPeriod;
        private StTime m_Period;
        private TfOutputID[] m_Outputs;
        private TfRtNewState m_State;
        private TfInputID m_StateInput;
        private byte m_PcDestination;
        private TfRtWhenNewDest m_WhenNewDestination;
        private TfInputID m_DestinationInput;

        public TfRollingTime(QuantumTimer timer, TfRollTimeID rollTimeId)
        {
            m_Timer = timer;
            m_RollTimeId = rollTimeId;
        }

        // The start value of the last NewRollingTime; null before one.
        public StTime StartTime { get; private set; }

        public void NewRollingTime(TfRtStartMode startMode, TfRtCountDirection direction, StTime start, bool repeatPeriod, StTime period,
                                   byte pcDestination, TfOutputID[] outputs = null)
        {
            m_StartMode = startMode;
            m_Direction = direction;
            StartTime = start;
            m_RepeatPeriod = repeatPeriod;
            m_Period = period;
            m_PcDestination = pcDestination;
            m_Outputs = outputs ?? new TfOutputID[0];
        }

        public void NewState(TfRtNewState state, TfInputID inputId = TfInputID.TfiInputNone)
        {
            m_State = state;
            m_StateInput = inputId;
        }

        public void NewDestination(byte pcDestination, TfRtWhenNewDest when, TfInputID inputId = TfInputID.TfiInputNone)
        {
            m_PcDestination = pcDestination;
            m_WhenNewDestination = when;
            m_DestinationInput = inputId;
        }
    }
}
