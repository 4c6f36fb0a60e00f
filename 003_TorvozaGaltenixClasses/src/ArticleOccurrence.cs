/*
 * Base for article occurrences: it adds quantity, tender flags, typed access to the wrapped
 * article and a store of dynamic field values keyed by FieldCache. StatusColor turns the edit and
 * change state into a display colour. Only Quantity and Article set lHasChanged. The tender flags
 * are stored without marking a change.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Vulcan;

using VulcanRTFuncs;
using Vo.Library;

using Torvoza.Galtenix.Classes;

using Domain.DynGui;

namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// The ArticleOccurrence class.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
	public abstract class ArticleOccurrence : global::Torvoza.Galtenix.Classes.Occurrence {
		
		protected int nQuantity = 0;
		
		protected bool lToTender = false;
		
		protected bool lTenderLocked;
		
		/// <summary>
		/// Created on the first AddDynData call, so it stays null until a value is stored.
		/// </summary>
		private System.Collections.Generic.Dictionary<FieldCache, Vulcan.__Usual> oDynData;

		public ArticleOccurrence(global::Torvoza.Galtenix.Classes.DBItem oItem, global::Torvoza.Galtenix.Classes.DBItem oOccursIn, global::Domain.EquipmentListType oListType, global::Torvoza.Galtenix.Classes.Project oProject) : 
				base(oItem, oOccursIn, oListType, oProject) {
		}
		
		public virtual OccurrenceStatusColor StatusColor {
			get {
				// The order of the checks matters. A non-editable, unchanged item shows grey even
				// if it is new or deleted. A non-editable item with changes falls through to the
				// red check.
				if ((!(this.Editable)) && (!(this.HasChanged))) {
					return OccurrenceStatusColor.Grey;
				}
				if (this.IsNew || (this.IsDeleted || this.HasChanged)) {
					return OccurrenceStatusColor.Red;
				}
				return OccurrenceStatusColor.Black;
			}
		}
		
		public virtual bool TenderLocked {
			set {
				lTenderLocked = value;
			}
			get {
				return this.lTenderLocked;
			}
		}
		
		public virtual global::Torvoza.Galtenix.Classes.Article Article {
			set {
				// Items are compared by ID, not by reference. Assigning a different object with
				// the same ID keeps the current object and leaves the change flag alone.
				if ((((DBRecord)oItem).ID != ((DBRecord)value).ID)) {
					this.lHasChanged = true;
					this.oItem = (global::Torvoza.Galtenix.Classes.DBItem)(value);
				}
			}
			get {
				// The getter returns null unless oItem is an ARTICLE instance. Callers test this
				// result with Empty before reading article fields.
				if (!(Functions.IsInstanceOfUsual(__Usual.op_Implicit((this.oItem)), "ARTICLE"))) {
					return null;
				}
				return (global::Torvoza.Galtenix.Classes.Article)(global::Torvoza.Galtenix.Classes.Article)this.oItem;
			}
		}
		
		public virtual int Quantity {
			set {
				// Assigning the same quantity again does not mark the occurrence as changed.
				if ((value != this.nQuantity)) {
					this.nQuantity = value;
					this.lHasChanged = true;
				}
			}
			get {
				return this.nQuantity;
			}
		}
		
		public virtual bool ToTender {
			set {
				this.lToTender = value;
			}
			get {
				return this.lToTender;
			}
		}

		public virtual void AddDynData(Domain.DynGui.FieldCache oField, Vulcan.__Usual oValue)
		{
			// The dictionary is created lazily here. GetDynData checks for null separately, so
			// reading before any value is added is valid.
			if (Functions.Empty(__Usual.op_Implicit(oDynData)))
			{
				oDynData = new Dictionary<Domain.DynGui.FieldCache, __Usual>();
			}

			// An existing key is overwritten, so the last value stored for a field wins.
			if (oDynData.ContainsKey(oField))
			{
				oDynData[oField] = oValue;
			}
			else
			{
				oDynData.Add(oField, oValue);
			}
		}

		public virtual Vulcan.__Usual GetDynData(Domain.DynGui.FieldCache oField)
		{
			if (oDynData!=null && oDynData.ContainsKey(oField))
			{
				return oDynData[oField];
			}
			// An unknown field, or any read before the first add, yields NIL rather than throwing.
			return __Usual._NIL;
        }
	}
	
	
}
