/*
 * TCP server transport. It listens on LocalEP and keeps accepted clients in the fixed slot array
 * clientPort, 20 slots by default. A slot index is the sub-sender number used in Received,
 * ClientStateChanged and doSend. numClients counts occupied slots, and NextFreePortIndex rotates
 * slot allocation. Each client has its own receive loop. When a client goes, its slot is freed and
 * the server state switches between Connected and Retrying, depending on whether clients remain.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace SyreDor.Class
{
	public class TCPServerConnector : Connector
	{
		/// <summary>
		/// Carries the client socket and an 80 KiB receive buffer through the asynchronous
		/// callbacks.
		/// </summary>
		private class StateObject
		{
			public Socket workSocket;

			public const int BufferSize = 81920;

			public byte[] buffer = new byte[81920];
		}

		private IPEndPoint LocalEP;

		private Socket listener;

		/// <summary>
		/// The index is the client's sub-sender id, and null marks a free slot.
		/// </summary>
		private Socket[] clientPort;

		private int numClients;

		/// <summary>
		/// Where the search for a free slot starts, so slots are handed out in rotation rather than
		/// always lowest first.
		/// </summary>
		private int NextFreePortIndex;

		public int NbClientsConnected => numClients;

		protected override void doConnect()
		{
			try
			{
				if (this.listener == null)
				{
					numClients = 0;
					listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
					listener.Blocking = false;
				}
				// Setup must have assigned LocalEP before this, or Bind fails and the state
				// becomes Disconnected. A successful bind leaves State unchanged; AcceptCallback
				// sets Connected on the first accepted client.
				if (this.listener.LocalEndPoint == null)
				{
					EndPoint localEndPoint = this.LocalEP;
					this.listener.Bind(localEndPoint);
					this.listener.Listen(5);
					this.listener.BeginAccept(new AsyncCallback(this.AcceptCallback), this.listener);
				}
			}
			catch (Exception ex)
			{
				base.State = ConnectorState.Disconnected;
				base.FireException(base.id, ex);
			}
		}

		protected override void doDisconnect(bool hard)
		{
			// Each occupied slot is closed and reported as Disconnected before the listener
			// closes. Setting listener to null makes AcceptCallback's error path stop re-arming
			// when the pending accept fails.
			for (int i = this.clientPort.GetLowerBound(0); i <= this.clientPort.GetUpperBound(0); i++)
			{
				if (this.clientPort[i] != null)
				{
					this.clientPort[i].Close();
					this.clientPort[i] = null;
					base.ClientStateChanged(i, ConnectorState.Disconnected);
				}
			}
			this.numClients = 0;
			if (this.listener != null)
			{
				this.listener.Close();
				this.listener = null;
			}
			base.State = ConnectorState.Disconnected;
		}

		/// <summary>
		/// A target is valid only if it is inside the array bounds and its slot holds a socket.
		/// </summary>
		private bool IsValidTarget(int target)
		{
			if (target < this.clientPort.GetLowerBound(0))
			{
				return false;
			}
			if (target > this.clientPort.GetUpperBound(0))
			{
				return false;
			}
			return this.clientPort[target] != null;
		}

		/// <summary>
		/// Returns Unknown only when checking the socket throws. Out-of-range or empty slots count
		/// as Disconnected.
		/// </summary>
		public ConnectorState GetClientState(int iSubSender)
		{
			try
			{
				if (this.IsValidTarget(iSubSender))
				{
					return this.clientPort[iSubSender].Connected ? ConnectorState.Connected : ConnectorState.Disconnected;
				}
				return ConnectorState.Disconnected;
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
			}
			return ConnectorState.Unknown;
		}

		/// <summary>
		/// With 20 slots and NextFreePortIndex at 19: if slot 19 is free it is returned and the
		/// start wraps to 0. If slot 19 is taken, the second loop scans 0 through 18. When every
		/// slot is full, or the array is empty, INVALID_SUB_SENDER is returned.
		/// </summary>
		private int GetFreePortIndex()
		{
			int i;
			for (i = this.NextFreePortIndex; i <= this.clientPort.GetUpperBound(0); i++)
			{
				if (this.clientPort[i] == null)
				{
					this.NextFreePortIndex = i + 1;
					if (this.NextFreePortIndex > this.clientPort.GetUpperBound(0))
					{
						this.NextFreePortIndex = this.clientPort.GetLowerBound(0);
					}
					return i;
				}
			}
			i = this.clientPort.GetLowerBound(0);
			while (i < this.NextFreePortIndex)
			{
				if (i > this.clientPort.GetUpperBound(0))
				{
					break;
				}
				if (this.clientPort[i] == null)
				{
					this.NextFreePortIndex = i + 1;
					if (this.NextFreePortIndex > this.clientPort.GetUpperBound(0))
					{
						this.NextFreePortIndex = this.clientPort.GetLowerBound(0);
					}
					return i;
				}
				i++;
			}
			return Connector.INVALID_SUB_SENDER;
		}

		/// <summary>
		/// Finds a socket's slot by linear search. A null socket or one not held in any slot gives
		/// INVALID_SUB_SENDER.
		/// </summary>
		private int GetClientPortIndex(Socket port)
		{
			if (port == null)
			{
				return Connector.INVALID_SUB_SENDER;
			}
			for (int i = this.clientPort.GetLowerBound(0); i <= this.clientPort.GetUpperBound(0); i++)
			{
				if (port.Equals(this.clientPort[i]))
				{
					return i;
				}
			}
			return Connector.INVALID_SUB_SENDER;
		}

		protected override void doSend(int target, int subTarget, byte[] message)
		{
			try
			{
				// ALL_SUB_SENDERS broadcasts to every occupied, connected slot. Any other value
				// sends to that slot only, and invalid targets are skipped without notice.
				if (subTarget != Connector.ALL_SUB_SENDERS)
				{
					if (this.IsValidTarget(subTarget))
					{
						try
						{
							if (!this.clientPort[subTarget].Connected)
							{
								return;
							}
							this.clientPort[subTarget].BeginSend(message, 0, message.Length, SocketFlags.None, new AsyncCallback(this.SendCallback), this.clientPort[subTarget]);
						}
						catch (SocketException)
						{
							this.clientPort[subTarget] = null;
							this.numClients--;
							base.ClientStateChanged(subTarget, ConnectorState.Disconnected);
						}
					}
				}
				else
				{
					for (int i = this.clientPort.GetLowerBound(0); i <= this.clientPort.GetUpperBound(0); i++)
					{
						if (this.clientPort[i] == null)
						{
							continue;
						}
						try
						{
							if (!this.clientPort[i].Connected)
							{
								continue;
							}
							this.clientPort[i].BeginSend(message, 0, message.Length, SocketFlags.None, new AsyncCallback(this.SendCallback), this.clientPort[i]);
						}
						catch (SocketException)
						{
							this.clientPort[i] = null;
							this.numClients--;
							base.ClientStateChanged(i, ConnectorState.Disconnected);
						}
					}
				}
			}
			catch (Exception ex)
			{
				base.FireException(base.id, ex);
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

		/// <summary>
		/// Closes clients and the listener without raising ClientStateChanged, unlike doDisconnect.
		/// </summary>
		public override void Dispose()
		{
			for (int i = this.clientPort.GetLowerBound(0); i <= this.clientPort.GetUpperBound(0); i++)
			{
				if (this.clientPort[i] != null)
				{
					this.clientPort[i].Close();
					this.clientPort[i] = null;
				}
			}
			if (this.listener != null)
			{
				this.listener.Close();
			}
			base.Dispose();
		}

		public TCPServerConnector(int maxClientSockets)
		{
			// A negative count becomes 0. With no slots, every accepted client is closed straight
			// away.
			if (maxClientSockets < 0)
			{
				maxClientSockets = 0;
			}
			this.listener = null;
			this.clientPort = new Socket[maxClientSockets];
			for (int i = this.clientPort.GetLowerBound(0); i <= this.clientPort.GetUpperBound(0); i++)
			{
				this.clientPort[i] = null;
			}
		}

		public TCPServerConnector()
		{
			this.NextFreePortIndex = 0;
			this.listener = null;
			this.clientPort = new Socket[20];
			for (int i = this.clientPort.GetLowerBound(0); i <= this.clientPort.GetUpperBound(0); i++)
			{
				this.clientPort[i] = null;
			}
		}

		public override string Setup
		{
			get
			{
				string text = "" + this.LocalEP.Port;
				// The address appears only when it is not IPAddress.Any. For example, port 5000 on
				// all interfaces gives "5000".
				if (this.LocalEP.Address != IPAddress.Any)
				{
					text += Connector.SetupSeparator;
					text += this.LocalEP.Address.ToString();
				}
				return text;
			}
			set
			{
				if (base.State == ConnectorState.Connected)
				{
					return;
				}
				// The value is read as port, then an optional address, in the same order that the
				// getter writes. Changes are ignored while connected.
				string[] fields = value.Split(Connector.SetupSeparator);
				int port = 0;
				try
				{
					port = Convert.ToInt32(fields[0]);
					if (fields.Length >= 2)
					{
						IPAddress address = IPAddress.Parse(fields[1]);
						this.LocalEP = new IPEndPoint(address, port);
						return;
					}
				}
				catch (Exception ex)
				{
					this.FireException(base.id, ex);
				}
				this.LocalEP = new IPEndPoint(IPAddress.Any, port);
			}
		}

		/// <summary>
		/// Accepted clients go into a free slot and start their own receive loop, or are closed
		/// when none is free. The server then reports Connected and re-arms the accept for the next
		/// client.
		/// </summary>
		private void AcceptCallback(IAsyncResult ar)
		{
			try
			{
				Socket socket = (Socket)ar.AsyncState;
				if (socket != null)
				{
					Socket client = socket.EndAccept(ar);
					int freePortIndex = this.GetFreePortIndex();
					// When no slot is free the accepted socket is closed, and accepting continues.
					if (freePortIndex != Connector.INVALID_SUB_SENDER)
					{
						this.clientPort[freePortIndex] = client;
						this.Receive(client);
						this.numClients++;
						base.ClientStateChanged(freePortIndex, ConnectorState.Connected);
					}
					else
					{
						client.Close();
					}
					base.State = ConnectorState.Connected;
					socket.BeginAccept(new AsyncCallback(this.AcceptCallback), socket);
				}
			}
			catch (Exception ex)
			{
				Socket listening = this.listener;
				if (listening != null && listening == ar.AsyncState)
				{
					base.FireException(base.id, ex);
					try
					{
						listening.BeginAccept(new AsyncCallback(this.AcceptCallback), listening);
					}
					catch (Exception ex2)
					{
						base.FireException(base.id, ex2);
					}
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
				Socket workSocket = stateObject.workSocket;
				int slot = Connector.INVALID_SUB_SENDER;
				// The slot is found by identity. It stays INVALID_SUB_SENDER if the slot was
				// already freed, for example by doSend's error path or doDisconnect.
				for (int j = this.clientPort.GetLowerBound(0); j <= this.clientPort.GetUpperBound(0); j++)
				{
					if (workSocket.Equals(this.clientPort[j]))
					{
						slot = j;
						break;
					}
				}
				int bytesRead;
				try
				{
					// A socket error on completion is treated like a closed connection.
					bytesRead = (workSocket.Connected ? workSocket.EndReceive(ar) : 0);
				}
				catch (SocketException)
				{
					bytesRead = 0;
				}
				if (bytesRead > 0)
				{
					try
					{
						byte[] data = new byte[bytesRead];
						Array.Copy(stateObject.buffer, data, bytesRead);
						// The data is tagged with the client's slot so consumers can reply through
						// doSend with that sub-target.
						base.Received(slot, data);
					}
					catch (Exception)
					{
					}
					workSocket.BeginReceive(stateObject.buffer, 0, 81920, SocketFlags.None, new AsyncCallback(this.ReceiveCallback), stateObject);
				}
				else
				{
					// Outside a requested disconnect, the client's slot is freed and counted down,
					// the socket is closed, and the client is reported as Disconnected.
					if (base.State != ConnectorState.Disconnecting)
					{
						if (slot != Connector.INVALID_SUB_SENDER)
						{
							this.numClients--;
							this.clientPort[slot] = null;
						}
						try
						{
							workSocket.Close();
						}
						catch (Exception ex)
						{
							base.FireException(base.id, ex);
						}
						if (slot != Connector.INVALID_SUB_SENDER)
						{
							base.ClientStateChanged(slot, ConnectorState.Disconnected);
						}
					}
					// Unless the server was disconnected, with no clients left it shows Retrying
					// while it keeps listening; otherwise it stays Connected.
					if (base.State != ConnectorState.Disconnected && base.State != ConnectorState.Disconnecting)
					{
						base.State = ((numClients <= 0) ? ConnectorState.Retrying : ConnectorState.Connected);
					}
				}
			}
			catch (Exception ex2)
			{
				if (ex2 != null)
				{
					base.FireException(base.id, ex2);
				}
			}
		}
	}
}
