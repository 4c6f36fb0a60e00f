/*
 * Notifies the owning window when the single selected occurrence changes.
 */
using Torvoza.Galtenix.Classes;
using Vo.ProjectLibrary;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

namespace Torvoza.Galtenix.Actipro
{
	public class PurchaseArticleOccurrenceWindow : PurchaseOccurrenceWindow
	{

		protected DBRecord oLastChangedItem;
		protected PurchaseOccurrenceInRoomWindow oOccurrenceInItemWin;

		[ClipperCallingConvention(new string[] {"oEvent"})]
		public override __Usual ListViewSelectionChanged(params __Usual[] args)
		{
			// A multi-selection, or reselecting the last reported item, returns at once.
			// oLastChangedItem keeps the same record from being sent twice, and the owner is only
			// called if it has the AGGREGATEDOCCURRENCECHANGED method.
			if ((base.oListView.SelectedCount>1) || (__Usual.op_Implicit(oLastChangedItem)==base.oListView.GetSelectedItem()))
				return __Usual._NIL;			
			else
			{
				if (VulcanRTFuncs.Functions.IsMethod(__Usual.ToObject(this.Owner),"AGGREGATEDOCCURRENCECHANGED"))
				{
					DBRecord oRecord;
					oRecord = this.GetSelectedDBRecord();
					if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oRecord))&&((object)oRecord!=(object)oLastChangedItem))
					{
						oLastChangedItem = oRecord;
						global::Library.Functions.ShowWaitCursor();
						VulcanRTFuncs.Functions.Send(Owner,new __Symbol("AGGREGATEDOCCURRENCECHANGED"),__Usual.op_Implicit(oRecord));
						global::Library.Functions.ShowNormalCursor();
					}
				}
				return __Usual._NIL;
			}			
		}
		
		public virtual PurchaseOccurrenceInRoomWindow OccurrenceInItemWin
		{
			set {oOccurrenceInItemWin = value;}
		}
	}
}
