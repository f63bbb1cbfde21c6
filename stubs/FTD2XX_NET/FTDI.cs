// Stand-in for FTDI's D2XX managed wrapper FTD2XX_NET.FTDI (a USB device driver). The timer stand-in is
// attached through its USB adapter: while the PC has a serial port, one device is reported, whose serial
// number is the timer's PC channel (TIM023_1PRA) and whose COM port is the PC's first serial port. With no
// serial port on the PC, no device is reported and none opens.
using System.IO.Ports;
using System.Linq;

namespace FTD2XX_NET
{
    public class FTDI
    {
        public enum FT_STATUS
        {
            FT_OK = 0,
            FT_DEVICE_NOT_FOUND = 2,
            FT_DEVICE_NOT_OPENED = 3,
        }

        public class FT_DEVICE_INFO_NODE
        {
            public string SerialNumber;
        }

        const string TimerSerialNumber = "TIM023_1PRA";
        string m_OpenedPort;

        // The PC's first serial port, where the timer's adapter is attached; null when the PC has none.
        static string AdapterPort() => SerialPort.GetPortNames().FirstOrDefault();

        public FT_STATUS GetNumberOfDevices(ref uint devCount)
        {
            devCount = AdapterPort() == null ? 0u : 1u;
            return FT_STATUS.FT_OK;
        }

        // Fills one node per attached device.
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist)
        {
            if (AdapterPort() != null && devicelist.Length > 0)
                devicelist[0] = new FT_DEVICE_INFO_NODE { SerialNumber = TimerSerialNumber };
            return FT_STATUS.FT_OK;
        }

        public FT_STATUS OpenBySerialNumber(string serialnumber)
        {
            m_OpenedPort = serialnumber == TimerSerialNumber ? AdapterPort() : null;
            return m_OpenedPort == null ? FT_STATUS.FT_DEVICE_NOT_FOUND : FT_STATUS.FT_OK;
        }

        public FT_STATUS ResetPort() => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS GetCOMPort(out string comPortName)
        {
            comPortName = m_OpenedPort ?? "";
            return m_OpenedPort == null ? FT_STATUS.FT_DEVICE_NOT_OPENED : FT_STATUS.FT_OK;
        }

        public FT_STATUS Close()
        {
            if (m_OpenedPort == null)
                return FT_STATUS.FT_DEVICE_NOT_OPENED;
            m_OpenedPort = null;
            return FT_STATUS.FT_OK;
        }
    }
}
