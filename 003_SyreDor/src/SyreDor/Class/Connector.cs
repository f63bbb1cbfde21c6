/*
 * Abstract base class for a connection. It keeps the connection state and raises state,
 * client-state, receive and exception events. Events go through an optional ISynchronizeInvoke so
 * that handlers can run on its thread. Subclasses implement doConnect, doDisconnect and doSend and
 * report incoming data through Received. An optional retry timer starts when the state becomes
 * Disconnected and calls Connect when it fires. An optional MessageInterpreter is linked in both
 * directions: it receives the incoming bytes and sends its outgoing messages through this
 * connector.
 */
using System;
using System.ComponentModel;
using System.Timers;

namespace SyreDor.Class
{
    /// <summary>
    /// Abstract class for TCP and COM connections.
    /// </summary>
    public abstract class Connector : IDisposable
    {
        /// <summary>
        /// INVALID_SUB_SENDER marks data that has no sub-sender; ALL_SUB_SENDERS is the sub-target
        /// that Send uses to address every client.
        /// </summary>
        public static int INVALID_SUB_SENDER = -1;
        public static int ALL_SUB_SENDERS = -2;

        public static char SetupSeparator=';';

        /// <summary>
        /// Task mode of the processing of a received message.
        /// </summary>
        public const DradeZa.Drc.DrcCmd NetNewMessage = DradeZa.Drc.DrcCmd.Proc;

        internal int id;
        ConnectorState state;
        DateTime lastReceiveTime;
        MessageInterpreter msgInterpreter;
        bool applySubsenderParam=false;

        protected Timer retryTimer = null;
        protected int retryInterval;

        public int ProtocolId;

        public ISynchronizeInvoke SynchronizingObject;

        protected abstract void doConnect();
        protected abstract void doDisconnect(bool hard);
        protected abstract void doSend(int target, int subTarget, byte[] message);

        public abstract string Setup
        {
            get;
            set;
        }

        public bool ApplySubsenderParam
        {
            get { return applySubsenderParam; }
            set { applySubsenderParam = value; }
        }

        public DateTime LastReceiveTime
        {
            get { return lastReceiveTime; }
        }

        protected void Received(int subSender, byte[] message)
        {
            // The receive time is updated even for an empty message, although empty messages raise
            // no events.
            lastReceiveTime = DateTime.Now;
            if (message.Length > 0)
            {
                if (OnReceived != null)
                {
                    try
                    {
                        // When the synchronizing object reports a different thread, Invoke runs
                        // the handler on that thread and waits for it; otherwise the handler runs
                        // on the receiving thread.
                        if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
                            SynchronizingObject.Invoke(OnReceived, new object[] { id, message });
                        else
                            OnReceived(id, message);
                    }
                    catch
                    {
                    }
                }
            }

            if (message.Length > 0)
            {
                if (OnReceived2 != null)
                {
                    try
                    {
                        if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
                            SynchronizingObject.Invoke(OnReceived2, new object[] { id, subSender, message });
                        else
                            OnReceived2(id, subSender, message);
                    }
                    catch
                    {
                    }
                }
            }
        }

        protected void Received(byte[] message)
        {
            // Used by connectors without client addressing; OnReceived2 handlers then see -1 as
            // the sub-sender.
            Received(Connector.INVALID_SUB_SENDER, message);
        }

        public int ReceivedBytes
        {
            // Both counters are read from the MessageInterpreter, so they need MsgInterpreter to
            // be set, or a NullReferenceException follows.
            get { return msgInterpreter.ReceivedBytes; }
            set { msgInterpreter.ReceivedBytes = value; }
        }

        public int ReceivedPkg
        {
            get { return msgInterpreter.ReceivedPkg; }
            set { msgInterpreter.ReceivedPkg = value; }
        }

        protected void FireException(int sender, Exception e)
        {
            if (OnException != null)
                OnException(sender, new ExceptionEventArgs(e));
        }

        public void Send(int target, byte[] message)
        {
            // A plain Send goes to every sub-target; target routing is left to the subclass's
            // doSend.
            Send2(target, Connector.ALL_SUB_SENDERS, message);
        }

        public void Send2(int target, int subTarget, byte[] message)
        {
            doSend(target, subTarget, message);
        }

        public void Connect()
        {
            // A connector in state Off is never restarted by Connect. Any other state first moves
            // to Connecting, and doConnect then decides whether the result is Connected or another
            // state.
            if (State != ConnectorState.Off)
            {
                State = ConnectorState.Connecting;
                doConnect();
            }
        }

        public void Disconnect(bool hard)
        {
            // Only active states lead to doDisconnect. Calling Disconnect while Disconnected,
            // Disconnecting or Off does nothing.
            if ((State == ConnectorState.Connected)
                || (State == ConnectorState.Connecting)
                || (State == ConnectorState.Retrying))
            {
                State = ConnectorState.Disconnecting;
                doDisconnect(hard);
            }
        }

        public void Disconnect()
        {
            Disconnect(false);
        }

