using System;
using System.Collections.Generic;
using System.Linq;
namespace Domain.DynGui
{
	using Infrastructure;


	/// <summary>
	/// Collects copy, move and flag-change notifications during an edit, then rewrites each field's
	/// EnabledDisabledBy rule once UpdateEnableDisabledByValues is called.
	/// </summary>
	public class EnableDisableManager
	{
		#region Fields
		private readonly List<FlagCache> changedFlags;
		private readonly List<CopiedField> copiedFields;
		/// <summary>
		/// Keyed by FieldCache.No (flag, group, element and field numbers joined). A null value
		/// means the field moved to another flag, so rules pointing at it are cleared.
		/// </summary>
		private readonly Dictionary<string, FieldCache> movedFields;
		#endregion

		#region Constructors
		public EnableDisableManager(string groupTableName, string groupElementTableName, string fieldTableName)
		{
			this.movedFields = new Dictionary<string, FieldCache>(StringComparer.Ordinal);
			this.changedFlags = new List<FlagCache>();
			this.copiedFields = new List<CopiedField>();

			this.GroupTableName = groupTableName;
			this.GroupElementTableName = groupElementTableName;
			this.FieldTableName = fieldTableName;
		}
		#endregion

		#region Properties
		public string FieldTableName { get; private set; }
		public string GroupTableName { get; private set; }
		public string GroupElementTableName { get; private set; }
		public MovedDynDataCache MovedDynDataCache { get; set; }
		#endregion

		#region Methods
		public void NofityFieldWasCopied(FieldCache originalField, FieldCache copyField)
		{
			this.copiedFields.Add(new CopiedField(originalField, copyField));
		}

		public void NotifyFieldWasMoved(FieldCache field, bool changedFlag)
		{
			// Only the first move of a field is kept, so the entry reflects its state before any
			// later move in the same batch.
			if (this.movedFields.ContainsKey(field.No))
			{
				return;
			}

			// Stores the live field object, so by the time HandleMovedFields runs it reports the
			// field's new element, group and number.
			this.movedFields.Add(field.No, changedFlag ? null : field);
		}

		public void NotifyFlagWasChanged(FlagCache flag)
		{
			// Relies on FlagCache equality. A flag changed twice is handled once.
			if (this.changedFlags.Contains(flag))
			{
				return;
			}

			this.changedFlags.Add(flag);
		}

		public bool UpdateEnableDisabledByValues()
		{
			// Short-circuit: when any copied field is pending, moved fields and changed flags are
			// kept for a later call instead of being handled now.
			return this.HandleCopiedFields() || this.HandleMovedFields();
		}

		private bool HandleCopiedFields()
		{
			if (this.copiedFields.Count == 0)
			{
				return false;
			}

			// Filtera fram alla logikfält.
			var logicFields = this.copiedFields.Where(c => c.IsLogicField).ToList();

			// Loopa igenom alla fält som slaveregglats.
			foreach (var field in this.copiedFields.Where(c => c.IsEnabledAndDisabledField).ToList())
			{
				// EnabledDisabledBy is read as [fieldNo, groupElementNo, groupNo]. The flag is
				// implied by the field's own flag.
				var originalField = field.OriginalField;
				var copyField = field.CopyField;

				// Har fältet som slaveregglats ett logikfält?
				var copiedLogicField = logicFields.FirstOrDefault(c => c.OriginalField.FieldNo == originalField.EnabledDisabledBy[0] &&
																	   c.OriginalField.GroupElementNo == originalField.EnabledDisabledBy[1] &&
																	   c.OriginalField.GroupNo == originalField.EnabledDisabledBy[2] &&
																	   c.OriginalField.FlagNo == originalField.FlagNo);

				// Har inte fältet som slaveregglats ett logikfält.
				if (copiedLogicField == null)
				{
					// Det kopierade fältet ligger på samma sidan, men i ett annat element.
					if (originalField.FlagNo == copyField.FlagNo)
					{
						// The rule still points at the original controlling field, which is valid
						// because it sits on the same flag.
						copyField.EnabledDisabledBy = originalField.EnabledDisabledBy;
					}
					else
					{
						// On another flag the controlling field is not reachable, so the rule is
						// dropped rather than left pointing at an unrelated field.
						copyField.EnabledDisabledBy = new string[0];
					}
				}
				else
				{
					// Uppdatera så att det logikfält som regglar följer med som slaveregglats.
					var copyLogicField = copiedLogicField.CopyField;
					// Re-point the copy at the copied controlling field, so a copied pair keeps
					// controlling each other.
					copyField.EnabledDisabledBy = new[] { copyLogicField.FieldNo, copyLogicField.GroupElementNo, copyLogicField.GroupNo };
				}
			}

			// Töm listan med kopierade fält.
			this.copiedFields.Clear();

			// Reports a change whenever the list was non-empty, even if no rule was rewritten.
			return true;
		}

		private bool HandleMovedFields()
		{
			// Both are needed: moved fields only matter inside flags whose fields may reference
			// them.
			if (this.changedFlags.Count == 0 || this.movedFields.Count == 0)
			{
				return false;
			}

			var update = false;

			// Loopa igenom alla flaggor där fältens aktivering ändrats.
			foreach (var flag in this.changedFlags)
			{
				// Loopa igenom alla grupper i flaggan.
				foreach (var group in flag.Groups)
				{
					// Loopa igenom alla element i gruppen.
					foreach (var groupElement in group.GroupElements)
					{
						// Loopa igenom alla fält i elementet.
						foreach (var field in groupElement.Fields)
						{
							// Om fältet har en regel som för aktiveringen...
							if (field.EnabledDisabledBy.Length > 0)
							{
								// ...plocka ut fältnumret för den regel som för aktiveringen.
								var flagNo = field.EnabledDisabledByNo;

								// Om fältnumret finns bland de fält som flyttats...
								if (this.movedFields.ContainsKey(flagNo))
								{
									// ...uppdatera fältets regel med, antingen ny information om fältets placering, eller ingen information alls. 
									if (this.movedFields[flagNo] != null)
									{
										// Because this is the live moved field, these numbers are
										// the ones assigned after the move.
										var f = this.movedFields[flagNo];
										field.EnabledDisabledBy = new[]
										{
											f.FieldNo,
											f.GroupElement.GroupElementNo,
											f.GroupElement.Group.GroupNo
										};
									}
									else
									{
										field.EnabledDisabledBy = new string[0];
									}

									// Ändringar gjordes i minst en form.
									update = true;
								}
							}
						}
					}
				}
			}

			// Töm listorna med de fält som flyttats och de flaggor där fältaktiveringen ändrats.
			this.changedFlags.Clear();
			// Cleared even when nothing matched, so moves never carry over into the next batch.
			this.movedFields.Clear();

			return update;
		}
		#endregion
	}
}
