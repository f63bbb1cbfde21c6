/*
 * Exposes the six members of an Id2sCstRound record for MVVM binding and mixes two kinds of
 * wrapper. RoundName, OneRoundName, ShortRoundName and NBMaxRounds are simple values held in
 * DrcSimpleDataWrapper objects. IdList and TextMap are collections wrapped in observable array and
 * map objects that point at the record's own collection. Every wrapper is created lazily in
 * m_Fields at its index 0 to 5. GetVal copies values or rebinds collections, SetVal writes only
 * the simple values back, and GetMembInfo reports per-member metadata.
 */
#pragma warning disable 1591

namespace DradeZa.Drc.Data.QuantumAQ
{    
	using System;
	using System.Runtime.InteropServices;
	using DradeZa.Drc.DataDirectAcces;

	#region MVVM Cst_Round
	
	public sealed class MvvmCstRound : ADrcMvvmObject<Id2sCstRound>, IADrcMvvmInternUse
	{	
		/// <summary>
		/// Runs once before the type is first used, so CstDrcCategTools.Init() has completed before
		/// any instance or wrapper exists.
		/// </summary>
		static MvvmCstRound()
		{
			CstDrcCategTools.Init();
		}

		/// <summary>
		/// NbrOfProp is 6 to cover indices 0 to 5, which the properties, m_Fields and every switch
		/// share.
		/// </summary>
		public MvvmCstRound (Id2sCstRound DataRef, DrcBaseDataWrapper Parent, int propIndex) :
			base (DataRef, 6/*NbrOfProp*/, Parent, propIndex)
		{ }

		public MvvmCstRound (Id2sCstRound DataRef, DrcBaseDataWrapper Parent) :
			base (DataRef, 6/*NbrOfProp*/, Parent, -1)
		{ }

		/// <summary>
		/// Creates an instance with no record and no parent; collection getters then build wrappers
		/// over a null collection, and GetVal throws for the collection members.
		/// </summary>
		public MvvmCstRound() 
			: base ((Id2sCstRound)null, 6/*NbrOfProp*/, (DrcBaseDataWrapper)null, -1)
		{ }
		
		// property "MvvmCstRound::RoundName: /* read-only */
		public DrcSimpleDataWrapper<String> RoundName
		{
			get 
			{
				if (m_Fields[0] == null)
					m_Fields[0] = new DrcSimpleDataWrapper<String> (this, 0, 0);
				
				return (DrcSimpleDataWrapper<String>)m_Fields[0];
			}
		}

		// property "MvvmCstRound::OneRoundName: /* read-only */
		public DrcSimpleDataWrapper<String> OneRoundName
		{
			get 
			{
				if (m_Fields[1] == null)
					m_Fields[1] = new DrcSimpleDataWrapper<String> (this, 1, 0);
				
				return (DrcSimpleDataWrapper<String>)m_Fields[1];
			}
		}

		// property "MvvmCstRound::ShortRoundName: /* read-only */
		public DrcSimpleDataWrapper<String> ShortRoundName
		{
			get 
			{
				if (m_Fields[2] == null)
					m_Fields[2] = new DrcSimpleDataWrapper<String> (this, 2, 0);
				
				return (DrcSimpleDataWrapper<String>)m_Fields[2];
			}
		}

		// property "MvvmCstRound::IdList: /* read-only */
		public DrcMvvmObsArray1D<Int32, MvvmSimpleObsItem<Int32> > IdList
		{
			// At creation the observable array binds to m_DrcData.IdList if a record is connected,
			// otherwise to a typed null; the cast picks the IDrcArray1D<Int32> constructor
			// overload. The 100 is passed through unchanged.
			get 
			{
				if (m_Fields[3] == null)
				{
					if (null != m_DrcData)
						m_Fields[3] = new DrcMvvmObsArray1D< Int32, MvvmSimpleObsItem<Int32> > (m_DrcData.IdList, this, 3, 0, 100);
					else
						m_Fields[3] = new DrcMvvmObsArray1D< Int32, MvvmSimpleObsItem<Int32> > ((IDrcArray1D<Int32>)null, this, 3, 0, 100);
				}
				
				return (DrcMvvmObsArray1D< Int32, MvvmSimpleObsItem<Int32> >)m_Fields[3];
			}
		}

