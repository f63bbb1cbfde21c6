using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Collections.Specialized;

using DradeZa.Drc;
using DradeZa.Drc.DataDirectAcces;

namespace DradeZa.Drc.Data.QuantumAQ
{
	// Definition
	public sealed class MvvmExtCstRecordLapTime : IMvvmPartialExtInterface, IDrcEditableObject, INotifyPropertyChanged, IDisposable
	{
		/// <summary>
		/// Generic Custom DataWrapper based on a standard Type.<br/>
		/// This custom DataWrapper instance can be shared between mvvm objects. It is useful if multiple mvvm objects share the same type of custom data<br/>
		/// In this case, when a <strong>SHARED</strong> instance is created by an mvvm object, then this custom field will not be added to this mvvm object so that it does not participate in the standard save/commit/cancel process associated with mvvm objects.
		/// However it is possible to directly call <strong>Save/Commit/Cancel</strong> in that <strong>CustomDataWrapper</strong> in the associated member of type <strong>CustomDataWrapper&lt;FieldT&gt;</strong>
		/// This allows to use shared custom DataWrapper for multiple objects that need to edit them without raising, for example, a global save
		/// </summary>
		private List<DrcBaseDataWrapper> m_CustomsDW = null;

		/// <summary>Shared CustomDataWrapper</summary>
		private static System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper> m_SharedCustomsDW = null;

		/// <summary>
		/// Wrapped mvvm object
		/// </summary>
		public MvvmCstRecordLapTime Data
		{
			get;
			private set;
		}

