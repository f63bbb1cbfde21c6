/*
 * Represents one simulated timing event, either a start or a lane touchpad contact, with its
 * harness, number, time and armed state. The constructor's defaults describe an unarmed start on
 * HA1 with Number 0. ToString renders the event as an indented text line whose wording depends on
 * Element. ConvertElement produces the same 0/1 code that ToString reads.
 */
using System;

using DradeZa.Drc;
using DradeZa.Quantum.Core;
using DradeZa.Drc.Data.QuantumAQ;
using System.Windows;

using DorroTra;
using System.Windows.Threading;
using DorroTra;
namespace SyreDor.Simulator
{
    class Event
    {
        public Event()
        {
            this.Element = 0;
            this.Number = 0;
            this.StTime = new StTime(StPrecision.Hundredth);
            this.TimerInputId = new TfInputID();
            this.TimerExtendedInputId = new TfTsInputID();
            this.HarnessId = HAId.HA1;
            this.ModuleId = ModuleID.None;
            this.Contact = Contact.TouchPad;
            this.StartId = StartId.ST1;
            this.IsArmed = false;
        }

        internal StartId StartId { get; set; }

        internal ModuleID ModuleId { get; set; }

        internal Contact Contact { get; set; }

        internal HAId HarnessId { get; set; }

        internal HASide HarnessSide { get; set; }

        public StTime StTime { get; set; }

        public TfInputID TimerInputId { get; set; }

        public TfTsInputID TimerExtendedInputId { get; set; }

        public Boolean IsArmed { get; set; }

        public int Element { get; set;}

        public int Number { get; set;}

        /// <summary>
        /// Only the exact string "START" returns 0. Any other value, including null or lowercase
        /// text, returns 1 and is treated as a lane contact.
        /// </summary>
        public int ConvertElement(string element)
        {
            if(element == "START")
            {
                return 0;
            }
            else // element is a touchpad on a lane
            {
                return 1;
            }
        }

        public override string ToString()
        {
            string eventString;
            // Any Element other than 1 takes the start branch, not only 0.
            if (this.Element == 1)
            {
                eventString = "          " + Enum.GetName(typeof(HAId), this.HarnessId) + " Lane " + this.Number.ToString() + " " + Enum.GetName(typeof(Contact), this.Contact) + (this.IsArmed ? " Armed" : " Unarmed");
            }
            else
            {
                // Start numbers are shown one-based, so Number 0 prints "Start 1". Lane numbers
                // are printed as stored.
                eventString = "          " + Enum.GetName(typeof(HAId), this.HarnessId) + " Start " + (this.Number + 1).ToString() + (this.IsArmed ? " Armed" : " Unarmed");
            }
            return eventString;
        }
    }
}
