/*
 * Frames bytes between StartByte and EndByte, which default to 1 and 4. ProcessByteData2 collects
 * payload bytes in m_buffer across calls, so one frame can arrive in several chunks. On the end
 * byte it copies the payload out and raises both base received events. ComposeMessage wraps
 * outgoing data in the same two delimiters. When ApplyCheckSum is CRC, it also puts a checksum
 * byte before the end byte.
 */
using System;

namespace SyreDor.Class
{
	public class MainMessageInterpreter : MessageInterpreter
	{
		private CheckMethod applyCheckSum;

		private byte[] m_buffer = new byte[1024];

		private int m_bufIndex;

		/// <summary>
		/// Upper limit for the receive buffer, 1 MiB. A frame that would go past this is dropped
		/// rather than grown further.
		/// </summary>
		private int m_bufMaxSize = 1048576;

		private byte startByte = 1;

		private byte endByte = 4;

		public int BufSize
		{
			get
			{
				return this.m_buffer.Length;
			}
			// The buffer only grows, and values at or below the current length are ignored.
			// Existing bytes are copied, so a partial frame survives the resize.
			set
			{
				int num = this.m_buffer.Length;
				if (num < value)
				{
					byte[] oldBuffer = this.m_buffer;
					this.m_buffer = new byte[value];
					Array.Copy(oldBuffer, 0, this.m_buffer, 0, num);
				}
			}
		}

		public byte StartByte
		{
			get
			{
				return this.startByte;
			}
			set
			{
				this.startByte = value;
			}
		}

		public byte EndByte
		{
			get
			{
				return this.endByte;
			}
			set
			{
				this.endByte = value;
			}
		}

		public CheckMethod ApplyCheckSum
		{
			get
			{
				return this.applyCheckSum;
			}
			set
			{
				this.applyCheckSum = value;
			}
		}

		public override void ProcessByteData2(int sender, int subSender, byte[] message)
		{
			for (int i = 0; i < message.Length; i++)
			{
				byte b = message[i];
				// A start byte throws away any bytes collected so far, so a frame whose end byte
				// was lost cannot merge into the next one.
				if (b == StartByte)
				{
					this.m_bufIndex = 0;
					continue;
				}
				if (b == EndByte)
				{
					// An end byte with nothing collected, such as two end bytes in a row, produces
					// no event. The payload copy is handed to subscribers, so reusing m_buffer
					// afterwards does not affect them.
					if (this.m_bufIndex > 0)
					{
						byte[] array = new byte[this.m_bufIndex];
						for (int j = 0; j < this.m_bufIndex; j++)
						{
							array[j] = this.m_buffer[j];
						}
						base.MessageReceived(sender, array);
						base.MessageReceived2(sender, subSender, array);
						this.m_bufIndex = 0;
					}
					continue;
				}
				// When the buffer is full it grows by 1024 bytes, for example from 1024 to 2048.
				// Once it is at the 1 MiB cap, the index resets to 0 and the partial frame is
				// lost.
				if (this.m_bufIndex == this.BufSize)
				{
					if (this.BufSize >= this.m_bufMaxSize)
					{
						this.m_bufIndex = 0;
					}
					else
					{
						this.BufSize += 1024;
					}
				}
				this.m_buffer[this.m_bufIndex++] = message[i];
			}
		}

		public override void ProcessByteData(int sender, byte[] message)
		{
			ProcessByteData2(sender, Connector.INVALID_SUB_SENDER, message);
		}

		public override byte[] ComposeMessage(int target, byte[] data)
		{
			int num = data.Length;
			// With CRC, 3 data bytes give 6 bytes: start, the 3 data bytes, checksum and end.
			// Without CRC they give 5 bytes.
			byte[] array = new byte[(this.applyCheckSum == CheckMethod.CRC) ? (num + 3) : (num + 2)];
			array[0] = this.startByte;
			Array.Copy(data, 0, array, 1, num);
			if (this.applyCheckSum == CheckMethod.CRC)
			{
				// The checksum is the XOR of all data bytes with the high bit forced on. For
				// example, 0x10 ^ 0x22 = 0x32 becomes 0xB2. With the default delimiters below
				// 0x80, the checksum can never be read as a start or end byte.
				byte b = 0;
				for (int i = 0; i < num; i++)
				{
					b ^= data[i];
				}
				b |= 0x80;
				array[num + 1] = b;
				array[num + 2] = this.endByte;
			}
			else
			{
				array[num + 1] = this.endByte;
			}
			return array;
		}

		/// <summary>
		/// Uses the same checksum rule as ComposeMessage, over the first length bytes. A length of
		/// 0 means the whole array. Returns an empty array when CRC is not selected.
		/// </summary>
		private byte[] CalcCheckSum(byte[] data, int length)
		{
			if (length == 0)
			{
				length = data.Length;
			}
			byte[] result;
			if (this.applyCheckSum == CheckMethod.CRC)
			{
				byte b = 0;
				result = new byte[1];
				for (int i = 0; i < length; i++)
				{
					b ^= data[i];
				}
				b |= 0x80;
				result[0] = b;
			}
			else
			{
				result = new byte[0];
			}
			return result;
		}
	}
}
