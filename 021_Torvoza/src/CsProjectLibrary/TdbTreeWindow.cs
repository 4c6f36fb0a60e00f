/*
 * Base tree window for the Tdb views: it adds and deletes level items under the selection and
 * passes component additions to a TdbViewWindow. AddSystemClassification and AddSystem both go
 * through Add, with type 1 or 2, which asks the selected item's own factory for a child of that
 * type. oTdbViewWindow is set only through the write-only TdbViewWindow property, and AddComponent
 * needs it set.
 */
#pragma warning disable 1591

using Vo.ProjectLibrary;
using Vulcan.VO;
using Vulcan;
using Vulcan.Internal;
using Usual = Vulcan.__Usual;

namespace CsProjectLibrary
{
	public class TdbTreeWindow : PartialLevelItemTreeWindow 
	{
		public TdbTreeWindow(params Vulcan.__Usual[] args) : base(args) { }

		// Fields
		protected TdbViewWindow oTdbViewWindow;

		/// <summary>
		/// Does nothing with no selection, an empty item or an empty result from CreateChild.
		/// Otherwise the child is linked under its parent first and then shown in the tree.
		/// </summary>
		public override void Add(int nType)
		{
			// Code
			object oSelected = Usual.ToObject(this.oTreeView.GetSelectedItem());
			if (oSelected == null)
			{
				return;
			}
			Torvoza.Galtenix.Classes.TdbLevelItem oLevelItem = (Torvoza.Galtenix.Classes.TdbLevelItem)Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(oSelected, "Value"));
			if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oLevelItem)))
			{
				Torvoza.Galtenix.Classes.LevelItemFactory oFac = oLevelItem.Factory;
				Torvoza.Galtenix.Classes.TdbLevelItem oNewChild = (Torvoza.Galtenix.Classes.TdbLevelItem)oFac.CreateChild(Vulcan.__Usual.op_Implicit(oLevelItem), Vulcan.__Usual.op_Implicit(this.oProject), nType);
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oNewChild)))
				{
					oLevelItem.AppendChild(oNewChild);
					AddLevelItem(oNewChild);
				}
			}
		}
	
        [ClipperCallingConvention(new string[] { })]
        public virtual void AddComponent(params Usual[] __args)
        {
            // Var declarations
            Torvoza.Galtenix.Classes.TdbSystem oSystem;

            // Code
            oSystem = (Torvoza.Galtenix.Classes.TdbSystem)Usual.ToObject(VulcanRTFuncs.Functions.IVarGet(Usual.ToObject(oTreeView.GetSelectedItem()), "Value"));
            if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oSystem)))
            {
                this.oTdbViewWindow._AddComponent((Torvoza.Galtenix.Classes.TdbAbstractSystem)oSystem);
            }
        }

        [ClipperCallingConvention(new string[] { })]
		public virtual void AddSystem(params Usual[] __args)
		{
			Add(2);
		}

		[ClipperCallingConvention(new string[] { "oTVSE" })]
		public override Usual TreeViewSelectionChanged(params Usual[] __args)
		{ 
		    // ##### Parameter declarations #####

			Usual oTVSE = (__args != null && __args.Length > 0 ? __args[0] : Usual._NIL);

		    // ##### Initializations #####

		    Usual uReturn; 


		    // #####  Codeblock  ##### 
			base.TreeViewSelectionChanged(new Usual[] {oTVSE});
			// Focus returns to the tree after the base handler runs, and NIL is always returned.
			oTreeView.SetFocus();
			
    			
			// ##### Function return #####
			uReturn = Usual._NIL;
			return uReturn; 
	
		} 

        /// <summary>
        /// Write-only. Members that use oTdbViewWindow dereference it without a null check, so it
        /// must be set first.
        /// </summary>
        public virtual TdbViewWindow TdbViewWindow
        {
            set
            {
                oTdbViewWindow = value;
            }
        }

        [ClipperCallingConvention(new string[] { })]
        public virtual void AddSystemClassification(params Usual[] __args)
        {
            Add(1);
        }

        [ClipperCallingConvention(new string[] { })]
        public override void DeleteLevel(params Usual[] __args)
        {
            DeleteLevelItem();
        }
    }
}
