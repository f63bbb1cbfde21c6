/*
 * Represents a pool-config object backed by a native structure pointer, alongside its owning file
 * object and helper. Updates are passed unchanged to the inherited UpdateID. Change notifications
 * arriving at OnObjectChanged are re-raised to this object's own ObjectChanged subscribers.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
    internal partial class D2oQuantumAQ_FT_GLOBALS_PoolConfig : DrcIndexsList, Id2oCstPoolConfig, IEquatable<Id2sCstPoolConfig>
    {
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Equals(Id2sCstPoolConfig other)
        {
            // Equality rests on the == operator alone, and no fields are compared here.
            return (this == other);
        }

        private ObjectChangedEventHandler m_ObjectChanged;
        internal DrcObjectHelper m_pObjHelp;
        internal D2fQuantumAQ_FT_GLOBALS m_pFileM;
        internal unsafe CstQuantumAQFT_GLOBALSPoolConfig* m_pObj;

		public virtual event ObjectChangedEventHandler ObjectChanged
		{
			// Synchronized takes a lock on the instance, so concurrent adds and removes can't lose
			// a subscriber while the delegate is being combined.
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

		[SpecialName]
		protected virtual void raise_ObjectChanged(object value0, DrcObjectChangedEventArgs value1)
		{
			// Copying to a local means a handler removed between the null check and the call can't
			// leave a null to invoke.
			ObjectChangedEventHandler objectChanged = m_ObjectChanged;
			if (objectChanged != null)
			{
				objectChanged(value0, value1);
			}
		}

        public virtual uint IEnumCurrentPos
        {
            get { return 0; }
        }

        public virtual void Update(DrcCmd liFlags, AppUpdateInfo UsrCmd, string csUpdCmdFormat, params object[] valueParams)
        {
            this.UpdateID(liFlags, UsrCmd, csUpdCmdFormat, valueParams);
        }

        public virtual void OnObjectChanged(object Sender, DrcObjectChangedEventArgs args)
        {
            // The incoming Sender is dropped, so subscribers see this object as sender, with the
            // args unchanged.
            this.raise_ObjectChanged(this, args);
        }
    }
}
