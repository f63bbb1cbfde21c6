// Stand-in for the value classes and constants of the maker's timing-device library (DradeZa.Quantum.Core).
namespace DradeZa.Quantum.Core
{
    public class TfSerialParameter
    {
        public TfSerialPortID SerialNr { get; set; }
        public TfSerialPortSpeed SerialSpeed { get; set; }
        public TfSerialPortParity SerialParity { get; set; }
        public TfSerialPortStopBits SerialStopBit { get; set; }
        public TfSerialPortData SerialDataLen { get; set; }
    }

    // Board versions (none read without a device).
    public class TfTimerBoardVersion
    {
        public int TimerBoardMainVersion { get; }
        public int TimerBoardMinorVersion { get; }
        public int InterfaceBoardMainVersion { get; }
        public int InterfaceBoardMinorVersion { get; }
    }

    // Voltages in V (none measured without a device).
    public class TfVoltageMeasure
    {
        public decimal AuxVoltage1 { get; }
        public decimal AuxVoltage2 { get; }
        public decimal QuantumInputVoltage { get; }
    }

    // The PC serial port that links to the timer; AllComPorts lists the PC's COM ports.
    public class SerialPortConfiguration
    {
        public string PortName { get; set; }
        public PcSerialPortSpeed SerialPortSpeed { get; set; }
        public string[] AllComPorts { get; internal set; }
    }

    public static class Quantum2Constants
    {
        // Index of a contact in the pool configuration's contact list (0 touchpad, 1 platform, 2-4 the buttons).
        public enum TContactIndex
        {
            contactRacetime = 2,
            contactButton1 = 3,
            contactButton2 = 4,
        }

        // Lane status id (as CompetitorStatus: 0 OK, 4 none).
        public enum TfLaneStatus
        {
            cstLaneOK = 0,
            cstLaneString = 4,
        }
    }
}
