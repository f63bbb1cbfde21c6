// Stand-in for the maker's timer clock synchronisation DradeZa.Quantum.Core.TfSynchronization: sets the
// stand-in timer's day time now, at a given time, or at the next pulse on an input. A GPS synchronisation
// never completes: the stand-in has no GPS receiver.
using System;
using DradeZa.Drc;

namespace DradeZa.Quantum.Core
{
    public class TfSynchronization
    {
        private readonly QuantumTimer m_Timer;

        public TfSynchronization(QuantumTimer timer)
        {
            m_Timer = timer;
        }

        public event EventHandler<TfSynchroEventArgs> OnTimerSynchronized;

        public void ImmediateSynchronizationAtNow()
        {
            StTime now = new StTime(StPrecision.Us);
            now.Now();
            ImmediateSynchronizationAt(now);
        }

        public void ImmediateSynchronizationAt(StTime dayTime)
        {
            m_Timer.SetDayTime(dayTime);
            TfSynchroEventArgs args = new TfSynchroEventArgs(false, dayTime, TfInputID.iidManual);
            m_Timer.RaiseUI(() => RaiseTimerSynchronized(args));
        }

        // At the next pulse on the input the timer takes dayTime (see QuantumTimer.SimulateInputPulse).
        public void PulseSynchronization(TfInputID inputId, StTime dayTime)
        {
            m_Timer.ArmPulseSynchronization(this, inputId, dayTime);
        }

        public void GpsSynchronization(StTime gpsTime, StTime utcOffset)
        {
        }

        public void CancelSynchronization()
        {
            m_Timer.CancelPulseSynchronization(this);
        }

        internal void RaiseTimerSynchronized(TfSynchroEventArgs args)
        {
            OnTimerSynchronized?.Invoke(this, args);
        }
    }
}
