/*
 * TCP client transport for Connector. Setup turns "address, separator, port" into RemoteEP, and
 * doConnect starts a non-blocking asynchronous connect. ConnectCallback then either starts the
 * receive loop and sets Connected, or drops the socket, sets Retrying and enables the base retry
 * timer. Each received chunk goes to base.Received and the receive is re-armed. A zero-length or
 * failed read closes the socket and leads to Retrying, unless a disconnect is under way. Callbacks
 * compare their socket with port, so callbacks from a replaced socket leave the state alone.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SyreDor.Class
{
	public class TCPClientConnector : Connector
	{
		/// <summary>
		/// Carries the socket and an 80 KiB receive buffer through the asynchronous callbacks.
		/// </summary>
		private class StateObject
		{
			public Socket workSocket;

			public const int BufferSize = 81920;

			public byte[] buffer = new byte[81920];
		}

		private IPEndPoint RemoteEP;

		private Socket port;

		protected override void doConnect()
		{
			// Without a Setup value there is nothing to connect to, so the state just becomes
			// Disconnected.
			if (this.RemoteEP == null)
			{
				base.State = ConnectorState.Disconnected;
				return;
			}
			try
			{
				// The socket is created only when port is null. Callbacks reset port to null after
				// a failure, so the next attempt gets a fresh socket.
				if (this.port == null)
				{
					this.port = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					this.port.Blocking = false;
				}
				// The state is not set on this path; ConnectCallback sets it once the connect
				// completes.
				if (!this.port.Connected)
				{
					try
					{
						EndPoint remoteEP = this.RemoteEP;
						StateObject stateObject = new StateObject();
						stateObject.workSocket = this.port;
						this.port.BeginConnect(remoteEP, new AsyncCallback(this.ConnectCallback), stateObject);
						return;
					}
					catch (Exception ex)
					{
						base.FireException(base.id, ex);
						return;
					}
				}
				base.State = ConnectorState.Connected;
			}
			catch (Exception ex2)
			{
				base.State = ConnectorState.Disconnected;
				base.FireException(base.id, ex2);
			}
		}

		protected override void doDisconnect(bool hard)
		{
			try
			{
				if (base.State != ConnectorState.Disconnected && this.port != null)
				{
					// A hard disconnect only shuts the socket down and leaves port and State
					// unchanged here. The pending receive then completes and ReceiveCallback
					// handles the rest.
					if (hard)
					{
						this.port.Shutdown(SocketShutdown.Both);
						return;
					}
					StateObject stateObject = new StateObject();
					stateObject.workSocket = this.port;
					// A soft disconnect runs asynchronously. DisconnectCallback closes the socket,
					// clears port and sets Disconnected.
					this.port.BeginDisconnect(reuseSocket: true, new AsyncCallback(this.DisconnectCallback), stateObject);
				}
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
			}
		}

		protected override void doSend(int target, int subTarget, byte[] message)
		{
			try
			{
				// Messages are dropped without notice when there is no connected socket. Only
				// SocketException is caught here, so any other exception reaches the caller.
				if (this.port != null && this.port.Connected)
				{
					this.port.BeginSend(message, 0, message.Length, SocketFlags.None, new AsyncCallback(this.SendCallback), this.port);
				}
			}
			catch (SocketException ex)
			{
				base.FireException(base.id, ex);
			}
		}

		private void ConnectCallback(IAsyncResult ar)
		{
			try
			{
				Socket workSocket = ((StateObject)ar.AsyncState).workSocket;
				// A failed connect leaves Connected false, so the socket is closed instead of
				// completing EndConnect.
				if (workSocket.Connected)
				{
					workSocket.EndConnect(ar);
				}
				else
				{
					workSocket.Close();
				}
				// Only the current socket may change state. A callback for a socket that port no
				// longer refers to is ignored.
				if (workSocket.Equals(this.port))
				{
					if (workSocket.Connected)
					{
						this.Receive(workSocket);
						base.State = ConnectorState.Connected;
					}
					else
					{
						this.port = null;
						base.State = ConnectorState.Retrying;
						// Retrying is reported even when no retry is scheduled. The timer starts
						// only if a timer exists and the interval is positive.
						if (base.retryTimer != null && base.retryInterval > 0)
						{
							base.retryTimer.Enabled = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
			}
		}

		private void DisconnectCallback(IAsyncResult ar)
		{
			try
			{
				Socket workSocket = ((StateObject)ar.AsyncState).workSocket;
				try
				{
					workSocket.EndDisconnect(ar);
					workSocket.Close();
				}
				catch (ObjectDisposedException)
				{
				}
				if (workSocket == this.port)
				{
					this.port = null;
				}
				base.State = ConnectorState.Disconnected;
			}
			catch (Exception ex2)
			{
				base.FireException(base.id, ex2);
			}
		}

		private void SendCallback(IAsyncResult ar)
		{
			try
			{
				Socket socket = (Socket)ar.AsyncState;
				socket.EndSend(ar);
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

		public TCPClientConnector()
		{
			this.port = null;
		}

		/// <summary>
		/// Pings the address part of Setup and returns true only for a successful reply. Too few
		/// fields, a failed ping or an exception all return false, and an exception is also
		/// reported.
		/// </summary>
		public bool ReceiveTestPing()
		{
			try
			{
				Ping ping = new Ping();
				bool result = false;
				string[] fields = Setup.Split(Connector.SetupSeparator);
				if (fields.Length >= 2)
				{
					IPAddress address = IPAddress.Parse(fields[0]);
					result = ping.Send(address).Status == IPStatus.Success;
				}
				ping.Dispose();
				return result;
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
			}
			return false;
		}

		public override string Setup
		{
			get
			{
				if (this.RemoteEP != null)
				{
					return this.RemoteEP.Address.ToString() + Connector.SetupSeparator + this.RemoteEP.Port;
				}
				return "";
			}
			set
			{
				// Changes are ignored while connected, and values with fewer than two fields are
				// ignored. Parse errors are not caught, so they reach the caller.
				if (base.State == ConnectorState.Connected)
				{
					return;
				}
				string[] fields = value.Split(Connector.SetupSeparator);
				if (fields.Length >= 2)
				{
					int port = Convert.ToInt32(fields[1]);
					IPAddress address = IPAddress.Parse(fields[0]);
					this.RemoteEP = new IPEndPoint(address, port);
				}
			}
		}

		private void Receive(Socket client)
		{
			try
			{
				StateObject stateObject = new StateObject();
				stateObject.workSocket = client;
				client.BeginReceive(stateObject.buffer, 0, 81920, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), stateObject);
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
				Socket socket = stateObject.workSocket;
				int bytesRead;
				// A disconnected socket or a non-success error code counts as zero bytes, which
				// means end of connection.
				if (socket.Connected)
				{
					SocketError errorCode;
					bytesRead = socket.EndReceive(ar, out errorCode);
					if (errorCode != SocketError.Success)
					{
						bytesRead = 0;
					}
				}
				else
				{
					bytesRead = 0;
				}
				if (bytesRead > 0)
				{
					// Exceptions from base.Received consumers are swallowed so the receive is
					// always re-armed.
					try
					{
						byte[] data = new byte[bytesRead];
						Array.Copy(stateObject.buffer, data, bytesRead);
						base.Received(data);
					}
					catch (Exception)
					{
					}
					socket.BeginReceive(stateObject.buffer, 0, 81920, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), stateObject);
				}
				else if (base.State != ConnectorState.Disconnecting)
				{
					socket.Close();
					if (socket == this.port)
					{
						this.port = null;
						base.State = ConnectorState.Retrying;
						if (base.retryTimer != null && base.retryInterval > 0)
						{
							base.retryTimer.Enabled = true;
						}
					}
				}
				else if (socket == this.port)
				{
					base.State = ConnectorState.Disconnected;
				}
			}
			catch (Exception ex2)
			{
				base.FireException(base.id, ex2);
			}
		}
	}
}
