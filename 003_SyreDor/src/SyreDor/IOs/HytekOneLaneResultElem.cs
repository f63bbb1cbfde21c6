/*
 * Turns one lane's outcome into a semicolon-separated text row. The row holds a rank or status
 * letter, then split times, at least three button times and relay times. Each time is given in
 * milliseconds and written as seconds with two digits of hundredths. A value of -1 in any of the
 * lists writes a blank field, and a DNS or unset status writes a fixed empty row.
 */
using DradeZa.Drc.Data.QuantumAQ;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyreDor.IOs
{
    class HytekOneLaneResultElem
    {
        public int m_Rank;
        public int m_Lane;
        /// <summary>
        /// Left at NONE, the status falls to the default branch of ToString and yields the same
        /// empty row as DNS.
        /// </summary>
        public CompetitorStatus m_Status = CompetitorStatus.NONE;
        public List<Int64> m_Splits = new List<long>();
        public List<Int64> m_Relays = new List<long>();
        public List<Int64> m_Buttons = new List<long>();
        public HytekOneLaneResultElem()
        {
            m_Splits = new List<Int64>();
            m_Relays = new List<Int64>();
        }
        public string ToString()
        {
            string MyString = "";
            switch (m_Status)
            {
                case CompetitorStatus.OK:
                    MyString = MyString + m_Rank.ToString() + ";";
                    break;
                case CompetitorStatus.DNS:
                    return "0;;;;;;;;;;;";
                case CompetitorStatus.DNF:
                    MyString += "F;";
                    break;
                case CompetitorStatus.DSQ:
                    MyString += "Q;";
                    break;
                default:
                    return "0;;;;;;;;;;;";
            }
            foreach (var Split in m_Splits)
            {
                // Example: 65432 ms gives 65432 / 1000 = 65 seconds and (65432 / 10) % 100 = 43
                // hundredths, so the field is "65.43;". The last millisecond digit is dropped, not
                // rounded.
                if(Split == -1)
                {
                    MyString += " ;";
                }
                else
                {
                    var Sec = Split / 1000;
                    var hundreds = (Split / 10) % 100;
                    MyString = MyString + Sec.ToString() + "." + hundreds.ToString("00") + ";";
                }
            }

            // Pads the stored list itself with -1 entries, so at least three button fields are
            // always written and the padding stays in the list for later calls.
            while(m_Buttons.Count()<3)
            {
                m_Buttons.Add(-1);
            }
            foreach (var Button in m_Buttons)
            {
                if (Button == -1)
                {
                    MyString += " ;";
                }
                else
                {
                    var Sec = Button / 1000;
                    var hundreds = (Button / 10) % 100;
                    MyString = MyString + Sec.ToString() + "." + hundreds.ToString("00") + ";";
                }
            }

            foreach (var Relay in m_Relays)
            {
                if (Relay == -1)
                {
                    MyString += " ;";
                }
                else
                {
                    // Any negative value other than -1 is written with a leading minus and its
                    // absolute value, so -1230 becomes "-1.23;".
                    if (Relay < 0)
                    {
                        MyString += "-";
                    }
                    var Sec = Math.Abs(Relay) / 1000;
                    var hundreds = (Math.Abs(Relay) / 10) % 100;
                    MyString = MyString + Sec.ToString() + "." + hundreds.ToString("00") + ";";
                }
            }
            return MyString;
        }
    }
}
