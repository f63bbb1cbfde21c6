/*
 * UDP transport. Setup turns "listen port, remote address, send port" into a new non-blocking
 * datagram socket with LocalEP on all interfaces and RemoteEP. doConnect binds that socket and
 * starts the receive loop, and doSend sends each message as one datagram to RemoteEP. When the
 * configured remote address is Any, the first datagram's sender becomes RemoteEP. doDisconnect
 * clears the socket, so Setup must be assigned again before another doConnect can bind.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace SyreDor.Class
{
	public class UDPConnector : Connector
	{
		private class StateObject
		{
			public Socket workSocket;

			public const int BufferSize = 4096;

			public byte[] buffer = new byte[4096];
		}

		/// <summary>
		/// Public and changed by ReceiveCallback. Its null state also decides which receive and
		/// send-completion calls are used.
		/// </summary>
		public IPEndPoint RemoteEP;

		private IPEndPoint LocalEP;

		private Socket port;

		protected override void doConnect()
		{
			try
			{
				try
				{
					// Bind and Receive run before the state changes, so a bind failure is reported
					// and the state becomes Disconnected.
					EndPoint localEP = this.LocalEP;
					this.port.Bind(localEP);
					this.Receive(this.port);
					base.State = ConnectorState.Connected;
				}
				catch (Exception ex)
				{
					base.FireException(base.id, ex);
					base.State = ConnectorState.Disconnected;
				}
			}
			catch
			{
				base.State = ConnectorState.Disconnected;
			}
		}

		/// <summary>
		/// Closing the socket also ends the pending receive, and port becomes null until Setup
		/// creates a new socket.
		/// </summary>
		protected override void doDisconnect(bool hard)
		{
			if (this.port != null)
			{
				this.port.Close();
				this.port = null;
			}
			base.State = ConnectorState.Disconnected;
		}

		protected override void doSend(int target, int subTarget, byte[] message)
		{
			// Messages are dropped without notice when there is no socket or no destination.
			if (this.port != null && this.RemoteEP != null)
			{
				EndPoint remoteEP = this.RemoteEP;
				this.port.BeginSendTo(message, 0, message.Length, SocketFlags.None, remoteEP, new AsyncCallback(this.SendCallback), this.port);
			}
		}

		private void SendCallback(IAsyncResult ar)
		{
			try
			{
				Socket socket = (Socket)ar.AsyncState;
				// Completion is matched to how the send was started. doSend always uses SendTo
				// while RemoteEP is set.
				if (this.RemoteEP == null)
				{
					socket.EndSend(ar);
				}
				else
				{
					socket.EndSendTo(ar);
				}
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
			}
		}

		public override void Dispose()
		{
			if (this.port != null)
			{
				this.port.Close();
			}
			this.port = null;
			base.Dispose();
		}

		public override string Setup
		{
			get
			{
				return this.LocalEP.Port + Connector.SetupSeparator.ToString() + ((this.RemoteEP != null && !this.RemoteEP.Address.Equals(IPAddress.Any)) ? this.RemoteEP.Address.ToString() : IPAddress.Any.ToString()) + Connector.SetupSeparator + this.RemoteEP.Port;
			}
			set
			{
				// Changes are ignored while connected, and values with fewer than three fields are
				// ignored. Parse errors are not caught, so they reach the caller.
				if (base.State == ConnectorState.Connected)
				{
					return;
				}
				string[] fields = value.Split(Connector.SetupSeparator);
				if (fields.Length < 3)
				{
					return;
				}
				int listenPort = Convert.ToInt32(fields[0]);
				int sendPort = Convert.ToInt32(fields[2]);
				IPAddress any = IPAddress.Any;
				IPAddress address = IPAddress.Parse(fields[1]);
				this.port = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				this.port.Blocking = false;
				this.LocalEP = new IPEndPoint(any, listenPort);
				this.RemoteEP = new IPEndPoint(address, sendPort);
			}
		}

		private void Receive(Socket client)
		{
			try
			{
				StateObject stateObject = new StateObject();
				stateObject.workSocket = client;
				if (this.RemoteEP == null)
				{
					// With no destination yet, listening from any sender on any port is used
					// instead.
					this.RemoteEP = new IPEndPoint(IPAddress.Any, 0);
				}
				EndPoint remoteEP = this.RemoteEP;
				client.BeginReceiveFrom(stateObject.buffer, 0, 4096, SocketFlags.None, ref remoteEP, new AsyncCallback(this.ReceiveCallback), stateObject);
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
			}
		}

		private void ReceiveCallback(IAsyncResult ar)
		{
			try
			{
				StateObject stateObject = (StateObject)ar.AsyncState;
				Socket workSocket = stateObject.workSocket;
				EndPoint endPoint;
				int bytesRead;
				if (this.RemoteEP == null)
				{
					endPoint = null;
					bytesRead = workSocket.EndReceive(ar);
				}
				else
				{
					endPoint = this.RemoteEP;
					bytesRead = workSocket.EndReceiveFrom(ar, ref endPoint);
					if (endPoint is IPEndPoint && this.RemoteEP.Address.Equals(IPAddress.Any))
					{
						this.RemoteEP = (IPEndPoint)endPoint;
					}
				}
				if (bytesRead >= 0)
				{
					try
					{
						// An empty datagram is not forwarded to base.Received. Exceptions from
						// consumers are swallowed so the loop continues.
						byte[] data = new byte[bytesRead];
						Array.Copy(stateObject.buffer, data, bytesRead);
						if (bytesRead > 0)
						{
							base.Received(data);
						}
					}
					catch (Exception)
					{
					}
					// Receiving is re-armed after every datagram, including an empty one.
					if (endPoint == null)
					{
						workSocket.BeginReceive(stateObject.buffer, 0, 4096, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), stateObject);
					}
					else
					{
						workSocket.BeginReceiveFrom(stateObject.buffer, 0, 4096, SocketFlags.None, ref endPoint, new AsyncCallback(this.ReceiveCallback), stateObject);
					}
				}
				else
				{
					workSocket.Close();
					if (workSocket == this.port)
					{
						this.port = null;
					}
					base.State = ConnectorState.Disconnected;
				}
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
			}
		}
	}
}
