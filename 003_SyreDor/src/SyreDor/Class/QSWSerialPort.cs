using DradeZa.Drc;

namespace SyreDor.Class
{
    /// <summary>
    /// A message serial port class for notifying incoming messages. 
    /// </summary>
    internal class QSWSerialPort : MessSerialPort
    {
        /// <summary>
        /// Gets or sets the message name for notification.
        /// </summary>
        public string MyMessageNameForNotification { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="drcCmdMode">Mode of the command</param>
        /// <param name="logicalName">The serial port name</param>
        public QSWSerialPort(DrcCmd drcCmdMode, string logicalName) : base(drcCmdMode, logicalName)
        {
            // Empty by default, so incoming messages are dropped until a name is set.
            MyMessageNameForNotification = "";
        }

        /// <summary>
        /// DrcApp message notification when a RS message is received.
        /// </summary>
        /// <param name="csMessage">Serial port message received</param>
        public override void OnMessage(string csMessage)
        {
            // Setting the name to null would throw here; only the empty string disables
            // forwarding.
            if (MyMessageNameForNotification.Length == 0)
                return;
            // The received text goes in the data argument and this port is the sender.
            DrcApp.SendMess(MyMessageNameForNotification, 0, 0, csMessage, this);
        }        
    }
}
