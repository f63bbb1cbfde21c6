/*
 * Represents one result record as sixteen string fields indexed by FieldPos, read from or written
 * as a semicolon-separated line. Fill splits a line into the fields and keeps the line itself. Key
 * joins the first five fields into the identity that LSTResults sorts and merges by. ToString
 * returns the kept line or rebuilds one, quoting selected fields, and SetField drops the kept line
 * so later output reflects the change.
 */
using System;
using System.Linq;

namespace SyreDor.IOs
{
    internal class OneResultElem
    {
        private string m_WholeLine;
        private readonly string[] m_Fields;

        // -----------------------------------------------------------------------
        public OneResultElem()
        {
            // The array length follows the enum's member count (16) and every slot starts as "",
            // so a fresh element's Key is ";;;;".
            m_Fields = new string[Enum.GetValues(typeof(FieldPos)).GetLength(0)];
            for (int Index = 0; Index < m_Fields.Length; Index++)
            {
                m_Fields[Index] = "";
            }
        }

        // -----------------------------------------------------------------------
        public bool SetField(FieldPos pos, string value)
        {
            int Count = m_Fields.Count();
            // Positions past the array are ignored, yet the result is still true.
            if (Count > (int)pos)
            {
                m_Fields[(int)pos] = value;
                m_WholeLine = null;
            }

            return true;
        }

        // -----------------------------------------------------------------------
        public string GetField(FieldPos pos)
        {
            if (m_Fields.Count() > (int)pos)
                return m_Fields[(int)pos];
            return "";
        }

        // -----------------------------------------------------------------------
        public bool Fill(string line)
        {
            string[] Flds = line.Split(';');
            // Five fields is the minimum because Key reads indexes 0 to 4. "1;2;3;4;5" passes;
            // fields past the sixteenth are dropped and missing ones stay "".
            if (Flds.Count() < 5)
                return false;

            for (int Index = 0; Index < m_Fields.Count() && Index < Flds.Count(); Index++)
            {
                SetField((FieldPos)Index, Flds[Index].Trim());
            }
            // This is set after the loop because each SetField call clears m_WholeLine; ToString
            // then returns the input line verbatim.
            m_WholeLine = line;
            return true;
        }

        // -----------------------------------------------------------------------
        public string Key
        {
            // Fields are joined with a separator, so "1"+"12" and "11"+"2" give distinct keys.
            get { return m_Fields[0] + ";" + m_Fields[1] + ";" + m_Fields[2] + ";" + m_Fields[3] + ";" + m_Fields[4]; }
        }

        // -----------------------------------------------------------------------
        public override string ToString()
        {
            // Once built or read, the line is cached; a SetField after this point clears the cache
            // so the line is rebuilt.
            if (string.IsNullOrEmpty(m_WholeLine) == false)
                return m_WholeLine;


            // Every field ends with ';', and fields 8, 9, 11, 12, 14 and 15 are wrapped in double
            // quotes, so an all-empty record gives ;;;;;;;;"";"";;"";"";;"";"";.
            m_WholeLine = "";
            m_WholeLine += m_Fields[0] + ";";
            m_WholeLine += m_Fields[1] + ";";
            m_WholeLine += m_Fields[2] + ";";
            m_WholeLine += m_Fields[3] + ";";
            m_WholeLine += m_Fields[4] + ";";
            m_WholeLine += m_Fields[5] + ";";
            m_WholeLine += m_Fields[6] + ";";
            m_WholeLine += m_Fields[7] + ";";
            m_WholeLine += "\"" + m_Fields[8] + "\";";
            m_WholeLine += "\"" + m_Fields[9] + "\";";
            m_WholeLine += m_Fields[10] + ";";
            m_WholeLine += "\"" + m_Fields[11] + "\";";
            m_WholeLine += "\"" + m_Fields[12] + "\";";
            m_WholeLine += m_Fields[13] + ";";
            m_WholeLine += "\"" + m_Fields[14] + "\";";
            m_WholeLine += "\"" + m_Fields[15] + "\";";

            return m_WholeLine;
        }

        // -----------------------------------------------------------------------
        public string Header()
        {
            // Column names follow FieldPos order; unlike a row from ToString, the header has no
            // trailing ';'.
            return "event;round;heat;lap;lane;idStatus;rank;time;result;mod;btime;bresult;bmod;dtime;dresult;dmod";
        }

        // -----------------------------------------------------------------------
        public enum FieldPos
        {
            /// <summary>
            /// Declaration order fixes each field's array index and column: Event is 0, Lane is 4
            /// and DeltaResultModifier is 15.
            /// </summary>
            Event,
            Round,
            Heat,
            Lap,
            Lane,
            Status,
            Rank,
            Time,
            Result,
            ResultModifier,
            BupTime,
            BupResult,
            BupResultModifier,
            RelayTime,
            RelayResult,
            DeltaResultModifier
        }
    }
}
