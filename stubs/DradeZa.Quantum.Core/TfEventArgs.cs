// Stand-in for the event data and handler delegates of the maker's timing-device library (DradeZa.Quantum.Core).
using System;
using DradeZa.Drc;

namespace DradeZa.Quantum.Core
{
    public delegate void InputPulseHandler(object sender, TfInputPulseEventArgs e);
    public delegate void TsInputPulseHandler(object sender, TfTsInputPulseEventArgs e);
    public delegate void RollingTimeEndPeriodHandler(object sender, TfRollingTimeEndPeriodEventArgs e);
    public delegate void HarnessStatusHandler(object sender, TfHarnessStatusEvtArgs e);

    public class TfInputPulseEventArgs : EventArgs
    {
        public TfInputPulseEventArgs(TfInputID inputId, StTime dayTimeAtPulse, bool realPulse)
        {
            InputID = inputId;
            DayTimeAtPulse = dayTimeAtPulse;
            RealPulse = realPulse;
        }

        public TfInputID InputID { get; }
        // Day time of the pulse in µs.
        public StTime DayTimeAtPulse { get; }
        // False for a pulse that did not come from a timer input (an edited start).
        public bool RealPulse { get; }
    }

    public class TfTsInputPulseEventArgs : EventArgs
    {
        public TfTsInputPulseEventArgs(TfTsInputID inputId, StTime dayTimeAtPulse, bool realPulse)
        {
            InputID = inputId;
            DayTimeAtPulse = dayTimeAtPulse;
            RealPulse = realPulse;
        }

        public TfTsInputID InputID { get; }
        public StTime DayTimeAtPulse { get; }
        public bool RealPulse { get; }
    }

    public class TfKeepAliveEventArgs : EventArgs
    {
        public TfKeepAliveEventArgs(bool isAlive)
        {
            IsAlive = isAlive;
        }

        public bool IsAlive { get; }
    }

    public class TfSynchroEventArgs : EventArgs
    {
        public TfSynchroEventArgs(bool gpsSynchro, StTime synchronizedAt, TfInputID synchronizedBy)
        {
            GpsSynchro = gpsSynchro;
            SynchronizedAt = synchronizedAt;
            SynchronizedBy = synchronizedBy;
        }

        public bool GpsSynchro { get; }
        public StTime SynchronizedAt { get; }
        // The input whose pulse synchronised the timer, iidManual for a synchronisation by command.
        public TfInputID SynchronizedBy { get; }
    }

    // Raised by a timer rolling time at the end of each period, with its value then.
    public class TfRollingTimeEndPeriodEventArgs : EventArgs
    {
        public TfRollingTimeEndPeriodEventArgs(TfRollTimeID rollingTimeId, StTime rollingTimeValue, byte pcDestination)
        {
            RollingTimeId = rollingTimeId;
            RollingTimeValue = rollingTimeValue;
            PcDestination = pcDestination;
        }

        public TfRollTimeID RollingTimeId { get; }
        public StTime RollingTimeValue { get; }
        public byte PcDestination { get; }
    }

    // Raised by the timer's GPS receiver (none without a device); a zero time means too few satellites.
    public class TfGpsTimeEvtArgs : EventArgs
    {
        public StTime GpsDayTime { get; private set; }
    }

    // Raised by the timer for the harnesses (none without a device): bit i is module i.
    public class TfHarnessStatusEvtArgs : EventArgs
    {
        public int StatusH1_1 { get; private set; }
        public int StatusH1_2 { get; private set; }
        public int StatusH2_1 { get; private set; }
        public int StatusH2_2 { get; private set; }
    }
}