		// property "MvvmCstRound::NBMaxRounds: /* read-only */
		public DrcSimpleDataWrapper<Int32> NBMaxRounds
		{
			get 
			{
				if (m_Fields[4] == null)
					m_Fields[4] = new DrcSimpleDataWrapper<Int32> (this, 4, 0);
				
				return (DrcSimpleDataWrapper<Int32>)m_Fields[4];
			}
		}

		// property "MvvmCstRound::TextMap: /* read-only */
		public DrcMvvmObsMap<UInt64, Id2sCstString, MvvmCstString > TextMap
		{
			// Same lazy pattern as IdList, but it builds a map keyed by UInt64 whose Id2sCstString
			// entries are exposed through MvvmCstString item wrappers; the cast selects the
			// IDrcMap overload when no record is connected.
			get 
			{
				if (m_Fields[5] == null)
				{
					if (null != m_DrcData)
						m_Fields[5] = new DrcMvvmObsMap< UInt64, Id2sCstString, MvvmCstString> (m_DrcData.TextMap, this, 5);
					else
						m_Fields[5] = new DrcMvvmObsMap< UInt64, Id2sCstString, MvvmCstString> ((IDrcMap<UInt64, Id2sCstString>)null, this, 5);
				}
				
				return (DrcMvvmObsMap<UInt64, Id2sCstString, MvvmCstString >)m_Fields[5];
			}
		}

	
		/// <summary>
		/// Simple members reset to "" or 0 when bClear is true or no record is connected. The
		/// collection members at indices 3 and 5 ignore bClear and instead rebind m_DrcCollection
		/// to the record's current collection. A missing wrapper is only created on the first call,
		/// with nothing copied.
		/// </summary>
		void IADrcMvvmInternUse.GetVal ( int iPropIndex, [MarshalAs(UnmanagedType.U1)] bool bClear)
		{
			Id2sCstRound Data;
			
			switch (iPropIndex)
			{
				case 0:
				{
					if (m_Fields[0] == null)
					{
						DrcSimpleDataWrapper<String> foo = RoundName;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<String>)m_Fields[0]).m_LocalVal = Data.RoundName;
					else
						((DrcSimpleDataWrapper<String>)m_Fields[0]).m_LocalVal = "";
					break;
				}

				case 1:
				{
					if (m_Fields[1] == null)
					{
						DrcSimpleDataWrapper<String> foo = OneRoundName;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<String>)m_Fields[1]).m_LocalVal = Data.OneRoundName;
					else
						((DrcSimpleDataWrapper<String>)m_Fields[1]).m_LocalVal = "";
					break;
				}

				case 2:
				{
					if (m_Fields[2] == null)
					{
						DrcSimpleDataWrapper<String> foo = ShortRoundName;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<String>)m_Fields[2]).m_LocalVal = Data.ShortRoundName;
					else
						((DrcSimpleDataWrapper<String>)m_Fields[2]).m_LocalVal = "";
					break;
				}

