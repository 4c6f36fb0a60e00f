#pragma warning disable 1591

using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Access
{
    // dialog members
	public class TenderGroupTreeDialog : TreeDialog
	{
        private const int TVS_CHECKBOXES = 0x0100;

        #region declarations

        // use this variable when the Ok method is called:
        protected Torvoza.Galtenix.Classes.TenderGroup oTGI;

        
        #endregion

		#region Event Handlers
        
        /// <summary> 
		/// It will be called when an item in the control is selected.
		/// </summary>
		/// <param name="oLVI">
		/// The new selection
		/// Data type – LevelItem
		/// </param>
		/// <param name="oOldTVI">
		/// The previous selection
		/// Data type – TreeViewItem
		/// </param>
		/// <param name="oNewTVI">
		/// The new selection
		/// Data type – TreeViewItem
		/// </param>
		public override void LevelItemChanged(
				    Torvoza.Galtenix.Classes.LevelItem oLVI 
				 , TreeViewItem oOldTVI 
				 , TreeViewItem oNewTVI 
				)
		{
        //dont allow selection of nodes with command folders or columns
        if (oTreeWindow.TreeView.HasStyle(TVS_CHECKBOXES))
	    {
	        //do not enable the ok button! (click new node to enable, then unclick then enable attempt to ok but fails)
	    }
	    else 
        {
            // Only tender group items can be chosen. Any other level item disables the Ok button.
            if (VulcanRTFuncs.Functions.IsInstanceOf(oLVI, "TENDERGROUP"))
            {
                Torvoza.Galtenix.Classes.TenderGroup oTenderGroup = (Torvoza.Galtenix.Classes.TenderGroup) oLVI;

                // A group qualifies only if it is type 2 or type 4 and has no children, so only
                // leaf groups of those two kinds can be returned.
                if ( oTenderGroup.Type == 4 && VulcanRTFuncs.Functions.Empty(oTenderGroup.Children) ||
                     oTenderGroup.Type == 2 && VulcanRTFuncs.Functions.Empty(oTenderGroup.Children) )
                {
                    oOkButton.Enable();

                    // The accepted group is stored here because the TenderGroup property returns
                    // it after the dialog closes.
                    oTGI = oTenderGroup;
                }
                else
                    oOkButton.Disable();
            }
            else
                oOkButton.Disable();
        }
		}

		/// <summary>
		/// This method is called when the OkButton is pressed.
		/// </summary>
		/// <param name="args"></param>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { })]
		public override void Ok(params __Usual[] args)
		{
			// Ok does nothing while the button is disabled, so the dialog cannot close without an
			// accepted group.
			if (global::Library.Functions.Control_IsEnabled(oOkButton))
        	{
                //for category lists, add new items to project pseudo usually done in treewindow, which is being used for just browsing
				if (oTreeWindow.TreeView.HasStyle(TVS_CHECKBOXES))
                {
                    // In checkbox mode the base Ok runs first. The dialog then still closes with
                    // result 1.
                    base.Ok();
                }

				EndDialog(1);
			}
		} 
		#endregion

        #region Properties

        /// <summary>
        /// Returns the last group that enabled Ok, or null if no group was ever accepted.
        /// </summary>
        public override Torvoza.Galtenix.Classes.TenderGroup TenderGroup
        {
            get
            {
                return oTGI;
            }
        }
		#endregion
	}
}
