/*
 * Defines the option groups saved for the timer application. PrinterSpecificOptions and
 * CommWithTimerOptions are Notifier objects with fixed defaults. TimerSpecificOptions derives from
 * XmlOptions, so it can be written and read with XmlSerializer; it owns one of each group plus a
 * baud-rate index and a theme index. Every property setter raises PropertyChanged with its own
 * name, so bound settings views refresh.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Windows;
using DradeZa.Quantum.Core;

namespace DradeZa.Quantum.UILib.Class
{
  /// <summary>
  /// Class to manage printer specific options
  /// </summary>
  [Serializable()]
  public class PrinterSpecificOptions : Notifier
  {
    public PrinterSpecificOptions()
    {
      // The print log location defaults to the application's base directory; it is set through the
      // field, so no change event fires during construction.
      m_PrinterFilePath = AppDomain.CurrentDomain.BaseDirectory;
      PrinterLogFileName = "PrintLog.txt";
      PrinterName = "Apos Premium without cut 80s";
      PrinterType = PrinterTypeEnum.Apos_Axiohm;
      m_PrinterConnection = PrinterConnectionEnum.ToPCRs232;
    }

    public PrinterTypeEnum PrinterType
    {
      get { return m_PrinterType; }
      set { m_PrinterType = value; OnPropertyChanged("PrinterType"); }
    }

    public string PrinterName
    {
      get { return m_PrinterName; }
      set { m_PrinterName = value; OnPropertyChanged("PrinterName"); }
    }

    public string PrinterLogFileName
    {
      get { return m_PrinterLogFileName; }
      set { m_PrinterLogFileName = value; OnPropertyChanged("PrinterLogFileName"); }
    }

    public string PrinterFilePath
    {
      get { return m_PrinterFilePath; }
      set { m_PrinterFilePath = value; OnPropertyChanged("PrinterFilePath"); }
    }

    public PrinterConnectionEnum PrinterConnection
    {
      get { return m_PrinterConnection; }
      set { m_PrinterConnection = value; OnPropertyChanged("PrinterConnection"); }
    }

    #region Private member
    private string m_PrinterFilePath;
    private string m_PrinterLogFileName;
    private string m_PrinterName;

    private PrinterTypeEnum m_PrinterType;
    private PrinterConnectionEnum m_PrinterConnection;
    #endregion
  }

  /// <summary>
  /// Class to manage Communacation with Timer specific options
  /// </summary>
  [Serializable()]
  public class CommWithTimerOptions : Notifier
  {
    public CommWithTimerOptions()
    {
      ComType = ComTypeEnum.Serial;
      // The defaults point at the local loopback address on port 80 with a /24 mask, and ComType
      // stays Serial unless changed.
      TCPAddress = "127.0.0.1";
      TCPMask = "255.255.255.0";
      TCPPort = 80;
    }

    /// <summary>
    /// XmlAttribute makes XmlSerializer write ComType as an attribute of the enclosing element
    /// instead of as a child element.
    /// </summary>
    [XmlAttribute]
    public ComTypeEnum ComType
    {
      get { return m_ComType; }
      set { m_ComType = value; OnPropertyChanged("ComType"); }
    }

    public string TCPAddress
    {
      get { return m_TCPAddress; }
      set { m_TCPAddress = value; OnPropertyChanged("TCPAddress"); }
    }

    public string TCPMask
    {
      get { return m_TCPMask; }
      set { m_TCPMask = value; OnPropertyChanged("TCPMask"); }
    }

    public int TCPPort
    {
      get { return m_TCPPort; }
      set { m_TCPPort = value; OnPropertyChanged("TCPPort"); }
    }

    #region Private member
    private ComTypeEnum m_ComType;

    private string m_TCPAddress;
    private string m_TCPMask;
    private int m_TCPPort;
    #endregion
  }
      
  /// <summary>
  /// Class to manage timer specific options
  /// </summary>
  [Serializable()]
  public class TimerSpecificOptions : XmlOptions
  {
    /// <summary>
    /// Default constructor
    /// </summary>
    public TimerSpecificOptions()
    {
      // Both nested groups exist from construction, so a new default instance carries their
      // defaults.
      m_PrinterOptions = new PrinterSpecificOptions();
      m_CommWithTimerOptions = new CommWithTimerOptions();
    }

    #region Properties
    public PrinterSpecificOptions PrinterOptions
    {
      get { return m_PrinterOptions; }
      set { m_PrinterOptions = value; OnPropertyChanged("PrinterOptions"); }
    }

    public CommWithTimerOptions ComOptions
    {
      get { return m_CommWithTimerOptions; }
      set { m_CommWithTimerOptions = value; OnPropertyChanged("ComOptions"); }
    }

    /// <summary>
    /// BaudRateIndex and SelectedThemeIdx are plain indexes, 0 by default, with no range check
    /// here.
    /// </summary>
    public int BaudRateIndex
    {
      get { return m_BaudRateIndex; }
      set { m_BaudRateIndex = value; OnPropertyChanged("BaudRateIndex"); }
    }

    public int SelectedThemeIdx
    {
      get { return m_SelectedTheme; }
      set { m_SelectedTheme = value; OnPropertyChanged("SelectedThemeIdx"); }
    }
    #endregion

    #region Private member
    private int m_BaudRateIndex;
    private int m_SelectedTheme;

    /// <summary>
    /// XmlSerializer writes public fields as well as public properties. XmlIgnore on these two
    /// fields stops the nested options from being written a second time, so they are saved once,
    /// through PrinterOptions and ComOptions.
    /// </summary>
    [XmlIgnore]
    public PrinterSpecificOptions m_PrinterOptions;
    [XmlIgnore]
    public CommWithTimerOptions m_CommWithTimerOptions;
    #endregion
  }
}