		/// <summary>
		/// Generic factory method to create a Custom DataWrapper based on any data as long as it is a Type that is handled by the <strong>DrcDataWrapperFactory</strong><br/>
		/// This custom DataWrapper instance can be shared between mvvm objects. It is useful if multiple mvvm objects share the same type of custom data<br/>
		/// In this case, when a <strong>SHARED</strong> instance is created by an mvvm object, then this custom field will not be added to this mvvm object so that it does not participate in the standard save/commit/cancel process associated with mvvm objects.
		/// However it is possible to directly call <strong>Save/Commit/Cancel</strong> in that <strong>CustomDataWrapper</strong> in the associated member of type <strong>CustomDataWrapper&lt;FieldT&gt;</strong>
		/// This allows to use shared custom DataWrapper for multiple objects that need to edit them without raising, for example, a global save
		/// </summary>
		/// <typeparam name="FieldT">Data type of the wrapped value</typeparam>
		/// <param name="initialValue">Initial instance of <strong>FieldT</strong></param>
		/// <param name="defaultValue">Default value for the wrapped value. Must be different than <strong>initialValue</strong> in order to detect change onSave! If different, <strong>IDrcEditableObject.IsDrcNotificationActive</strong> (if notification is enabled) will be raised onSave</param>
		/// <param name="staticKey">Key that must be unique for the all the objects that directly or indirectly inherit from MvvmCstRecordLapTime: Shared CustomDataWrapper</param>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(FieldT initialValue = default(FieldT), FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> field;
			// A null key keeps the wrapper private to this instance; any non-null key puts it in a
			// table shared by every instance of this class.
			if (staticKey is null)
			{
				if (m_CustomsDW is null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				// Non shared CustomDataWrapper, so a new one must be created
				field = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
				// Order of addition matters: OnCopyTo pairs wrappers by index, so every instance
				// must add its private wrappers in the same sequence.
				m_CustomsDW.Add(field);
			}
			else
			{
				// Shared CustomDataWrapper, check if a CustomDataWrapper has already been created
				if (m_SharedCustomsDW is null)
				{
					// For simplicity sake, a static In order to prevent allocation for every instance m_CustomsDW, a m_SharedCustomsDW is used
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				// Check and add are two steps, so two threads calling with the same new key can
				// each build a wrapper; TryAdd keeps only the first, and the other caller returns
				// an instance that is not in the table.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out DrcBaseDataWrapper sharedData))
				{
					// A CustomDataWrapper has not been created, create a new one and add it to the m_SharedCustomsDW
					field = new CustomDataWrapper<FieldT>(initialValue, defaultValue);
					// When the key already exists TryAdd returns false and the new wrapper is not
					// stored, but it is still returned to this caller.
					m_SharedCustomsDW.TryAdd(staticKey, field);
				}
				else
				{
					// A CustomDataWrapper has already been created, this mvv object will share this instance
					field = (CustomDataWrapper<FieldT>)sharedData;
				}
			}
			// A shared wrapper is returned without being added to m_CustomsDW, so OnCopyTo never
			// touches it.
			return field;
		}

		/// <summary>
		/// Generic factory method to create a Custom DataWrapper that shares its Enum DataWrapper with its mvvm parent<br/>
		/// This Custom DataWrapper instance can be shared between mvvm objects. It is useful if multiple mvvm objects share the same type of custom data<br/>
		/// In this case, when a <strong>SHARED</strong> instance is created by an mvvm object, then this custom field will not be added to this mvvm object so that it does not participate in the standard save/commit/cancel process associated with mvvm objects.
		/// However it is possible to directly call <strong>Save/Commit/Cancel</strong> in that <strong>CustomDataWrapper</strong> in the associated member of type <strong>CustomDataWrapper&lt;FieldT&gt;</strong>.
		/// This allows to use shared custom DataWrapper for multiple objects that need to edit them without raising, for example, a global save
		/// </summary>
		/// <typeparam name="FieldT">Data type of the wrapped value</typeparam>
		/// <param name="linkedEnumStorage">DrcBaseDataWrapper that will be used as a data container for this Custom DataWrapper</param>
		/// <param name="defaultValue">Default value for the wrapped value. Must be different than <strong>initialValue</strong> in order to detect change onSave! If different, <strong>IDrcEditableObject.IsDrcNotificationActive</strong> (if notification is enabled) will be raised onSave</param>
		/// <param name="staticKey">Key that must be unique for the all the objects that directly or indirectly inherit from MvvmCstRecordLapTime: Shared CustomDataWrapper</param>
		internal CustomDataWrapper<FieldT> AddCustomDW<FieldT>(DrcBaseDataWrapper linkedEnumStorage, FieldT defaultValue = default(FieldT), string staticKey = null)
		{
			CustomDataWrapper<FieldT> field;
			// Same rule as the overload above: null key means private to this instance, non-null
			// means shared across all instances of this class.
			if (staticKey is null)
			{
				if (m_CustomsDW is null)
				{
					m_CustomsDW = new List<DrcBaseDataWrapper>();
				}
				// Non shared CustomDataWrapper, so a new one must be created
				field = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
				// Index position here must match across instances, because OnCopyTo copies
				// wrappers pairwise by position.
				m_CustomsDW.Add(field);
			}
			else
			{
				// Shared CustomDataWrapper, check if a CustomDataWrapper has already been created
				if (m_SharedCustomsDW is null)
				{
					// For simplicity sake, a static In order to prevent allocation for every instance m_CustomsDW, a m_SharedCustomsDW is used
					m_SharedCustomsDW = new System.Collections.Concurrent.ConcurrentDictionary<string, DrcBaseDataWrapper>();
				}
				// Same check-then-add gap as the other overload: a concurrent first call with the
				// same key can return a wrapper that is not the stored one.
				if (!m_SharedCustomsDW.TryGetValue(staticKey, out DrcBaseDataWrapper sharedData))
				{
					// A CustomDataWrapper has not been created, create a new one and add it to the m_SharedCustomsDW
					field = new CustomDataWrapper<FieldT>(linkedEnumStorage, defaultValue);
					m_SharedCustomsDW.TryAdd(staticKey, field);
				}
				else
				{
					// A CustomDataWrapper has already been created, this mvv object will share this instance
					field = (CustomDataWrapper<FieldT>)sharedData;
				}
			}
			return field;
		}

		/// <summary>
		/// Kept private so an instance can only be built with its wrapped data object and parent.
		/// </summary>
		private MvvmExtCstRecordLapTime() {}

		/// <summary>
		/// Data is not checked for null; every forwarding member below dereferences it.
		/// </summary>
		internal MvvmExtCstRecordLapTime(MvvmCstRecordLapTime data, object parent)
		{
			Data = data;
			Parent = parent;
		}

		/// <summary>
		/// DataWrapper for the MvvmCstRecordLapTime member ADrcMvvmObject<Id2sCstRecordLapTime>.LapTime
		/// </summary>
		public DrcSimpleDataWrapper<StTime> LapTime
		{
			get
			{
				return Data.LapTime;
			}
		}

		/// <summary>
		/// Parent mvvm object. Set by the generated partial ext<br/>
		/// May be null! May be of any class, there are no requirements
		/// </summary>
		public object Parent
		{
			get;
			private set;
		}

		/// <summary>generic save</summary>
		public void OnSave()
		{
			// Save each custom DataWrapper
			if (m_CustomsDW != null)
			{
				foreach (DrcBaseDataWrapper dw in m_CustomsDW)
				{
					// NoCommit keeps this step as a save only; committing is left to the mvvm save
					// process that calls this hook.
					dw.Save(DrcCommitFlags.NoCommit);
				}
			}
			if (m_SharedCustomsDW != null)
			{
				// The shared table is static, so this saves shared wrappers created by any
				// instance, not only by this one.
				foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
				{
					// Simple Save is used for shared to avoid triggering commit/cancel outside of the mvvm process
					dw.Save(DrcCommitFlags.NoCommit);
				}
			}
		}

		/// <summary>generic saved</summary>
		public void OnSaved()
		{
		}

		/// <summary>generic commit</summary>
		public void OnCommit()
		{
		}

		/// <summary>generic cancel</summary>
		public void OnCancel()
		{
			// Cancel each custom DataWrapper
			if (m_CustomsDW != null)
			{
				foreach (DrcBaseDataWrapper dw in m_CustomsDW)
				{
					// true cancels back to the local value, matching the default of Cancel on the
					// data object.
					dw.Cancel(true);
				}
			}
			if (m_SharedCustomsDW != null)
			{
				// This cancels every shared wrapper in the class-wide table, which also affects
				// edits made through other instances.
				foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
				{
					// Simple cancel is used for shared to avoid triggering commit/cancel outside of the mvvm process
					dw.Cancel(true);
				}
			}
		}

		/// <summary>generic reset</summary>
		public void OnClear()
		{
			// Clear each custom DataWrapper
			if (m_CustomsDW != null)
			{
				foreach (DrcBaseDataWrapper dw in m_CustomsDW)
				{
					dw.Clear();
				}
			}
			if (m_SharedCustomsDW != null)
			{
				// Clearing here empties shared wrappers for all instances that hold them.
				foreach (DrcBaseDataWrapper dw in m_SharedCustomsDW.Values)
				{
					// Simply clear is used for shared to avoid triggering commit/cancel outside of the mvvm process
					dw.Clear();
				}
			}
		}

		/// <summary>generic `copy` method (copy `this` into `dest`)</summary>
		public void OnCopyTo(IMvvmPartialExtInterface dest)
		{
			var extDest = dest as MvvmExtCstRecordLapTime;
			// Copying happens only when both sides have private wrappers and the same count;
			// otherwise nothing is copied and no error is raised. Matching count does not prove
			// matching types at each index.
			if (extDest != null &&
				m_CustomsDW != null && extDest.m_CustomsDW != null && m_CustomsDW.Count == extDest.m_CustomsDW.Count)
			{
				// CopyTo each custom DataWrapper
				// Only copy when destination and source seem to have the same number of custom DataWrapper
				for (int iDw = 0; iDw < m_CustomsDW.Count; ++iDw)
				{
					m_CustomsDW[iDw].CopyTo( extDest.m_CustomsDW[iDw] );
				}
			}
			// Shared CustomDataWrapper are shared, no need to copy them
		}

		/// <summary>
		/// Method called before an mvvm object is a removed from the RequestHandling<br/>
		/// For example, before a OnDeleted event is generated for a ADrcCollection<br/>
		/// For example, before a RemNotification is executed.<br/>
		/// It can be useful to remove custom events associated with mvvm members in order to clean-up memory and optimize performance.
		/// </summary>
		public void OnRemove()
		{
		}

		/// <summary>
		/// Method called when the ADrcMvvmObject<> is disposed<br/>
		/// It can be useful to remove custom events associated with mvvm members in order to clean-up memory and optimize performance.
		/// </summary>
		public void OnDispose()
		{
		}

		/// <summary>
		/// Raised when the property value changed<br/>
		/// This looks like a partial event because, by default, this notification is disabled in generated code
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// To notify a property change. The code is similar to <c>E_PropertyChangedCall</c> but direct to <c>PropertyChanged</c> event without changedCall.
		/// </summary>
		/// <param name="args">Must be one of the static <strong>DrcDataWrapper.PropertyChangedEventArgs</strong> values</param>
		public void OnNotifyPropertyChange(PropertyChangedEventArgs args)
		{
			// Notify only if event seems to have subscribers
			if (PropertyChanged != null)
			{
				// The handler is read twice, once in the check and once here, so an unsubscribe
				// between the two on another thread could leave it null.
				PropertyChanged(this, args);
			}
		}
		/// <summary>
		/// <c>true</c> if the ext needs OnNotifyPropertyChange notifications
		/// </summary>
		public bool NeedsNotifyPropertyChange
		{
			// Callers can use this to skip building notifications when no one is listening.
			get { return PropertyChanged != null; }
		}

		/// <summary>
		/// Event raised when an ADrcNotifyCollectionChange is modified
		/// </summary>
		public void OnNotifyCollectionChange(NotifyCollectionChangedEventArgs args)
		{
		}

		/// <summary>
		/// Method called when an ADrcNotifyCollectionChange is modified. Ext notification when the list is changed<br/>
		/// May be null if the mvvm object is not a NotifyCollectionChange<br/>
		/// This looks like a partial method because, by default, this behaviour is disabled in generated code
		/// </summary>
		public void OnCollectionChange()
		{
		}


		/// <summary>
		/// Info associated with this mvvm object. Generated at mvvm code generation<br/>
		/// This object is set in the constructor of the partial class EXT and contains useful infos such as DrcType, DbName that are OEM dependent.
		/// </summary>
		public IMvvmObjectInfo ObjectInfo
		{
			get
			{
				return Data.ObjectInfo;
			}
		}

		/// <summary>
		/// Method called after the `this` mvvm object is created
		/// </summary>
		public void OnCreateItem(IMvvmObjectInfo objectInfo)
		{
		}

		/// <summary>
		/// Version of the ext
		/// </summary>
		public int ExtVersion
		{
			// Fixed value reported by every instance of this ext.
			get { return 5; }
		}

		/// <summary>
		/// Cancels the modifications done to this object<br/>
		/// For example, when closing a dialog if user don't want to accept any modification
		/// </summary>
		/// <param name="useLocalValue">true: cancel with the local value (latest saved or set by 'using localValue constructor') (might be empty if no local value has been used), false: cancel with the default value (Mvvm object are set by default to their default value until the data have been received from DRC.</param>
		public void Cancel(bool useLocalValue = true)
		{
			Data.Cancel(useLocalValue);
		}
		
		/// <summary>
		/// To test if the object has been changed without validation
		/// </summary>
		public bool IsDirty
		{
			get
			{
				return Data.IsDirty;
			}
			set
			{
				Data.IsDirty = value;
			}
		}
		
		/// <summary>
		/// To set the handle DrcNotification for "System.ComponentModel.INotifyPropertyChanged.PropertyChanged"
		/// </summary>
		public bool IsDrcNotificationActive
		{
			get
			{
				return Data.IsDrcNotificationActive;
			}
			set
			{
				Data.IsDrcNotificationActive = value;
			}
		}
		
		/// <summary>
		/// To get the name of the member declared in the mvvm object
		/// </summary>
		public string MemberName
		{
			get
			{
				return Data.MemberName;
			}
		}

		/// <summary>
		/// To know if the mvvm object is standalone (ie. not sync with the DRC database)
		/// </summary>
		public bool IsLocal
		{
			get
			{
				return Data.IsLocal;
			}
		}
		
		/// <summary>
		/// To set the handle MvvmNotification for "System.ComponentModel.INotifyPropertyChanged.PropertyChanged"
		/// </summary>
		public bool IsMvvmNotificationActive
		{
			get
			{
				return Data.IsMvvmNotificationActive;
			}
			set
			{
				Data.IsMvvmNotificationActive = value;
			}
		}
		
		/// <summary>
		/// To set the handle Validation for maxval  - only for numeric  (like int long ...)
		/// </summary>
		public bool IsNotValidIfMaxVal
		{
			get
			{
				return Data.IsNotValidIfMaxVal;
			}
			set
			{
				Data.IsNotValidIfMaxVal = value;
			}
		}
		
		/// <summary>
		/// To set the handle Validation for minval  - only for numeric  (like int long ...)
		/// </summary>
		public bool IsNotValidIfMinVal
		{
			get
			{
				return Data.IsNotValidIfMinVal;
			}
			set
			{
				Data.IsNotValidIfMinVal = value;
			}
		}
		
		/// <summary>
		/// To set/get the IsReadOnly functionality of the member which will determine that the value could not be changed.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				return Data.IsReadOnly;
			}
			set
			{
				Data.IsReadOnly = value;
			}
		}

