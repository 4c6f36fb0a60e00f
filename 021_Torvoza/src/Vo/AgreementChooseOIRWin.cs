/*
 * Lists the room occurrences of the accumulated article loaded from AgreementChooseAOWin, with a
 * tick per room bound to its Include field. When a room tick changes, it writes Include and has
 * the article window redraw all its rows. AccumulatedWin must be set before any item event
 * arrives, since the handler reads that window's lListUpdating to stay silent while it refreshes.
 */
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using Vo;
using Languages;
using Vo.Library;
using Library;
using System.ServiceModel;
using Torvoza.Galtenix.Classes;
using System.Windows;

namespace Vo
{
	public class AgreementChooseOIRWin : AgreementOIRWin
	{
		protected AgreementChooseAOWin oAccumulatedWin;

        public virtual AgreementChooseAOWin AccumulatedWin
        {
            set { oAccumulatedWin = value; }
        }

        #region Basics

        [ClipperCallingConvention]
        public override void Delete(params __Usual[] a) { }

        /// <summary>
        /// Opening a record does nothing in this chooser.
        /// </summary>
        public override void DoOpen(DBRecord oDBRecord) { }

             
        /// <summary>
        /// The item given to Load is an accumulated occurrence, and its RoomOccurrences become the
        /// rows; any other item type fails the cast.
        /// </summary>
        public override __Array GetOccurrenceObjectsFromItem(DBItem oItem)
        {
            var oAOAToInclude = (AgreementOccurrenceAccumulatedToInclude)oItem;
            return oAOAToInclude.RoomOccurrences;
        }

        public AgreementChooseOIRWin( __Usual oOwner, __Usual oProject, Domain.EquipmentListType oListType )
        : base(oOwner, oProject, __Usual.op_Implicit(oListType))
        {
            cCheckBoxValueField = "Include";
            oListView.SetExStyle( 512U, true );
            this.EnableCheckBoxes();
            var oMenu = new ProjectLibrary.ContextMenu(new __Usual[]
            {
                new __Array(new __Usual[] { 1241, 1242 }),
                oProject,
                4,
                1
            });
            oListView.ContextMenu = __Usual.op_Implicit((object)oMenu);
        }

        [ClipperCallingConvention("oEvent")]
        public override __Usual ListViewItemChanged(params __Usual[] a)
        {
            __Usual oEvent = default(__Usual);
            if (a != null && a.Length > 0) oEvent = a[0];

            // Returns before the base handler while the article window refreshes, so the redraw
            // requested below cannot echo back here.
            if (oAccumulatedWin.lListUpdating)
            {
              return __Usual._NIL;
            }

            var oC = (ListViewColumn) __Usual.ToObject(oListView.GetColumn((__Usual) 1));
            
            __Usual uReturn = base.ListViewItemChanged(oEvent);
            var oItem = (ListViewItem)__Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oEvent), "ListViewItem"));

            
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oItem)))
            {
                AgreementOccurrenceForPurchase oAOP =
                    (AgreementOccurrenceForPurchase)
                    __Usual.ToObject(oItem.GetValue((__Usual)oC.NameSym));
                // Only a real change of tick is written, and only then is the article window
                // redrawn.
                if ((__Usual)oAOP.Include != oItem.Checked)
                {                    
                    oAOP.Include = oItem.Checked;
                    oAccumulatedWin.UpdateAllItems();
                }
            }
            return uReturn;
        }
        
        #endregion

	}

	
	
}
