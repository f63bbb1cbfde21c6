/*
 * Represents a managed pool configuration over a native record. It forwards update requests to the
 * inherited UpdateID and relays change notifications to subscribers of ObjectChanged.
 */
using System;
using System.Runtime;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using DradeZa.Drc.DataDirectAcces;
using System.Net.NetworkInformation;


namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2oQuantumAQ_FT_RAW_PULSES_AssociatedPoolConfig : DrcIndexsList , IEquatable<Id2sCstPoolConfig> , Id2oCstPoolConfig
    {
        internal DrcObjectHelper m_pObjHelp;
        internal D2fQuantumAQ_FT_RAW_PULSES m_pFileM;
        internal unsafe CstQuantumAQFT_RAW_PULSESAssociatedPoolConfig* m_pObj;
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual  bool Equals(Id2sCstPoolConfig other ) 
        {
            return (this == other ? 1 : 0) != 0;
        }
        /// <summary>
        /// Always 0 here, unlike the collection classes that track an enumeration position.
        /// </summary>
        public virtual  uint IEnumCurrentPos {
            get
            {
                return 0;
            }
        }
        
        /// <summary>
        /// Passes all arguments unchanged to the inherited UpdateID.
        /// </summary>
        public virtual  void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat , params object[] valueParams ) 
        {
            UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
        }
        
        private ObjectChangedEventHandler m_ObjectChanged;

        public virtual  event ObjectChangedEventHandler ObjectChanged {
            // Adding and removing handlers are marked Synchronized, so they lock on this instance
            // and do not overlap with each other.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Combine(m_ObjectChanged, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                m_ObjectChanged = (ObjectChangedEventHandler)Delegate.Remove(m_ObjectChanged, value);
            }
        }
        [SpecialName()]
        protected virtual  void raise_ObjectChanged(object value0, DrcObjectChangedEventArgs value1)
        {
            // The handler list is copied to a local first, so a handler removed between the null
            // check and the call cannot leave a null delegate to invoke.
            ObjectChangedEventHandler ObjectChangedLocal = m_ObjectChanged;
            if (ObjectChangedLocal != default(ObjectChangedEventHandler)) ObjectChangedLocal(value0, value1);
        }
        /// <summary>
        /// Raises ObjectChanged with this object as sender; the incoming Sender is not forwarded.
        /// </summary>
        public virtual  void OnObjectChanged(object Sender, DrcObjectChangedEventArgs args) 
        {
            raise_ObjectChanged(this, args);
        }

    }
}
