using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using SyreDor.Class;
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreDor.IOs
{
    /// <summary>
    /// Context passed along when a record-output trigger fires: the heat, the pulse and the
    /// trigger, plus the distance of that heat.
    /// </summary>
    public class IO_RecOut
    {
        /// <summary>
        /// Heat which has launched trigger
        /// </summary>
        public MvvmExtCstCompOneHeat MyHeat { get; set; } = null;

        /// <summary>
        /// Pulse which has launched trigger
        /// </summary>
        public MvvmExtCstPoolEventsOnePulse MyPulse { get; set; } = null;

        /// <summary>
        /// Trigger that is handled here
        /// </summary>
        public IO_RecordOutput.EVENTLIST MyTrig { get; set; }

        /// <summary>
        /// Distance for the current heat
        /// </summary>
        public string Dist { get; set; }
    }

    /// <summary>
    /// One line of a trigger configuration list, "config;trigger;actions", with quotes stripped
    /// from each field.
    /// </summary>
    public class IO_RecordOuptutElem
    {
        /// <summary>
        /// Trigger configuration name.
        /// </summary>
        public String ConfigName { get; set; } = null;

        /// <summary>
        /// Trigger when for launching this protocol output
        /// </summary>
        public String Trigger { get; set; } = null;

        /// <summary>
        /// List of protocole output to send.
        /// </summary>
        public String Actions { get; set; } = null;

        /// <summary>
        /// This constructor initializes an shot element.
        /// </summary>
        /// <param name="line">line contains a shot element.</param>
        public IO_RecordOuptutElem(String line)
        {
            String[] fields = line.Split(';');
            // Lines with fewer than two fields leave every property null; the actions field is
            // optional.
            if (fields.Count() >= 2)
            {
                ConfigName = fields[0].Replace("\"", "").Trim();
                Trigger = fields[1].Replace("\"", "").Trim();
                if (fields.Count() > 2)
                {
                    Actions = fields[2].Replace("\"", "").Trim();
                }
            }
        }

    }
    /// <summary>
    /// Formats one message for an output port from a header and a value.
    /// </summary>
    public class IO_RecordOutputMsg
    {
        private string m_header;
        private string m_value;

        /// <summary>
        /// Computed message to be sent to IO port
        /// </summary>
        public string Msg { get; set; } = null;

        /// <summary>
        /// The output number is not stored, and the message is built at once with the default
        /// protocol.
        /// </summary>
        public IO_RecordOutputMsg(int output, string header, string value)
        {
            m_header = header;
            m_value = value;
            FillMsg(0);
        }

        /// <summary>
        /// protocolId is not used; the format always takes the header as {0} and the value as {1}.
        /// </summary>
        public void FillMsg(int protocolId)
        {
            Msg = String.Format(IO_RecordOutput.DefaultProtocol, m_header, m_value);
        }
    }
}
