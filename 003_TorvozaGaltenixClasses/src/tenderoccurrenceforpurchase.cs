/*
 * Tender occurrence used when selecting items for purchase, with an Include flag for the selection
 * and a write-only QuantityId; it passes null as the equipment list type.
 */
using Vulcan;
using Domain;
using Library;
using Torvoza.Galtenix.SQL;

namespace Torvoza.Galtenix.Classes
{
	public partial class TenderOccurrenceForPurchase : TenderOccurrence
	{
		public TenderOccurrenceForPurchase(DBItem oItem, DBItem oOccursIn, Project oProject, Vo.Library.SQLQuery oQuery) : base(__Usual.op_Implicit(oItem), __Usual.op_Implicit(oOccursIn), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oQuery), null)
		{
		}


		protected bool lInclude;

		public new virtual int QuantityId
		{
			set
			{
				nQuantityId = this.nID;
			}
		}

		public virtual bool Include
		{
			get
			{
				return lInclude;
			}
			set
			{
				lInclude = value;
			}
		}
	}
}
