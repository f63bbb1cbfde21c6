/*
 * Holds the view-side state for the timer's serial ports and sends it to the timer through
 * BaseView.StTimerShell.NewTimer. The constructor reads the current parameters of four ports from
 * the timer and turns each into a display string, so building an instance already talks to the
 * timer. SetSerialPortParameter sends a new parameter set and then refreshes the cached copy and
 * description of the matching port. SendRollingTimeRedirect sends the rolling-time settings kept
 * for one port, and SendRoutingSerialCfg sends the three routing modes. Slots 1 to 4 map to
 * Serial_A, Serial_B, SerialAlt_A and SerialAlt_B throughout.
 */
using System;
using System.Windows;
using DradeZa.Quantum.Core;

namespace DradeZa.Quantum.UILib.Class
{
  public class SerialPeriphData : Notifier
  {
    #region Constructor
    public SerialPeriphData()
    {
      SerialRouting1 = TfSerialRoutingMode.SerialCarSetup;
      SerialRouting2 = TfSerialRoutingMode.SerialCarSetup;
      SerialRouting3 = TfSerialRoutingMode.SerialCarSetup;
      // Each query goes to the timer, and SerialParamToString shows a null result as "no data".
      SerialParam1 = GetSerialParameter(TfSerialPortID.Serial_A);
      SerialParam2 = GetSerialParameter(TfSerialPortID.Serial_B);
      SerialParam3 = GetSerialParameter(TfSerialPortID.SerialAlt_A);
      SerialParam4 = GetSerialParameter(TfSerialPortID.SerialAlt_B);

      SerialConfigDesc1 = SerialParamToString(SerialParam1);
      SerialConfigDesc2 = SerialParamToString(SerialParam2);
      SerialConfigDesc3 = SerialParamToString(SerialParam3);
      SerialConfigDesc4 = SerialParamToString(SerialParam4);

      // The rolling-time settings start as index 0 with an empty format and inactive, and Active2
      // to Active4 keep the bool default, also false.
      RtSelectedIdx1 = 0;
      FormatString1 = String.Empty;
      Active1 = false;
      RtSelectedIdx2 = 0;
      FormatString2 = String.Empty;
      RtSelectedIdx3 = 0;
      FormatString3 = String.Empty;
      RtSelectedIdx4 = 0;
      FormatString4 = String.Empty;
    }
    #endregion

    #region Private member
    TfSerialRoutingMode m_SerialRouting1;
    TfSerialRoutingMode m_SerialRouting2;
    TfSerialRoutingMode m_SerialRouting3;
    string m_SerialConfigDesc1;
    string m_SerialConfigDesc2;
    string m_SerialConfigDesc3;
    string m_SerialConfigDesc4;
    #endregion

    #region Properties
    public TfSerialRoutingMode SerialRouting1
    {
      get { return m_SerialRouting1; }
      set { m_SerialRouting1 = value; OnPropertyChanged("SerialRouting1"); }
    }

    public TfSerialRoutingMode SerialRouting2
    {
      get { return m_SerialRouting2; }
      set { m_SerialRouting2 = value; OnPropertyChanged("SerialRouting2"); }
    }

    public TfSerialRoutingMode SerialRouting3
    {
      get { return m_SerialRouting3; }
      set { m_SerialRouting3 = value; OnPropertyChanged("SerialRouting3"); }
    }

    /// <summary>
    /// The description setters raise PropertyChanged, so a bound label refreshes when
    /// SetSerialPortParameter rebuilds the text.
    /// </summary>
    public String SerialConfigDesc1
    {
      get { return m_SerialConfigDesc1; }
      set { m_SerialConfigDesc1 = value; OnPropertyChanged("SerialConfigDesc1"); }
    }

    public String SerialConfigDesc2
    {
      get { return m_SerialConfigDesc2; }
      set { m_SerialConfigDesc2 = value; OnPropertyChanged("SerialConfigDesc2"); }
    }

    public String SerialConfigDesc3
    {
      get { return m_SerialConfigDesc3; }
      set { m_SerialConfigDesc3 = value; OnPropertyChanged("SerialConfigDesc3"); }
    }

    public String SerialConfigDesc4
    {
      get { return m_SerialConfigDesc4; }
      set { m_SerialConfigDesc4 = value; OnPropertyChanged("SerialConfigDesc4"); }
    }

    // Each parameters are dedicated to a specific port
    public TfSerialParameter SerialParam1
    {
      // Only this class can replace the cached parameters, and like the rolling-time members below
      // these auto-properties raise no PropertyChanged.
      get;
      private set;
    }

    public TfSerialParameter SerialParam2
    {
      get;
      private set;
    }

    public TfSerialParameter SerialParam3
    {
      get;
      private set;
    }

    public TfSerialParameter SerialParam4
    {
      get;
      private set;
    }

    // Each port has different dedicated time index
    public int RtSelectedIdx1
    {
      // When sent, the index is cast to byte and then to TfRollTimeID, so it must lie in 0–255 to
      // reach the timer unchanged.
      get;
      set;
    }

    public String FormatString1
    {
      get;
      set;
    }

    public bool Active1
    {
      get;
      set;
    }

    public int RtSelectedIdx2
    {
      get;
      set;
    }

    public String FormatString2
    {
      get;
      set;
    }

    public bool Active2
    {
      get;
      set;
    }

    public int RtSelectedIdx3
    {
      get;
      set;
    }