				case 3:
				{
					if (m_Fields[3] == null)
					{
						DrcMvvmObsArray1D<Int32, MvvmSimpleObsItem<Int32> > foo = IdList;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					// Unlike the simple members, a collection has no empty fallback, so calling
					// this with no record throws DrcKernelException instead of clearing.
					if (null != Data)
						((DrcMvvmObsArray1D<Int32, MvvmSimpleObsItem<Int32> >)m_Fields[3]).m_DrcCollection = Data.IdList;
					else
						throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRound<Id2sCstRound>.GetVal (3):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsArray1D<Int32, MvvmSimpleObsItem<Int32>^>^  Member: IdList\r\n");
					break;
				}

				case 4:
				{
					if (m_Fields[4] == null)
					{
						DrcSimpleDataWrapper<Int32> foo = NBMaxRounds;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					if (null != Data && false == bClear)
						((DrcSimpleDataWrapper<Int32>)m_Fields[4]).m_LocalVal = Data.NBMaxRounds;
					else
						((DrcSimpleDataWrapper<Int32>)m_Fields[4]).m_LocalVal = 0;
					break;
				}

				case 5:
				{
					if (m_Fields[5] == null)
					{
						DrcMvvmObsMap<UInt64, Id2sCstString, MvvmCstString > foo = TextMap;  // to generate the wrapper class default values
						break;
					}
					
					Data = m_DrcData;
					// Rebinds the map wrapper to the record's current TextMap, so a record whose
					// map was replaced is picked up here.
					if (null != Data)
						((DrcMvvmObsMap<UInt64, Id2sCstString, MvvmCstString >)m_Fields[5]).m_DrcCollection = Data.TextMap;
					else
						throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRound<Id2sCstRound>.GetVal (5):\r\nNot yet connected to a DRC instance, Type: DrcMvvmObsMap<UInt64, Id2sCstString^, MvvmCstString^>^  Member: TextMap\r\n");
					break;
				}

				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRound<Id2sCstRound>.GetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}

		/// <summary>
		/// Only indices 0, 1, 2 and 4 write m_LocalVal back into the record and need the wrapper
		/// and m_DrcData to exist. IdList and TextMap cannot be assigned this way, so indices 3 and
		/// 5 always throw, as does any index outside 0 to 5.
		/// </summary>
		void IADrcMvvmInternUse.SetVal (int iPropIndex)
		{
			switch (iPropIndex)
			{
				case 0:
					m_DrcData.RoundName    = ((DrcSimpleDataWrapper<String>)m_Fields[0]).m_LocalVal;
					break;

				case 1:
					m_DrcData.OneRoundName    = ((DrcSimpleDataWrapper<String>)m_Fields[1]).m_LocalVal;
					break;

				case 2:
					m_DrcData.ShortRoundName    = ((DrcSimpleDataWrapper<String>)m_Fields[2]).m_LocalVal;
					break;

				case 3:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRound<Id2sCstRound>.SetVal (3):\r\nInvalid property Type: DrcMvvmObsArray1D<Int32, MvvmSimpleObsItem<Int32>^>^  Member: IdList\r\n");
				case 4:
					m_DrcData.NBMaxRounds    = ((DrcSimpleDataWrapper<Int32>)m_Fields[4]).m_LocalVal;
					break;

				case 5:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRound<Id2sCstRound>.SetVal (5):\r\nInvalid property Type: DrcMvvmObsMap<UInt64, Id2sCstString^, MvvmCstString^>^  Member: TextMap\r\n");
				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRound<Id2sCstRound>.SetVal ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}

		/// <summary>
		/// Strings report 24, 2, true and NBMaxRounds reports 4, 4, false like the Int32 members
		/// elsewhere; the two collections have their own values, 400 and 4 for IdList and 132 and
		/// 132 for TextMap.
		/// </summary>
		DrcMemberInfo IADrcMvvmInternUse.GetMembInfo (int iPropIndex)
		{
			switch (iPropIndex)
			{
				case 0: return new DrcMemberInfo( "RoundName",  24 /*BasicType*/, 2 /*BasicSize*/,true/*SetterForBool*/);
				case 1: return new DrcMemberInfo( "OneRoundName",  24 /*BasicType*/, 2 /*BasicSize*/,true/*SetterForBool*/);
				case 2: return new DrcMemberInfo( "ShortRoundName",  24 /*BasicType*/, 2 /*BasicSize*/,true/*SetterForBool*/);
				case 3: return new DrcMemberInfo( "IdList",  400 /*BasicType*/, 4 /*BasicSize*/,false/*SetterForBool*/);
				case 4: return new DrcMemberInfo( "NBMaxRounds",  4 /*BasicType*/, 4 /*BasicSize*/,false/*SetterForBool*/);
				case 5: return new DrcMemberInfo( "TextMap",  132 /*BasicType*/, 132 /*BasicSize*/,true/*SetterForBool*/);
				default:
					throw new DrcKernelException("DradeZa.Drc.Data.QuantumAQ.MvvmCstRound<Id2sCstRound>.GetMembInfo ({0}):\r\nInvalid property index !!!\r\n", iPropIndex);
			}
		}
	}
	#endregion MVVM Cst_Round
}
#pragma warning restore 1591