		/// <summary>
		/// Parses this ObjectDataWrapper from a string. The string must be the result from ToString()<br/>
		/// If the string cannot be parsed then an exception if TryParse is not used
		/// </summary>
		/// <param name="s">string to be parsed</param>
		public void Parse(string s, StPrecision stTimePrecision = StPrecision.Unknown)
		{
			Data.Parse(s, stTimePrecision);
		}
		/// <summary>
		/// Saves the modifications done to this object<br/>
		/// For example, when closing a dialog if user don't want to accept any modification
		/// </summary>
		/// <param name="autoCommit">To automatically commit change to the database after save.<br/>If <strong>DrcAutoCommit.AutoCommit</strong> and if the operator is not logged in, then the data will be updated locally only.<br/>If <strong>DrcAutoCommit.None</strong> then commit will be done when &lt;Mvvm_Obj&gt;.Commit() is explicitly called and not when the validate button is pressed.</param>
		public void Save(DrcCommitFlags autoCommit = DrcCommitFlags.CascadeSave)
		{
			Data.Save(autoCommit);
		}

		/// <summary>
		/// Saves the MvvmObject as Drc XML dump file
		/// </summary>
		/// <param name="csFullPath">The file path and the file's name</param>
		public void SaveAsXml(string csFullPath)
		{
			Data.SaveAsXml(csFullPath);
		}

