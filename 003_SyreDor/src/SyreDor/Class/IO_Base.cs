/*
 * Base class for IO device handlers that belong to one IO setup entry. It reads port and line
 * settings by reflection from the subclass's MyParamsObject, turns them into timer enums, and
 * pushes them to the shared timer in StTimerShell.NewTimer only while that timer is alive. The
 * entry's object key chooses the rolling-time channel, and a rolling time object is created for it
 * on first use. Instances can subscribe to IO_DATA messages through OnIOData, and they can look up
 * the online heat, the heat being viewed, and their own 1-based position in the IO setup list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Quantum.Core;
using SyreDor.Events;
using SyreDor.DataAccess;
using SyreDor.ViewModels;
using System.Reflection;
using DradeZa.Quantum.UILib.BaseView;
using DradeZa.Drc;
using DradeZa.Drc.Data.QuantumAQ;
using System.Security.AccessControl;
using System.Diagnostics;
using System.Windows;

namespace SyreDor.Class
{
    /// <summary>
    /// Subclasses supply MyParamsObject and override the virtual hooks; the base versions do
    /// nothing or return 0.
    /// </summary>
    public abstract class IO_Base
    {
        private TfRollingTime m_RollingTime = null;

        /// <summary>
        /// The rolling time is created lazily on the first get from the shared timer and
        /// RollingTimeId, so Parent must be set by then. Setting it to null makes the next get
        /// create a fresh one.
        /// </summary>
        protected TfRollingTime RollingTime
        {
            get
            {
                if (m_RollingTime == null)
                {
                    m_RollingTime = new TfRollingTime(StTimerShell.NewTimer, RollingTimeId);
                }

                return m_RollingTime;
            }
            set { m_RollingTime = value; }
        }

        public abstract Object MyParamsObject { get; set; }

        protected Dictionary<TfInputID, TfInputID> m_StartInputDict = new Dictionary<TfInputID, TfInputID>();
        protected byte m_ShouldBePCDest = 0x00;
        public AQDrcMessageList m_MyDrcMessageList = null;

        /// <summary>
        /// The parent is cast with "as", so a parent of any other type leaves Parent null, and
        /// RollingTimeId then throws when it dereferences Parent.
        /// </summary>
        public IO_Base(Object parent)
        {
            Parent = parent as MvvmExtCstIOSetupOneEntry;
        }

        /// <summary>
        /// The list's presence marks the registered state, which makes repeated calls harmless:
        /// registering twice or unregistering while unregistered returns at once. On unregister,
        /// OnIOData is removed first and then the list is dropped.
        /// </summary>
        public virtual void RegisterMyDrcMessages(bool fRegister)
        {
            if (fRegister && m_MyDrcMessageList != null) { return; }
            if (!fRegister && m_MyDrcMessageList == null) { return; }
            if (m_MyDrcMessageList == null) { m_MyDrcMessageList = new AQDrcMessageList(); }
            m_MyDrcMessageList.RegUnregOneMess(fRegister, DRCMsg.IO_DATA.ToString(), OnIOData);
            if (!fRegister) { m_MyDrcMessageList = null; }
        }

        protected IODSCommand IOState { get; set; }
        protected Boolean DayTimeEnabled { get; set; }

        public MvvmExtCstIOSetupOneEntry Parent { get; set; }

        /// <summary>
        /// Reads a string property named SerialPortId from the parameters object by reflection. A
        /// missing, null, non-string or unknown value falls back to the PC port. The match is
        /// case-sensitive, so "Serial3" gives COMM_3 but "serial3" gives the PC port.
        /// </summary>
        public TfSerialPortID SerialPortId
        {
            get {
                PropertyInfo paramPI = MyParamsObject.GetType().GetProperty("SerialPortId");
                if (paramPI == null)
                    return TfSerialPortID.TF_SNT_SERIAL_COMM_PC;

                object val = paramPI.GetValue(MyParamsObject, null);
                if (val == null)
                    return TfSerialPortID.TF_SNT_SERIAL_COMM_PC;
                if (!(val is string))
                    return TfSerialPortID.TF_SNT_SERIAL_COMM_PC;
                string port = val as string;
                if (port == "Serial1")
                    return TfSerialPortID.TF_SNT_SERIAL_COMM_1;
                if (port == "Serial2")
                    return TfSerialPortID.TF_SNT_SERIAL_COMM_2;
                if (port == "Serial3")
                    return TfSerialPortID.TF_SNT_SERIAL_COMM_3;
                if (port == "Serial4")
                    return TfSerialPortID.TF_SNT_SERIAL_COMM_4;

                return TfSerialPortID.TF_SNT_SERIAL_COMM_PC;
            }
        }


        /// <summary>
        /// Ports 1 to 4 map one-to-one onto the redirect ports; the PC port and any other value
        /// fall back to redirect port 1.
        /// </summary>
        protected TfRedirectRTSerialPortID RollingTimeSerialPortId
        {
            get
            {
                switch (SerialPortId)
                {
                    case TfSerialPortID.TF_SNT_SERIAL_COMM_1:
                        return TfRedirectRTSerialPortID.TF_SNT_REDIRECT_RT_SERIAL_PORT_1;
                    case TfSerialPortID.TF_SNT_SERIAL_COMM_2:
                        return TfRedirectRTSerialPortID.TF_SNT_REDIRECT_RT_SERIAL_PORT_2;
                    case TfSerialPortID.TF_SNT_SERIAL_COMM_3:
                        return TfRedirectRTSerialPortID.TF_SNT_REDIRECT_RT_SERIAL_PORT_3;
                    case TfSerialPortID.TF_SNT_SERIAL_COMM_4:
                        return TfRedirectRTSerialPortID.TF_SNT_REDIRECT_RT_SERIAL_PORT_4;
                }

                return TfRedirectRTSerialPortID.TF_SNT_REDIRECT_RT_SERIAL_PORT_1;
            }
        }

        /// <summary>
        /// Only ports 1 to 3 have a routing port. COMM_4 and the PC port both fall back to routing
        /// port 1, but InitSerialPortRouting calls this only for ports 1 to 3.
        /// </summary>
        protected TfRoutingSerialPortID RoutingSerialPortID
        {
            get
            {
                switch (SerialPortId)
                {
                    case TfSerialPortID.TF_SNT_SERIAL_COMM_1:
                        return TfRoutingSerialPortID.TF_SNT_ROUTING_SERIAL_PORT_1;
                    case TfSerialPortID.TF_SNT_SERIAL_COMM_2:
                        return TfRoutingSerialPortID.TF_SNT_ROUTING_SERIAL_PORT_2;
                    case TfSerialPortID.TF_SNT_SERIAL_COMM_3:
                        return TfRoutingSerialPortID.TF_SNT_ROUTING_SERIAL_PORT_3;
                }

                return TfRoutingSerialPortID.TF_SNT_ROUTING_SERIAL_PORT_1;
            }
        }

        /// <summary>
        /// The entry key picks the channel with an offset of one: key 0 gives ONE and key 2 gives
        /// THREE. Keys above 5 give NOT_DEFINE.
        /// </summary>
        protected TfRollTimeID RollingTimeId
        {
            get
            {
                switch ((ulong)Parent.ObjectInfo.Key)
                {
                    case 00:
                        return TfRollTimeID.TF_SNT_ROLL_TIME_ONE;
                    case 01:
                        return TfRollTimeID.TF_SNT_ROLL_TIME_TWO;
                    case 02:
                        return TfRollTimeID.TF_SNT_ROLL_TIME_THREE;
                    case 03:
                        return TfRollTimeID.TF_SNT_ROLL_TIME_FOUR;
                    case 04:
                        return TfRollTimeID.TF_SNT_ROLL_TIME_FIVE;
                    case 05:
                        return TfRollTimeID.TF_SNT_ROLL_TIME_SIX;
                    default:
                        return TfRollTimeID.TF_SNT_ROLL_TIME_NOT_DEFINE;
                }
                
            }
        }

        /// <summary>
        /// This is the handler registered for IO_DATA by RegisterMyDrcMessages; the base version
        /// ignores every message.
        /// </summary>
        public virtual void OnIOData(Int64 cmd, Int64 state, object objIOData, object param2)
        {

        }

        public virtual int CloseSerial()
        {
            return 0;
        }

        /// <summary>
        /// Parses the comma- or semicolon-separated SerialPortSettings string. It returns a
        /// SerialPortParam when usb is true and a TfSerialParameter otherwise, so callers cast to
        /// match. It returns null if the property is missing, not a string, or contains any empty
        /// field.
        /// </summary>
        public Object ExtractSerialPortSettings(bool usb)
        {
            PropertyInfo pi = MyParamsObject.GetType().GetProperty("SerialPortSettings");
            if (pi == null) { return null; }
            Object val = pi.GetValue(MyParamsObject, null);
            if (val == null) { return null; }
            if (!(val is string)) { return null; }
            String[] setRow = (val as string).Split(',', ';');
            // Rejecting empty fields here also keeps the Substring(0, 1) calls below from failing
            // on empty strings; a trailing separator, as in "9600,N,8,1,", therefore fails the
            // whole parse.
            if (setRow.Any(s => s == "")) { return null; }

            // Both results start at 9600 baud, 8 data bits, no parity and 1 stop bit, and a field
            // that is not recognised keeps its default.
            TfSerialParameter TFSerialPortParam = new TfSerialParameter()
            {
                SerialDataLen = TfSerialPortData.TF_SNT_SERIAL_DATA_8BIT,
                SerialNr = TfSerialPortID.TF_SNT_SERIAL_COMM_1,
                SerialParity = TfSerialPortParity.TF_SNT_SERIAL_PARITY_NONE,
                SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_9600,
                SerialStopBit = TfSerialPortStopBits.TF_SNT_SERIAL_STOPBIT_1
            };
            SerialPortParam usbParam = new SerialPortParam()
            {
                Speed = 9600,
                DataBits = 8,
                StopBits = 1,
                Name = "COM1",
                DispSpyWind = false,
                EndMessChar = 0x04,
                Parity = 0,
                CharMode = false
            };

            // Split always yields at least one element, so the first field is always tried as the
            // speed. A value not in the list, such as "1200", leaves 9600.
            if (setRow.GetLength(0) > 0)
            {
                switch (setRow[0])
                {
                    case "2400":
                        TFSerialPortParam.SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_2400;
                        usbParam.Speed = 2400;
                        break;
                    case "4800":
                        TFSerialPortParam.SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_4800;
                        usbParam.Speed = 4800;
                        break;
                    case "9600":
                        TFSerialPortParam.SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_9600;
                        usbParam.Speed = 9600;
                        break;
                    case "19200":
                        TFSerialPortParam.SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_19200;
                        usbParam.Speed = 19200;
                        break;
                    case "38400":
                        TFSerialPortParam.SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_38400;
                        usbParam.Speed = 38400;
                        break;
                    case "57600":
                        TFSerialPortParam.SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_57600;
                        usbParam.Speed = 57600;
                        break;
                    case "115200":
                        TFSerialPortParam.SerialSpeed = TfSerialPortSpeed.TF_SNT_SERIAL_SPEED_115200;
                        usbParam.Speed = 115200;
                        break;
                }
            }

            // Parity is taken from the first field whose first letter, in any case, is N, O or E,
            // wherever that field stands. With "19200,e,7,2" the speed field is skipped and "e"
            // sets even parity, which is 2 for the USB parameters.
            foreach (string str in setRow)
            {
                bool parityFound = true;
                switch (str.Substring(0, 1).ToUpper())
                {
                    case "N":
                        TFSerialPortParam.SerialParity = TfSerialPortParity.TF_SNT_SERIAL_PARITY_NONE;
                        usbParam.Parity = 0;
                        break;
                    case "O":
                        TFSerialPortParam.SerialParity = TfSerialPortParity.TF_SNT_SERIAL_PARITY_ODD;
                        usbParam.Parity = 1;
                        break;
                    case "E":
                        TFSerialPortParam.SerialParity = TfSerialPortParity.TF_SNT_SERIAL_PARITY_EVEN;
                        usbParam.Parity = 2;
                        break;
                    default:
                        parityFound = false;
                        break;
                }
                if (parityFound)
                    break;
            }

            // Seven data bits are chosen if any field starts with "7". None of the listed speeds
            // start with 7, so the speed field cannot trigger this. Every other value keeps 8
            // bits.
            foreach (string str in setRow)
            {
                if (str.Substring(0, 1) == "7")
                {
                    TFSerialPortParam.SerialDataLen = TfSerialPortData.TF_SNT_SERIAL_DATA_7BIT;
                    usbParam.DataBits = 7;
                    break;
                }
            }
            // The stop bits come from the fourth field by position; with fewer than four fields
            // one stop bit is kept.
            switch (setRow.Length > 3 ? setRow[3] : "")
            {
                case "1": TFSerialPortParam.SerialStopBit = TfSerialPortStopBits.TF_SNT_SERIAL_STOPBIT_1;
                    usbParam.StopBits = 1;
                    break;
                case "2": TFSerialPortParam.SerialStopBit = TfSerialPortStopBits.TF_SNT_SERIAL_STOPBIT_2;
                    usbParam.StopBits = 2;
                    break;
                default: usbParam.StopBits = 1;
                    break;
            }

            // The port number always comes from SerialPortId and not from the settings string,
            // which replaces the COMM_1 default.
            TFSerialPortParam.SerialNr = SerialPortId;
            if (TFSerialPortParam.SerialNr == TfSerialPortID.TF_SNT_SERIAL_COMM_NOT_SET)
            {
                Misc.LogException(this.GetType().ToString(), MethodBase.GetCurrentMethod().Name, 999, "Should Not Come Here...", System.Diagnostics.EventLogEntryType.Error);
                return null;
            }
            if (usb)
                return usbParam;
            return TFSerialPortParam;
        }

        // return 1 if new port parameter applicable
        public virtual int SetSerialPortSettings()
        {
            // With usb false the method returns either a TfSerialParameter or null, so this cast
            // holds.
            TfSerialParameter newPortParams = (TfSerialParameter)ExtractSerialPortSettings(false);
            // A return of 0 means the settings could not be parsed. A return of 1 is given even
            // when the timer is not alive and nothing was sent.
            if (newPortParams == null)
                return 0;
            if (StTimerShell.NewTimer.IsTimerAlive)
            {
                TfSerialParameter actPortParams = StTimerShell.NewTimer.GetSerialPortParameters(newPortParams.SerialNr);
                // New parameters are sent only when at least one of the four line settings differs
                // from what the timer already reports for that port.
                if ((actPortParams.SerialDataLen != newPortParams.SerialDataLen)
                    | (actPortParams.SerialParity != newPortParams.SerialParity)
                    | (actPortParams.SerialSpeed != newPortParams.SerialSpeed)
                    | (actPortParams.SerialStopBit != newPortParams.SerialStopBit))
                {
                    StTimerShell.NewTimer.SetSerialPortParameters(newPortParams);
                }
            }
            return 1;
        }

        /// <summary>
        /// Serial ports 1 to 3 are switched to external routing when the timer is alive; the PC
        /// port and port 4 are left alone, and the result is always 0.
        /// </summary>
        public virtual int InitSerialPortRouting()
        {
            if (!StTimerShell.NewTimer.IsTimerAlive)
                return 0;
            switch (SerialPortId)
            {
                default:
                    break;
                case TfSerialPortID.TF_SNT_SERIAL_COMM_1:
                case TfSerialPortID.TF_SNT_SERIAL_COMM_2:
                case TfSerialPortID.TF_SNT_SERIAL_COMM_3:
                    StTimerShell.NewTimer.SetSerialPortRouting(RoutingSerialPortID, TfSerialRoutingMode.TF_SNT_SERIAL_ROUTING_EXT);
                    break;
            }
            return 0;
        }

        public virtual int InitRollingTimeFrame()
        {
            return 0;
        }

        public virtual void CancelRunningTimeStop()
        {
            if (!StTimerShell.NewTimer.IsTimerAlive)
                return;
            // Clears every input that the timer is holding for this rolling-time channel, then
            // resets the pending PC-destination flag.
            StTimerShell.NewTimer.ClearRtWaitInputs(RollingTimeId, TfInputID.TF_SNT_INPUT_NOT_SET,
                TfRtClearWaitInput.TF_SNT_RT_CLEAR_WAIT_INPUT_RESET);
            m_ShouldBePCDest = 0x00;

        }

        public virtual int ClearScreen()
        {
            return 0;
        }

        public virtual int SendResults()
        {
            return 0;
        }

        public virtual void SetActive(bool on)
        {
        }

        public virtual void UpdateValues()
        {

        }

        public virtual void UpdateInfo()
        {

        }

        /// <summary>
        /// Returns the current heat from the race timing events, or null when there are no timing
        /// events. Any exception is logged to the debug channel and also gives null.
        /// </summary>
        internal MvvmExtCstCompOneHeat GetOnlineHeat()
        {
            try
            {
                TimingEvents timingEvents = TimingEventsManager.Instance.OnRaceTimingEvents;
                if (timingEvents == null) { return null; }
                return timingEvents.m_CurrentHeat;
            }
            catch (Exception ex)
            {
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "IOSCB_Base - SetOnlineHeat : " + ex.Message);
            }
            return null;
        }

        protected MvvmExtCstCompOneHeat GetResultsHeat()
        {
            try
            {
                // The laps view model is fetched from the shared dictionary by name; if it is
                // absent or of another type, the result is null.
                LapsTimingViewModel laps = Misc.GetFromDictionnary("LapsTimingViewModel") as LapsTimingViewModel;
                return laps?.CurrentlyViewedHeat.Value;
            }
            catch (Exception ex)
            {
                AQDebugAccess.Instance.DebugMessage(DebugCategory.SCB, "IOSCB_Base - SetResultsHeat : " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Gives this handler's 1-based index in the configured IO list, or 0 when it is not in the
        /// list. For example, a handler found at index 2 returns 3.
        /// </summary>
        protected int DetermineIOPos()
        {
            int myPos = 0;
            int i = 0;
            for (i = 0; i < DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs.Count(); ++i)
            {
                if (DRCAccessIOSetupContextMgr.Instance.IOSetupContext.IOs[(ulong)i].MyIOSCB == this)
                {
                    myPos = i + 1;
                    break;
                }
            }
            return myPos;
        }
    }
}
