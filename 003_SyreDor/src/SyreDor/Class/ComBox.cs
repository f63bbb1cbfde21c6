/*
 * Holds a set of Connector objects and acts on them as a group. It connects and disconnects them
 * together, routes addressed or broadcast messages to them, and passes its synchronizing object on
 * to each one. Each added connector receives an id one higher than the largest id present. Send
 * uses the low 16 bits of a target to find a connector by that id.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace SyreDor.Class
{
    /// <summary>
    /// ComBox drives connectors.
    /// </summary>
    public class ComBox : IDisposable
    {
        ArrayList connectors = new ArrayList();
        bool connected = false;

        /// <summary>
        /// Scans every connector and returns one more than the highest id, with 1 as the minimum.
        /// For example, ids 1 and 4 give 5. Add calls this after inserting the new connector, so
        /// that connector's own current id is part of the scan.
        /// </summary>
        private int newID()
        {
            int i = 1, k = this.Count - 1, j;
            while (k >= 0)
            {
                j = this[k].id;
                if (i <= j)
                    i = j + 1;
                k--;
            }
            return i;
        }

        private int connectorId(int target)
        {
            // Only the low 16 bits choose the connector; for example, target 0x00030002 selects
            // the connector with id 2.
            return target & 0xffff; //erste 65000 Verbindungen
        }

        private int subId(int target)
        {
            // The full target is passed on unchanged, so the connector's Send receives 0x00030002
            // in the example above, not only the upper part.
            return target; //zweite 65000 Verbindungen fuer multiple clients
        }

        /// <summary>
        /// Number of connectors.
        /// </summary>
        public int Count
        {
            get
            {
                return this.connectors.Count;
            }
        }

        /// <summary>
        /// Index-Property of connectors.
        /// </summary>
        public Connector this[int idx]
        {
            get
            {
                // Out-of-range indexes return null instead of throwing.
                return ((idx >= 0) && (idx < Count)) ? ((Connector) (this.connectors[idx])) : null;
            }
        }

        public void Connect()
        {
            if (!connected)
            {
                // Each connector's own Connect decides whether anything happens; a connector in
                // state Off stays as it is.
                int i = Count - 1;
                while (i >= 0)
                {
                    this[i].Connect();
                    i--;
                }
                // The flag is set even if some connectors did not reach Connected, so a second
                // Connect call is ignored until Disconnect resets it.
                connected = true;
            }
        }

        public void Disconnect()
        {
            if (connected)
            {
                int i = Count - 1;
                while (i >= 0)
                {
                    this[i].Disconnect();
                    i--;
                }
                connected = false;
            }
        }

        /// <summary>
        /// Connection status.
        /// </summary>
        public bool Connected
        {
            get
            {
                return connected;
            }
        }

        /// <summary>
        /// Adds a connector to the ComBox.
        /// </summary>
        /// <param name="con">Connector to add.</param>
        public void Add(Connector con)
        {
            // Adding the same instance twice is ignored, so it keeps its first id.
            if (!this.connectors.Contains(con))
            {
                this.connectors.Add(con);
                con.id = newID();
                con.SynchronizingObject = this.SynchronizingObject;
                // A connector added to a box that is already connected is started at once, so late
                // additions match the box's state.
                if (this.Connected)
                    con.Connect();
            }
        }

        public void Send(int target, byte[] message)
        {
            int iCon = connectorId(target);
            for (int i = Count - 1; i >= 0; i--)
            {
                Connector conn = this[i];
                if (conn.id == iCon)
                    conn.Send(subId(target), message);
            }
        }

        public void Broadcast(int protocolId, byte[] message)
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                Connector conn = this[i];
                if (conn.ProtocolId == protocolId)
                    conn.Send(0, message);
            }
        }

        ISynchronizeInvoke synchronizingObject = null;
        public ISynchronizeInvoke SynchronizingObject
        {
            get
            {
                return synchronizingObject;
            }
            set
            {
                synchronizingObject = value;

                // Setting the object here overwrites the SynchronizingObject of every connector
                // already added; Add copies it to later ones.
                int i = Count - 1;
                while (i >= 0)
                {
                    this[i].SynchronizingObject = value;
                    i--;
                }
            }
        }

        public virtual void Dispose()
        {
            // Connectors are disconnected before they are disposed, and they stay in the list
            // afterwards.
            Disconnect();
            int i = Count - 1;
            while (i >= 0)
            {
                this[i].Dispose();
                i--;
            }
        }
    }
}
