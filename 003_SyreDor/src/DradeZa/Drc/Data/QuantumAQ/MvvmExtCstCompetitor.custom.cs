/*
 * Builds the category name and abbreviation for a competitor and keeps them in step with its
 * category id. ConstructExt fills both values once, then subscribes to CategoryId, and each change
 * to its Value property looks the id up again in the current meet's category table.
 */
using System;
using DradeZa.Drc.DataDirectAcces;
using SyreDor.DataAccess;
using DradeZa.Quantum.UILib.BaseView;

namespace DradeZa.Drc.Data.QuantumAQ
{
	public sealed partial class MvvmExtCstCompetitor
	{
		private void ConstructExt()
		{
			this.CategoryString = new CustomDataWrapper<string>();
			this.CategoryAbbrevString = new CustomDataWrapper<string>();
			GenerateCategoryStrings();

			// Handle changes
			this.CategoryId.PropertyChanged += (s, a) => OnHandleCategoryChanged(a);
		}

		#region "GENERATED_HELPERS"

		private void OnHandleCategoryChanged(System.ComponentModel.PropertyChangedEventArgs a)
		{
			if (a.PropertyName != "Value")
				return;

			// Generate category strings
			this.GenerateCategoryStrings();
		}

		private void GenerateCategoryStrings()
		{
			try
			{
				// If the lookup throws, the exception is logged and any string not yet assigned
				// keeps its previous value.
				this.CategoryString.Value = this.CurrentMeetGlobalsCtx.Categories[(ulong)this.CategoryId.Value].Category.Value;
				this.CategoryAbbrevString.Value = this.CurrentMeetGlobalsCtx.Categories[(ulong)this.CategoryId.Value].CategoryAbbrev.Value;
			}
			catch (Exception ex)
			{
				Misc.LogException(this.GetType().ToString(), System.Reflection.MethodInfo.GetCurrentMethod().Name, 0, ex.Message, System.Diagnostics.EventLogEntryType.Error);
			}

		}

		#endregion		
	}
}