    public String FormatString3
    {
      get;
      set;
    }

    public bool Active3
    {
      get;
      set;
    }

    public int RtSelectedIdx4
    {
      get;
      set;
    }

    public String FormatString4
    {
      get;
      set;
    }

    public bool Active4
    {
      get;
      set;
    }
    #endregion

    #region Private methods
    /// <summary>
    /// Builds "speed, data length, parity, stop bits" from one parameter set, or returns "no data"
    /// when the set is null; data length and stop bits are printed as the numeric values of their
    /// enums.
    /// </summary>
    private String SerialParamToString(TfSerialParameter aParam)
    {
      String lDesc = "no data";
      if (aParam != null)
      {
        // Enum.GetName returns null for a value with no named member, so the concatenation gives
        // ", " and the removal below leaves an empty speed text.
        lDesc = Enum.GetName(typeof(TfSerialPortSpeed), aParam.SerialSpeed) + ", ";
        // Strips the first two characters of the speed's enum name; the name needs at least two
        // characters for the ", " separator to survive.
        lDesc = lDesc.Remove(0, 2);
        lDesc = lDesc + String.Format("{0}, ", Convert.ToByte(aParam.SerialDataLen));
        lDesc = lDesc + Enum.GetName(typeof(TfSerialPortParity), aParam.SerialParity) + ", ";
        lDesc = lDesc + String.Format("{0}", Convert.ToByte(aParam.SerialStopBit));
      }
      return lDesc;
    }

    private TfSerialParameter GetSerialParameter(TfSerialPortID serialID)
    {
      return BaseView.StTimerShell.NewTimer.GetSerialPortParameters(serialID);
    }
    #endregion

    #region Public Methodes
    /// <summary>
    /// The parameters are sent to the timer first, then the local copy of the port named by
    /// serialParam.SerialNr is updated. A port number that matches none of the four changes nothing
    /// locally, and serialParam must not be null because its SerialNr is read.
    /// </summary>
    public void SetSerialPortParameter(TfSerialParameter serialParam)
    {
      BaseView.StTimerShell.NewTimer.SetSerialPortParameters(serialParam);
      if (serialParam.SerialNr == TfSerialPortID.Serial_A)
      {
        SerialParam1 = serialParam;
        SerialConfigDesc1 = SerialParamToString(SerialParam1);
      }
      else if (serialParam.SerialNr == TfSerialPortID.Serial_B)
      {
        SerialParam2 = serialParam;
        SerialConfigDesc2 = SerialParamToString(SerialParam2);
      }
      else if (serialParam.SerialNr == TfSerialPortID.SerialAlt_A)
      {
        SerialParam3 = serialParam;
        SerialConfigDesc3 = SerialParamToString(SerialParam3);
      }
      else if (serialParam.SerialNr == TfSerialPortID.SerialAlt_B)
      {
        SerialParam4 = serialParam;
        SerialConfigDesc4 = SerialParamToString(SerialParam4);
      }
    }

    /// <summary>
    /// Looks up the index, active flag and format string kept for the given redirect port and sends
    /// them in one RtNewSerialPortDest call; any other enum value sends nothing.
    /// </summary>
    public void SendRollingTimeRedirect(TfRedirectRTSerialPortID serialPort)
    {
      switch (serialPort)
      {
        case TfRedirectRTSerialPortID.Redirect_Serial_A:
          // RtSelectedIdx1 = 3 goes out as TfRollTimeID value 3; the byte cast keeps only the low
          // eight bits, so in an unchecked context 259 would also become 3.
          BaseView.StTimerShell.NewTimer.RtNewSerialPortDest((TfRollTimeID)(byte)RtSelectedIdx1, serialPort, Active1, FormatString1);
          break;
        case TfRedirectRTSerialPortID.Redirect_Serial_B:
          BaseView.StTimerShell.NewTimer.RtNewSerialPortDest((TfRollTimeID)(byte)RtSelectedIdx2, serialPort, Active2, FormatString2);
          break;
        case TfRedirectRTSerialPortID.Redirect_SerialAlt_A:
          BaseView.StTimerShell.NewTimer.RtNewSerialPortDest((TfRollTimeID)(byte)RtSelectedIdx3, serialPort, Active3, FormatString3);
          break;
        case TfRedirectRTSerialPortID.Redirect_SerialAlt_B:
          BaseView.StTimerShell.NewTimer.RtNewSerialPortDest((TfRollTimeID)(byte)RtSelectedIdx4, serialPort, Active4, FormatString4);
          break;
        default:
          break;
      }
    }

    /// <summary>
    /// Sends the three routing modes in the fixed order A, B, Alt, but only when the timer reports
    /// itself alive; otherwise it returns silently and keeps nothing for later.
    /// </summary>
    public void SendRoutingSerialCfg()
    {
      if (!BaseView.StTimerShell.NewTimer.IsTimerAlive)
      {
        return;
      }

      BaseView.StTimerShell.NewTimer.SetSerialPortRouting(TfRoutingSerialPortID.RoutingSerial_A, SerialRouting1);
      BaseView.StTimerShell.NewTimer.SetSerialPortRouting(TfRoutingSerialPortID.RoutingSerial_B, SerialRouting2);
      BaseView.StTimerShell.NewTimer.SetSerialPortRouting(TfRoutingSerialPortID.RoutingSerialAlt, SerialRouting3);
    }
    #endregion
  }
}