        public ConnectorState State
        {
            get { return state; }
            protected set
            {
                try
                {
                    if (state != value)
                    {
                        // Once the state is Off, the only change allowed is to Connecting; any
                        // other assignment is dropped without an event.
                        if ((state != ConnectorState.Off) || (value == ConnectorState.Connecting))
                        {
                            ConnectorState oldState = state;
                            state = value;
                            if (OnStateChanged != null)
                            {
                                // Subscribers are notified before the follow-up actions below, so
                                // they see the new state before the retry timer or doDisconnect
                                // acts.
                                if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
                                    SynchronizingObject.Invoke(OnStateChanged, new object[] { id, state });
                                else
                                    OnStateChanged(id, state);
                            }

                            switch (state)
                            {
                                case ConnectorState.Connecting:
                                case ConnectorState.Retrying:
                                    //nothing extra needs to be done
                                    break;
                                // Disconnected is the only state that starts the retry timer.
                                // Retrying does not start it by itself, so a connector left in
                                // Retrying stays there until Disconnected is set or Connect is
                                // called again.
                                case ConnectorState.Disconnected:
                                    if (retryTimer != null)
                                        retryTimer.Enabled = true;
                                    break;
                                case ConnectorState.Off:
                                    // Moving to Off from an active state also tears down the link.
                                    // doDisconnect may set further states; those are then handled
                                    // by the same rules.
                                    if ((oldState == ConnectorState.Connected)
                                        || (oldState == ConnectorState.Connecting)
                                        || (oldState == ConnectorState.Retrying))
                                        doDisconnect(false);
                                    break;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception from a subscriber or from doDisconnect is routed to
                    // OnException instead of reaching the code that set the state.
                    FireException(id, e);
                }
            }
        }

        //application is not interested in client state changes
        public ConnectorState GetClientState(int iSubSender)
        {
            // Always returns Unknown, whatever the sub-sender.
            return ConnectorState.Unknown;
        }

        //protected function called by derived Connector if client state changes
        public void ClientStateChanged(int iSubSender, ConnectorState state)
        {
            try
            {
                if (OnClientStateChanged != null)
                {
                    if (SynchronizingObject != null && SynchronizingObject.InvokeRequired)
                        SynchronizingObject.Invoke(OnClientStateChanged, new object[] { id, iSubSender, state });
                    else
                        OnClientStateChanged(id, iSubSender, state);
                }
            }
            catch (Exception)
            {
            }
        }

        public event CommunicationEvent OnReceived;
        public event CommunicationEvent2 OnReceived2;
        public event StateChangeEvent OnStateChanged;
        public event StateChangeEvent2 OnClientStateChanged;
        public event ExceptionEvent OnException;

        public virtual void Dispose()
        {
            if (retryTimer != null)
            {
                retryTimer.Enabled = false;
                retryTimer.Dispose();
            }

            Disconnect();
        }

        public int RetryInterval
        {
            get { return retryInterval; }
            set
            {
                retryInterval = value;
                // The first positive value creates a timer that is not yet enabled; only a later
                // change to Disconnected starts it. A value of 0 or less disables an existing
                // timer, and a later positive value changes its interval.
                if ((retryTimer == null) && (retryInterval > 0))
                {
                    retryTimer = new Timer(retryInterval);
                    retryTimer.Elapsed += new ElapsedEventHandler(retryTimer_Elapsed);
                }
                else if (retryTimer != null && retryInterval <= 0)
                {
                    retryTimer.Enabled = false;
                }
                else if (retryTimer != null && retryInterval > 0)
                {
                    retryTimer.Interval = retryInterval;
                }
            }
        }

        private void retryTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // The timer is disabled before Connect, so it fires once per disconnect rather than
            // repeatedly while a connection attempt is running.
            if (retryTimer != null)
                retryTimer.Enabled = false;
            Connect();
        }

        public MessageInterpreter MsgInterpreter
        {
            get { return msgInterpreter; }
            set
            {
                // Handlers are detached from the previous interpreter in both variants, because it
                // is not recorded which variant was used when it was attached.
                if (msgInterpreter != null)
                {
                    OnReceived2 -= msgInterpreter.ProcessByteData2;
                    OnReceived -= msgInterpreter.ProcessByteData;
                    msgInterpreter.OnMessageReadyToSend2 -= Send2;
                    msgInterpreter.OnMessageReadyToSend -= Send;
                }
                msgInterpreter = value;
                if (msgInterpreter != null)
                {
                    // The variant is chosen from ApplySubsenderParam at this moment.
                    // ApplySubsenderParam must be set before MsgInterpreter, since changing it
                    // later does not rewire the handlers.
                    if (applySubsenderParam)
                        OnReceived2 += msgInterpreter.ProcessByteData2;
                    else
                        OnReceived += msgInterpreter.ProcessByteData;
                    if (applySubsenderParam)
                        msgInterpreter.OnMessageReadyToSend2 += Send2;
                    else
                        msgInterpreter.OnMessageReadyToSend += Send;
                }
            }
        }	
	}
}
