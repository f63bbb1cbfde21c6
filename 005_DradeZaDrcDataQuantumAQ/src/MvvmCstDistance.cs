/*
 * Wraps the four members of an Id2sCstDistance record for MVVM binding. Distance and NbOfRelays
 * are Int32 values, and DistanceStr and DistanceUnit are strings. Each member gets a
 * DrcSimpleDataWrapper, which is created on first property access and stored in m_Fields at its
 * index 0 to 3. GetVal loads m_LocalVal from the record or resets it, SetVal writes m_LocalVal
 * back to the record, and GetMembInfo returns per-member metadata. All three use the same index
 * numbering as the properties.
 */
#pragma warning disable 1591

namespace DradeZa.Drc.Data.QuantumAQ
{    
	using System;
	using System.Runtime.InteropServices;
	using DradeZa.Drc.DataDirectAcces;

	#region MVVM Cst_Distance
	
	public sealed class MvvmCstDistance : ADrcMvvmObject<Id2sCstDistance>, IADrcMvvmInternUse
	{	
		/// <summary>
		/// Runs once before the type is first used, so CstDrcCategTools.Init() always precedes
		/// construction of any instance.
		/// </summary>
		static MvvmCstDistance()
		{
			CstDrcCategTools.Init();
		}

		/// <summary>
		/// NbrOfProp is 4 because the properties, m_Fields and the switches use indices 0 to 3;
		/// these must change together if a member is added.
		/// </summary>
		public MvvmCstDistance (Id2sCstDistance DataRef, DrcBaseDataWrapper Parent, int propIndex) :
			base (DataRef, 4/*NbrOfProp*/, Parent, propIndex)
		{ }

		public MvvmCstDistance (Id2sCstDistance DataRef, DrcBaseDataWrapper Parent) :
			base (DataRef, 4/*NbrOfProp*/, Parent, -1)
		{ }

		/// <summary>
		/// Creates an unconnected instance with no record and no parent, passing -1 as the property
		/// index like the two-argument overload.
		/// </summary>
		public MvvmCstDistance() 
			: base ((Id2sCstDistance)null, 4/*NbrOfProp*/, (DrcBaseDataWrapper)null, -1)
		{ }
		
		// property "MvvmCstDistance::Distance: /* read-only */
		public DrcSimpleDataWrapper<Int32> Distance
		{
			get 
			{
				if (m_Fields[0] == null)
					m_Fields[0] = new DrcSimpleDataWrapper<Int32> (this, 0, 0);
				
				return (DrcSimpleDataWrapper<Int32>)m_Fields[0];
			}
		}

		// property "MvvmCstDistance::NbOfRelays: /* read-only */
		public DrcSimpleDataWrapper<Int32> NbOfRelays
		{
			get 
			{
				if (m_Fields[1] == null)
					m_Fields[1] = new DrcSimpleDataWrapper<Int32> (this, 1, 0);
				
				return (DrcSimpleDataWrapper<Int32>)m_Fields[1];
			}
		}

		// property "MvvmCstDistance::DistanceStr: /* read-only */
		public DrcSimpleDataWrapper<String> DistanceStr
		{
			get 
			{
				if (m_Fields[2] == null)
					m_Fields[2] = new DrcSimpleDataWrapper<String> (this, 2, 0);
				
				return (DrcSimpleDataWrapper<String>)m_Fields[2];
			}
		}

