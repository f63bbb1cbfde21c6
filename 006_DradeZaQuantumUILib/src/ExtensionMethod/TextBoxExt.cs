using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace DradeZa.Quantum.UILib.ExtensionMethod
{
    /// <summary>
    /// Format checks for the text typed in a TextBox.
    /// </summary>
    public static class TextBoxExt
    {
        private static readonly Regex m_TimeRegex = new Regex(@"^([0-1][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]$");
        private static readonly Regex m_TcpRegex = new Regex(@"^(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])(\.(25[0-5]|2[0-4][0-9]|1[0-9][0-9]|[1-9]?[0-9])){3}$");

        /// <summary>
        /// A day time hh:mm:ss, from 00:00:00 to 23:59:59.
        /// </summary>
        public static bool IsValidTime(this TextBox tb)
        {
            return m_TimeRegex.IsMatch(tb.Text);
        }

        /// <summary>
        /// A day time with a leading sign, e.g. "+01:00:00" or "-05:30:00".
        /// </summary>
        public static bool IsValidSignedTime(this TextBox tb)
        {
            string text = tb.Text;
            return text.Length > 1 && (text[0] == '+' || text[0] == '-') && m_TimeRegex.IsMatch(text.Substring(1));
        }

        /// <summary>
        /// An IPv4 address or mask written xxx.xxx.xxx.xxx, each part from 0 to 255.
        /// </summary>
        public static bool IsValidTcpAddrOrMask(this TextBox tb)
        {
            return m_TcpRegex.IsMatch(tb.Text);
        }
    }
}
