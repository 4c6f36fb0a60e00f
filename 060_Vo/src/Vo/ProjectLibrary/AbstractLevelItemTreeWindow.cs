namespace Vo.ProjectLibrary
{
using System.Windows.Forms;
using Vulcan;
using Vulcan.VO;
using Vulcan.Internal;
using VulcanRTFuncs;

using Vo.Library;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
/// <summary>
/// Klasse für die TreeView in dem Modellaufbau-Fenster
/// <seealso cref="LevelItemTreeWindow"/>
/// <seealso cref="LevelItemTreeWinWithDragAndDrop"/>
/// </summary>
public class AbstractLevelItemTreeWindow : LevelItemTreeWinWithDragAndDrop{
	
	protected bool lShowIfcLevels;
	
	[ClipperCallingConvention(new string[] { })]
	public virtual void HideIFCLevels(params __Usual[] a){
		lShowIfcLevels = false;
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void AddInline(params __Usual[] a){
		AddLevel();
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void DeleteLevel(params __Usual[] a){
		DeleteLevelItem();
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void AddLevel(params __Usual[] a){
		LevelItem oLI;
		LevelItemFactory oLIF = ((LevelItemFactory)__Usual.ToObject(aBuildFactories.__GetElement(0)));
		LevelItem oSelectedLevelItem = ((LevelItem)GetSelectedLevelItem());
		// Levels can only be added under a selected level that has a child type.
		if((bool)(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oSelectedLevelItem)) || VulcanRTFuncs.Functions.Empty(oSelectedLevelItem.ChildType)))  {
			return;
		}
		if((bool)(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oSelectedLevelItem)))){
			// The child is added to the tree only when the properties dialog confirms it.
			oLI = oLIF.CreateChild(__Usual.op_Implicit(oSelectedLevelItem),__Usual.op_Implicit(oProject),0);
			if((bool)((Properties(oLI,true))))  {
				AddLevelItem(oLI);
			}
		}
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void EditInline(params __Usual[] a){
		Properties(null,true);
	}
	
	[ClipperCallingConvention(new string[] { })]
	public virtual void IfcSync(params __Usual[] a){
	
	}
	
	public override void PostAdd(TreeViewItem oTVI){
		oTVI.Bold = true;
		oTreeView.SetItemAttributes(oTVI);
	}
	
	/// <summary>
	/// With no level given, the selected tree item is edited; the top level item cannot be edited.
	/// </summary>
	public virtual bool Properties(LevelItem oLI,bool lSaveToDB){
		DynamicDrawerDBRecordDialog oDrawerDialog;
		string cText = "";
		TreeViewItem oTVI;
		if((bool)(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLI))))  {
			oTVI = ((TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem()));
			if((bool)(((VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oTVI)))||((oTVI.Value==oTopLevelItem)))))  {
				return false;
			}
			oLI = ((LevelItem)GetSelectedLevelItem());
			if((bool)(VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oLI))))  {
				return false;
			}
		}
		if((bool)((oLI.IsNew)))  {
			// A new level is not in the tree yet, so the title uses the selected parent's child
			// type.
			oTVI = ((TreeViewItem)__Usual.ToObject(oTreeView.GetSelectedItem()));
			LevelItem oParentLI = ((LevelItem)__Usual.ToObject(oTVI.Value));
			cText = Languages.Language.GetLang("LANG_ADD") + " " + VulcanRTFuncs.Functions.Lower(oParentLI.ChildType);
		}
		else {
			cText = Languages.Language.GetLang("LANG_EDIT") + " " + VulcanRTFuncs.Functions.Lower(oLI.TypeText);
		}
		// The dialog reopens until it is cancelled or confirmed with a non-empty number.
		while(true){
			oDrawerDialog = new NameAndNumberDialog(__Usual.op_Implicit(this),__Usual.op_Implicit(oLI),lSaveToDB,cText);
			oDrawerDialog.Show(3);
			if((bool)((oDrawerDialog.Result==1)))  {
				if((bool)((VulcanRTFuncs.Functions.Empty(VulcanRTFuncs.Functions.IVarGet(oLI,"NUMBER")))))  {
					global::Library.Functions.InformationBox(cText,Languages.Language.GetLang("LANG_YOU_MUST_ENTER_NUMBER"),this);
				}
				else {
					// An empty DBRecord after OK means saving failed, so the dialog is shown
					// again.
					if((bool)(!VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit((object)oDrawerDialog.DBRecord))))  {
						UpdateTreeViewItem(null);
						LevelItemUpdated(__Usual.op_Implicit(oLI));
						return true;
					}
				}
			}
			else {
				return false;
			}
		}
	}
	
	[ClipperCallingConvention(new string[] { })]
	public override void RenameLevel(params __Usual[] a){
		Properties(null,true);
	}
	
	[ClipperCallingConvention(new string[] { })]
	public virtual void ShowIFCLevels(params __Usual[] a){
		lShowIfcLevels = true;
	}
	
}
}
