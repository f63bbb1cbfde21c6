// Stand-in for the DRC runtime's SerialPort helper (DradeZa.Drc): serial message text with ASCII control-code
// mnemonics ([SOH], [CR], [LF] ...) to the characters and back. Unknown [..] text is kept as it is.
using System.Text;
using System.Text.RegularExpressions;

namespace DradeZa.Drc
{
    public static class SerialPort
    {
        private static readonly string[] s_Names =
        {
            "NUL", "SOH", "STX", "ETX", "EOT", "ENQ", "ACK", "BEL", "BS", "HT", "LF", "VT", "FF", "CR", "SO", "SI",
            "DLE", "DC1", "DC2", "DC3", "DC4", "NAK", "SYN", "ETB", "CAN", "EM", "SUB", "ESC", "FS", "GS", "RS", "US",
        };

        public static string StringToSerMess(this string text)
        {
            return Regex.Replace(text ?? "", @"\[([A-Z0-9]{2,3})\]", m =>
            {
                int i = System.Array.IndexOf(s_Names, m.Groups[1].Value);
                return i >= 0 ? ((char)i).ToString() : m.Groups[1].Value == "DEL" ? "\x7f" : m.Value;
            });
        }

        public static string SerMessToString(string mess)
        {
            var sb = new StringBuilder();
            foreach (char c in mess ?? "")
                sb.Append(c < 32 ? "[" + s_Names[c] + "]" : c == 127 ? "[DEL]" : c.ToString());
            return sb.ToString();
        }
    }
}
