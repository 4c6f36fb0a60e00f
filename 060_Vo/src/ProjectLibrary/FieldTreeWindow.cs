/*
 * Shows the flags of a WindowCache as a tree, each flag with its field entries beneath it. A
 * DynamicCacheFilter can narrow the flags and group elements. When building by type, a "BYNAME"
 * node also collects field items by their label and type. BuildTreeView calls _BuildRoot to clear
 * the tree and add the root, then calls _BuildFlag for each flag, which calls _BuildGroupElement
 * for each group element. Subclasses replace steps of that chain. Init stores the cache, grouping
 * flag and filter that a build reads, and double-clicks and selection changes are passed on to the
 * owner window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Language;
namespace ProjectLibrary
{
	public partial class FieldTreeWindow : TreeWindow
	{
		protected Project oProject;
		protected WindowCache oCache;
		/// <summary>
		/// Held as a __Usual but tested directly as a condition in _BuildRoot and
		/// _BuildGroupElement.
		/// </summary>
		protected __Usual lBuildByType;
		protected DynamicCacheFilter oDynamicCacheFilter;
		protected bool lNotifySelectionChanged;
		public override void BuildTreeView()
		{
			// _BuildRoot gives the root item this name, so flags added under it become the root's
			// children.
			__Symbol symParentItem = "NULL";
			if (!(_BuildRoot(symParentItem))) 
				return ;
			foreach(__Usual uFlag in oCache.Flags) { FlagCache oFC = (FlagCache) __Usual.ToObject(uFlag);
				// An empty filter lets every flag through; otherwise a flag the filter rejects is
				// left out entirely.
				if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDynamicCacheFilter))) 
				{
					if (!oDynamicCacheFilter.Include(oFC)) 
						continue; 
				}
				_BuildFlag(oFC, symParentItem);
			}
			oTreeView.Expand(symParentItem);
			return ;
		}
		/// <summary>
		/// Init sets this to true; GroupElementTreeWindow sets it to false so GUI fields are shown.
		/// </summary>
		private bool lSkipGuiFields;
		public override bool SkipGuiFields
		{
			set
			{
				{
					lSkipGuiFields = value;
					return ;
				}
			}
		}
		public override void _BuildFlag(FlagCache oFC, __Symbol symParentItem)
		{
			Vulcan.VO.TreeViewItem oTI = new TreeViewItem();
			oTI.Bold = true;// Make bold font to flags
			// The flag's FlagNo symbol is the parent name _BuildGroupElement uses to attach
			// entries under this flag.
			oTI.NameSym = VulcanRTFuncs.Functions.String2Symbol(oFC.FlagNo);
			oTI.Value = oFC.FlagNo;
			oTI.TextValue = oFC.Name;
			oTI.ImageIndex = 1;
			oTI.SelectedImageIndex = 1;
			oTI.StateImageIndex = 3;
			oTreeView.AddItem(symParentItem, oTI);
			// Elements are filtered one by one, so the flag node stays in the tree even when all
			// of its elements are rejected.
			foreach(__Usual uGroup in (__Array) oFC.Groups) { GroupCache oGC = (GroupCache) __Usual.ToObject(uGroup);
				foreach(__Usual uElement in oGC.Elements) { GroupElementCache oGEC = (GroupElementCache) __Usual.ToObject(uElement);
					if (!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oDynamicCacheFilter))) 
					{
						if (!oDynamicCacheFilter.Include(oGEC)) 
							continue; 
					}
					_BuildGroupElement(oGEC);
				}
			}
			return ;
		}
		public override bool IncludeThisField(FieldCache oFiC)
		{
			// GUI fields are hidden only while skipping is on; every other field is shown.
			if (lSkipGuiFields &&  oFiC.IsGui) 
				return false;
			return true;
		}
		public override void _BuildGroupElement(GroupElementCache oGEC)
		{
			string cSpace = "";
			if (VulcanRTFuncs.Functions.Empty(oGEC)) 
				return ;
			GroupCache oGC = oGEC.Group;
			FlagCache oFC = oGC.Flag;
			foreach(__Usual uField in oGEC.Fields) { FieldCache oFiC = (FieldCache) __Usual.ToObject(uField);
				if (!this.IncludeThisField(oFiC)) 
					continue; // This field should not be shown
				Vulcan.VO.TreeViewItem oTI = new TreeViewItem();
				// Fields attach directly to the flag node, not to a group or element node.
				__Symbol symParent = VulcanRTFuncs.Functions.String2Symbol(oFC.FlagNo);
				// The parts are joined with no separator, e.g. FlagNo "A", GroupNo "1", element
				// "2", field "3" give "A123".
				oTI.NameSym = VulcanRTFuncs.Functions.String2Symbol(oFC.FlagNo + oGC.GroupNo + oGEC.GroupElementNo + oFiC.FieldNo); // Unique on whole window to be able to select only one item
				oTI.Bold = false;
				oTI.Value = oFiC;
				oTI.TextValue = oFiC.FieldGroupName;
				oTI.ImageIndex = 1;
				oTI.SelectedImageIndex = 1;
				oTI.StateImageIndex = 3;
				oTreeView.AddItem(symParent, oTI);
				if (lBuildByType) 
				{
					cSpace = oFiC.LabelAndType;
					__Symbol symSubParent = VulcanRTFuncs.Functions.String2Symbol(cSpace);
					// A node for this label and type may already exist from an earlier field; its
					// Value holds the array of field items collected so far.
					Vulcan.VO.TreeViewItem oTIP = ((Vulcan.VO.TreeViewItem) __Usual.ToObject(oTreeView.GetItemAttributes(symSubParent)));
					if (!VulcanRTFuncs.Functions.Empty(oTIP)) 
					{
						// Parent treeview exists, add treeviewitem to this
						VulcanRTFuncs.Functions.AAdd((__Array) oTIP.Value, oTI);
					}
					else
					{
						// Add Parent treeviewItem first, then  add this treeview item to this
						Vulcan.VO.TreeViewItem oTIS = new TreeViewItem();
						// New label-and-type nodes go under the BYNAME node that _BuildRoot adds
						// when building by type.
						symParent = new __Symbol("BYNAME");
						oTIS.NameSym = symSubParent;
						oTIS.Bold = false;
						// The node's Value starts as a one-element array holding this field item,
						// which later fields with the same label and type extend.
						oTIS.Value = new __Array(new __Usual[] { oTI });
						oTIS.TextValue = cSpace;
						oTIS.ImageIndex = 1;
						oTIS.SelectedImageIndex = 1;
						oTIS.StateImageIndex = 3;
						oTreeView.AddItem(symParent, oTIS);
					}
				}
			}
		}
		
		public override bool _BuildRoot(__Symbol symName)
		{
			// Without a cache an error box is shown and false is returned, which makes every
			// BuildTreeView stop before adding anything.
			if (VulcanRTFuncs.Functions.Empty(oCache)) 
			{
				Library.Functions.ErrorMsgBox("Ingen spesifikasjon", "Det er ingen data for denne spesifikasjonsbegrenningen.\r\nDette kan være fordi du ikke har rettigheter til denne delen", this);
				return false;
			}
			Vulcan.VO.TreeViewItem oTI = null;
			__Symbol symParentItem = default(__Symbol);
			// Clearing first lets a second build replace the tree instead of duplicating items.
			if (oTreeView.ItemCount > 0) 
				oTreeView.DeleteAll();
			// Add Root, overall header
			oTI = new TreeViewItem();
			// The root is added under "ROOT" with the caller's name and the cache's Type as its
			// value.
			symParentItem = "ROOT";
			oTI.NameSym = symName;
			oTI.Value = oCache.Type;
			oTI.ImageIndex = 0;
			oTI.StateImageIndex = 0;
			oTI.SelectedImageIndex = 0;
			oTreeView.AddItem(symParentItem, oTI);
			// The BYNAME node sits beside the root, under "ROOT", not inside it.
			if (lBuildByType) 
			{
				oTI = new TreeViewItem();
				symParentItem = "ROOT";
				oTI.NameSym = new __Symbol("BYNAME");
				oTI.Value = "Type/Navn";
				oTI.ImageIndex = 0;
				oTI.StateImageIndex = 0;
				oTI.SelectedImageIndex = 0;
				oTreeView.AddItem(symParentItem, oTI);
			}
			return true;
		}
		private
		void Init(Project oProject, Vulcan.VO.Point oPoint, Dimension oDimension, WindowCache oCache, bool lBuildByType, DynamicCacheFilter oDynamicCacheFilter)
		{
			this.oProject = oProject;
			this.oCache = oCache;
			this.lBuildByType = lBuildByType;
			this.oDynamicCacheFilter = oDynamicCacheFilter;
			// GUI fields are hidden by default.
			this.lSkipGuiFields = true;
			return ;
		}
		public override bool NotifySelectionChanged
		{
			set
			{
				{
					lNotifySelectionChanged = value;
					return ;
				}
			}
		}
		[ClipperCallingConvention(new string[] { })]
		public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a)
		{
			// Double-click asks the owner to run ChooseField1, with no arguments.
			VulcanRTFuncs.Functions.__InternalSend(this.Owner, "ChooseField1", new __Usual[0]);
			return __Usual._NIL;
		}
		[ClipperCallingConvention(new string[] { "oE" })]
		public override __Usual TreeViewSelectionChanged(params __Usual[] a)
		{
			// The event is the first argument, or NIL when none is passed.
			__Usual oE = a != null && a.Length >= 1 ? a[0] : __Usual._NIL;
			// The base handling runs first; the owner is told only when notification is switched
			// on.
			base.TreeViewSelectionChanged(oE);
			if (lNotifySelectionChanged) 
				VulcanRTFuncs.Functions.Send(Owner, new __Symbol("TREEVIEWSELECTIONCHANGED"), oE);
			return __Usual._NIL;
		}
	}
	/// <summary>
	/// Shows one entry per group element instead of one per field, under the same flag nodes.
	/// </summary>
	public class GroupElementTreeWindow : FieldTreeWindow
	{
		
		public override void _BuildGroupElement(GroupElementCache oGEC)
		{
			if (VulcanRTFuncs.Functions.Empty(oGEC)) 
				return ;
			GroupCache oGC = oGEC.Group;
			FlagCache oFC = oGC.Flag;
			bool lShow = false;
			// The element is shown only if at least one of its fields passes IncludeThisField.
			foreach(__Usual uField in oGEC.Fields) { FieldCache oFiC = (FieldCache) __Usual.ToObject(uField);
				if (this.IncludeThisField(oFiC)) 
				{
					lShow = true;
					break;
				}
			}
			if (!lShow) 
				return ;
			Vulcan.VO.TreeViewItem oTI = new TreeViewItem();
			__Symbol symParent = VulcanRTFuncs.Functions.String2Symbol(oFC.FlagNo);
			// Same naming as field entries without the field number, e.g. "A12".
			oTI.NameSym = VulcanRTFuncs.Functions.String2Symbol(oFC.FlagNo + oGC.GroupNo + oGEC.GroupElementNo); // Unique on whole window to be able to select only one item
			oTI.Bold = false;
			oTI.Value = oGEC;
			// Labels are joined with " - " only when both are set, e.g. "Walls" and "North" give
			// "Walls - North"; with one empty, the other stands alone.
			oTI.TextValue = oGC.Label + (VulcanRTFuncs.Functions.Empty(oGC.Label) || VulcanRTFuncs.Functions.Empty(oGEC.Label) ? "" : " - ") + oGEC.Label;
			oTI.ImageIndex = 1;
			oTI.SelectedImageIndex = 1;
			oTI.StateImageIndex = 3;
			oTreeView.AddItem(symParent, oTI);
			return ;
		}
		public GroupElementTreeWindow(Vulcan.VO.Window oOwner, Project oProject, Vulcan.VO.Point oPoint, Dimension oDimension, WindowCache oCache)
					: base(oOwner, oProject, oPoint, oDimension, oCache)
		{
			this.SkipGuiFields = false;
		}
	}
	public class RoomSurfaceTreatmentFieldTreeWindow : FieldTreeWindow
	{
		public RoomSurfaceTreatmentFieldTreeWindow(Vulcan.VO.Window oOwner, Project oProject, Vulcan.VO.Point oPoint, Dimension oDimension, bool lBuildByType)
					: base(oOwner, oProject, oPoint, oDimension, oProject.AppData.RoomSurfaceTreatmentWindowCache, lBuildByType, (DynamicCacheFilter) null)
		{
			// Builds straight away with no filter.
			this.BuildTreeView();
		}
	}
	public class MidafenFieldTreeWindow : FieldTreeWindow
	{
		protected string cPlacementType = "";
		protected string cOnlyFlagNo = "";
		public MidafenFieldTreeWindow(Vulcan.VO.Window oOwner, Project oProject, Vulcan.VO.Point oPoint, Dimension oDimension, string cPlacementType, string cOnlyFlagNo)
					: base(oOwner, oProject, oPoint, oDimension, oProject.MidafenWindowCache)
		{
			this.cPlacementType = cPlacementType;
			this.cOnlyFlagNo = cOnlyFlagNo;
			
			this.BuildTreeView();
		}
		
		/// <summary>
		/// Chooses flags by placement instead of a filter, putting "spec" flags under a "technical
		/// data" node.
		/// </summary>
		public override void BuildTreeView()
		{
			__Symbol symParentItem = default(__Symbol);
			Vulcan.VO.TreeViewItem oTI;
			__Symbol symName = "NULL";
			if (!(this._BuildRoot(symName))) 
				return ;
			__Array paFlags = new __Array(new __Usual[0]);
			__Array paFlagsNotNeedRoot = new __Array(new __Usual[0]);
			FlagCache oFC;
			// When a single flag number is given, only that flag is shown, directly under the
			// root, and paFlags stays empty.
			if (!VulcanRTFuncs.Functions.Empty(cOnlyFlagNo)) 
			{
				oFC = oCache.GetFlag(cOnlyFlagNo);
				if (VulcanRTFuncs.Functions.Empty(oFC)) 
					Library.Functions.DebugOutput("ERROR: unable to get flag cache for flag: ", cOnlyFlagNo);
				else
					VulcanRTFuncs.Functions.AAdd(paFlagsNotNeedRoot, oFC);
			}
			else
			{
				paFlags = oCache.GetFlagsFromPlacement("spec");
				if (cPlacementType != "spec_only") 
				{
					foreach(__Usual uFlag in oCache.Flags) { oFC = (FlagCache) __Usual.ToObject(uFlag);
						// A flag qualifies if its placement equals the requested type or is
						// "comp_and_sys"; "comp_or_sys" also takes "component" and "system", e.g.
						// "component" matches "component" and "comp_and_sys".
						if (oFC.Placement == cPlacementType || oFC.Placement == "comp_and_sys" || (cPlacementType == "comp_or_sys" && (oFC.Placement == "component" || oFC.Placement == "system"))) 
							VulcanRTFuncs.Functions.AAdd(paFlagsNotNeedRoot, oFC);
					}
				}
				// The SPECFLAGS node is created only when other flags share the root; otherwise
				// spec flags go straight under the root.
				if (VulcanRTFuncs.Functions.ALen(paFlagsNotNeedRoot) != 0) 
				{
					symParentItem = "SPECFLAGS";
					oTI = new Vulcan.VO.TreeViewItem();
					oTI.Bold = true;// Make bold font to flags
					oTI.NameSym = symParentItem;
					oTI.Value = -2;
					oTI.TextValue = Language.GetLang("LANG_TECHNICAL_DATA");
					oTI.ImageIndex = 1;
					oTI.SelectedImageIndex = 1;
					oTI.StateImageIndex = 3;
					oTreeView.AddItem(symName, oTI);
				}
				else
					symParentItem = symName;
			}

			// Spec flags go under SPECFLAGS or the root; in the single-flag case this list is
			// empty, so the unset parent is never used.
			foreach(__Usual uFlag in paFlags) { oFC = (FlagCache) __Usual.ToObject(uFlag);
				this._BuildFlag(oFC, symParentItem);
			}
			foreach(__Usual uFlag in paFlagsNotNeedRoot) { oFC = (FlagCache) __Usual.ToObject(uFlag);
				this._BuildFlag(oFC, symName);
			}
			oTreeView.Expand(symName);
			return ;
		}
	}
}
