// Stand-in for FTDI's D2XX managed wrapper FTD2XX_NET.FTDI (a USB device driver): no FTDI device is attached,
// so it finds none and no device opens.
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

        public FT_STATUS GetNumberOfDevices(ref uint devCount)
        {
            devCount = 0;
            return FT_STATUS.FT_OK;
        }

        // Fills one node per attached device: none.
        public FT_STATUS GetDeviceList(FT_DEVICE_INFO_NODE[] devicelist) => FT_STATUS.FT_OK;

        public FT_STATUS OpenBySerialNumber(string serialnumber) => FT_STATUS.FT_DEVICE_NOT_FOUND;

        public FT_STATUS ResetPort() => FT_STATUS.FT_DEVICE_NOT_OPENED;

        public FT_STATUS GetCOMPort(out string comPortName)
        {
            comPortName = "";
            return FT_STATUS.FT_DEVICE_NOT_OPENED;
        }

        public FT_STATUS Close() => FT_STATUS.FT_DEVICE_NOT_OPENED;
    }
}