		// property "MvvmCstDistance::DistanceUnit: /* read-only */
		public DrcSimpleDataWrapper<String> DistanceUnit
		{
			get 
			{
				if (m_Fields[3] == null)
					m_Fields[3] = new DrcSimpleDataWrapper<String> (this, 3, 0);
				
				return (DrcSimpleDataWrapper<String>)m_Fields[3];
			}
		}

	
		/// <summary>
		/// The reset value depends on the wrapper type: 0 for the Int32 members and "" for the
		/// string members. A reset happens when bClear is true or m_DrcData is null. On a fresh
		/// instance, GetVal(0, false) only creates the Distance wrapper through its getter and
		/// returns without reading Data.Distance; a second call then copies the value.
		/// </summary>
		void IADrcMvvmInternUse.GetVal ( int iPropIndex, [MarshalAs(UnmanagedType.U1)] bool bClear)
		{
			Id2sCstDistance Data;
			
			switch (iPropIndex)
			{
				case 0:
				{
					if (m_Fields[0] == null)
					{
						DrcSimpleDataWrapper<Int32> foo = Distance;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					// Both the null check and bClear are needed to read the record, so a connected
					// record is still ignored when clearing.
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<Int32>)m_Fields[0]).m_LocalVal = Data.Distance;
					else
						((DrcSimpleDataWrapper<Int32>)m_Fields[0]).m_LocalVal = 0;
					break;
				}

				case 1:
				{
					if (m_Fields[1] == null)
					{
						DrcSimpleDataWrapper<Int32> foo = NbOfRelays;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<Int32>)m_Fields[1]).m_LocalVal = Data.NbOfRelays;
					else
						((DrcSimpleDataWrapper<Int32>)m_Fields[1]).m_LocalVal = 0;
					break;
				}

				case 2:
				{
					if (m_Fields[2] == null)
					{
						DrcSimpleDataWrapper<String> foo = DistanceStr;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<String>)m_Fields[2]).m_LocalVal = Data.DistanceStr;
					else
						((DrcSimpleDataWrapper<String>)m_Fields[2]).m_LocalVal = "";
					break;
				}

				case 3:
				{
					if (m_Fields[3] == null)
					{
						DrcSimpleDataWrapper<String> foo = DistanceUnit;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<String>)m_Fields[3]).m_LocalVal = Data.DistanceUnit;
					else
						((DrcSimpleDataWrapper<String>)m_Fields[3]).m_LocalVal = "";
					break;
				}

				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstDistance<Id2sCstDistance>.GetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}

		/// <summary>
		/// Writes the wrapper's m_LocalVal straight into the record, so the wrapper at iPropIndex
		/// and m_DrcData must both exist beforehand; an index outside 0 to 3 throws.
		/// </summary>
		void IADrcMvvmInternUse.SetVal (int iPropIndex)
		{
			switch (iPropIndex)
			{
				case 0:
					m_DrcData.Distance    = ((DrcSimpleDataWrapper<Int32>)m_Fields[0]).m_LocalVal;
					break;

				case 1:
					m_DrcData.NbOfRelays    = ((DrcSimpleDataWrapper<Int32>)m_Fields[1]).m_LocalVal;
					break;

				case 2:
					m_DrcData.DistanceStr    = ((DrcSimpleDataWrapper<String>)m_Fields[2]).m_LocalVal;
					break;

				case 3:
					m_DrcData.DistanceUnit    = ((DrcSimpleDataWrapper<String>)m_Fields[3]).m_LocalVal;
					break;

				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstDistance<Id2sCstDistance>.SetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}

		/// <summary>
		/// The two Int32 members report 4, 4, false and the two string members report 24, 2, true,
		/// which are the same values the string members of the sibling classes use.
		/// </summary>
		DrcMemberInfo IADrcMvvmInternUse.GetMembInfo (int iPropIndex)
		{
			switch (iPropIndex)
			{
				case 0: return new DrcMemberInfo( "Distance",  4 /*BasicType*/, 4 /*BasicSize*/,false/*SetterForBool*/);
				case 1: return new DrcMemberInfo( "NbOfRelays",  4 /*BasicType*/, 4 /*BasicSize*/,false/*SetterForBool*/);
				case 2: return new DrcMemberInfo( "DistanceStr",  24 /*BasicType*/, 2 /*BasicSize*/,true/*SetterForBool*/);
				case 3: return new DrcMemberInfo( "DistanceUnit",  24 /*BasicType*/, 2 /*BasicSize*/,true/*SetterForBool*/);
				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstDistance<Id2sCstDistance>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}
	}
	#endregion MVVM Cst_Distance
}
#pragma warning restore 1591
