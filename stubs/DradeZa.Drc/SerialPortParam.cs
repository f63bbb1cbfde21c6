// Stand-in for the DRC runtime's SerialPortParam (DradeZa.Drc): the settings of a PC serial port
// (Parity: 0 none, 1 odd, 2 even; EndMessChar ends a received message).
namespace DradeZa.Drc
{
    public class SerialPortParam
    {
        public string Name { get; set; }
        public string LogicName { get; set; }
        public int Speed { get; set; }
        public int DataBits { get; set; }
        public int StopBits { get; set; }
        public int Parity { get; set; }
        public int EndMessChar { get; set; }
        public bool DispSpyWind { get; set; }
        public bool CharMode { get; set; }
    }
}