		/// <summary>
		/// Commits the modifications done to this object<br/>
		/// For example, when closing a dialog if user don't want to accept any modification
		/// </summary>
		public void Commit(DrcCommitFlags flags = DrcCommitFlags.AutoCommit)
		{
			Data.Commit(flags);
		}

		/// <summary>
		/// To set the data mode for the DataWrapper.
		/// Mode:
		///   Writable: Data can be sent to the DRC, and data will be updated with DRC notification
		///   ReadOnly: Data cannot be sent to the DRC, and data will be updated with DRC notification
		///   NoAutoUpdate: Data wont be sent to the DRC, and data will still be update with DRC notification
		///   None: If there is a mvvm object pointing to this element, it won't be freed until we explicitly dispose this
		/// if argument null then don't change the value.
		/// </summary>
		public void SetDrcDataMode(DrcDataMode? dataMode, bool? enableMvvmNotification = null, bool? enableDrcNotification = null, bool? enableAutomaticCommit = null)
		{
			Data.SetDrcDataMode(dataMode, enableMvvmNotification, enableDrcNotification, enableAutomaticCommit);
		}

		/// <summary>
		/// Converts the ObjetDataWrapper to its equivalent string representation, using format.
		/// If format null or "", calls ToString()
		/// </summary>
		/// <param name="format">Currently only "x" or "X" is supported, the value is not important any non null or "" string will be ok</param>
		/// <param name="formatProvider"></param>
		/// <returns></returns>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			return Data.ToString(format, formatProvider);
		}

		/// <summary>
		/// Parses this ObjectDataWrapper from a string. The string must be the result from ToString()<br/>
		/// If the string cannot be parsed then false return result
		/// </summary>
		/// <param name="s">string to be parsed</param>
		/// <returns>true if parse has been successful, false otherwise</returns>
		public bool TryParse(string s, StPrecision stTimePrecision = StPrecision.Unknown)
		{
			return Data.TryParse(s, stTimePrecision);
		}

		/// <summary>
		/// Copies this DrcBaseDataWrapper to the destination object
		/// </summary>
		/// <param name="destination"></param>
		public void CopyTo(MvvmExtCstRecordLapTime destination)
		{
			// destination is not checked for null; a null argument throws when Data is read. Only
			// the wrapped data is copied here, not the custom wrappers.
			Data.CopyTo(destination.Data);
		}

		/// <summary>
		/// Method to clear the content of the MvvmObject (recursive)
		/// </summary>
		public void Clear()
		{
			Data.Clear();
		}
		
		/// <summary>
		/// Method to reset the data of the MvvmObject (Recursive)
		/// </summary>
		public void ResetData()
		{
			Data.ResetData();
		}
		
		/// <summary>
		/// Method to reset the UI & standalone status of the MvvmObject (Recursive)
		/// </summary>
		public void ResetUI()
		{
			Data.ResetUI();
		}
		
		/// <summary>
		/// To attach a DrcDataContext to this mvvm object and all its members<br/>
		/// When setting, setter is used because it also marks the object as DRC_DIRTY.
		/// </summary>
		public ADrcContext DataContext
		{
			get
			{
				return Data.DataContext;
			}
			set
			{
				Data.DataContext = value;
			}
		}

		/// <summary>
		/// Disposes the wrapped mvvm object
		/// </summary>
		public void Dispose()
		{
			Data.Dispose();
		}
		
	}
}
