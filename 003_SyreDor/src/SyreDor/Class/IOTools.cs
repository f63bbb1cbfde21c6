/*
 * Helpers that read a run of bytes from a message as characters, or as a decimal integer with a
 * fallback value.
 */
using System;

namespace SyreDor.Class
{
	public static class IOTools
	{
        public static string SubString(byte[] message, int first, int length)
        {
			string s = "";
			if (first < message.Length)
			{
				// The copy is clipped to the end of the message. For example, with 10 bytes, first
				// 7 and length 5, only 3 characters are read; a first index at or past the end
				// gives "".
				int m =message.Length - first;
				if (m > length) m = length;
				for (int i=0;i < m;i++)
                {
                    // Each byte becomes the char with the same code (0–255), with no text
                    // decoding.
                    s += ((char)message[first+i]).ToString();
                }
            }
			return s;
        }

		public static int Number(byte[] message, int first, int length, int defaultvalue)
		{
            try
			{
				// Any conversion failure, such as an empty or non-numeric slice, returns
				// defaultvalue. For example, "0042" gives 42 and "4a" gives the default.
				return Convert.ToInt32(SubString(message, first, length));
			}
			catch
			{
				return defaultvalue;
			}
        }
    }
}
