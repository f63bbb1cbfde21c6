/*
 * Base for byte-protocol interpreters. Subclasses turn raw transport bytes into frames and turn
 * payloads into frames. This class turns results into events. SendMessage and SendMessage2 build a
 * frame with ComposeMessage and raise a ready-to-send event for a transport subscriber to write.
 * The received helpers swallow exceptions thrown by handlers, so a failing subscriber cannot stop
 * a subclass's parse loop. The send helpers do not catch, so handler exceptions reach the
 * SendMessage caller.
 */
namespace SyreDor.Class
{
	public abstract class MessageInterpreter
	{
		/// <summary>
		/// The base version always reports 0 and ignores writes. Subclasses may override it to
		/// count traffic.
		/// </summary>
		public virtual int ReceivedBytes
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public virtual int ReceivedPkg
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		public event CommunicationEvent OnMessageReceived;

		public event CommunicationEvent2 OnMessageReceived2;

		public event StringMessageEvent OnStringMessageReceived;

        public event CommunicationEvent OnMessageReadyToSend;
        public event CommunicationEvent2 OnMessageReadyToSend2;

        public abstract void ProcessByteData(int sender, byte[] message);

		public abstract void ProcessByteData2(int sender, int subSender, byte[] message);

		public abstract byte[] ComposeMessage(int target, byte[] data);

		/// <summary>
		/// If a handler throws, the exception is discarded here. Later handlers in the same
		/// multicast list are then skipped for that message.
		/// </summary>
		protected void MessageReceived(int sender, byte[] message)
		{
			if (this.OnMessageReceived != null)
			{
				try
				{
					this.OnMessageReceived(sender, message);
				}
				catch
				{
				}
			}
		}

		protected void MessageReceived2(int sender, int subSender, byte[] message)
		{
			if (this.OnMessageReceived2 != null)
			{
				try
				{
					this.OnMessageReceived2(sender, subSender, message);
				}
				catch
				{
				}
			}
		}

		protected void StringMessageReceived(int sender, string message)
		{
			if (this.OnStringMessageReceived != null)
			{
				try
				{
					this.OnStringMessageReceived(sender, message);
				}
				catch
				{
				}
			}
		}

        /// <summary>
        /// Unlike the received helpers, exceptions from handlers are not caught and propagate to
        /// SendMessage.
        /// </summary>
        protected void doSend(int target, byte[] message)
        {
            if (this.OnMessageReadyToSend != null)
            {
                this.OnMessageReadyToSend(target, message);
            }
        }

        protected void doSend2(int target, int subTarget, byte[] message)
        {
			if (this.OnMessageReadyToSend2 != null)
			{
				this.OnMessageReadyToSend2(target, subTarget, message);
			}
		}

        /// <summary>
        /// Returns the composed frame even when no one subscribes to OnMessageReadyToSend, so the
        /// caller can still inspect or log it.
        /// </summary>
        public byte[] SendMessage(int target, byte[] data)
        {
            byte[] array = ComposeMessage(target, data);
            doSend(target, array);
            return array;
        }

        public byte[] SendMessage2(int target, int subTarget, byte[] data)
        {
			byte[] array = ComposeMessage(target, data);
			doSend2(target, subTarget, array);
			return array;
		}
	}
}
