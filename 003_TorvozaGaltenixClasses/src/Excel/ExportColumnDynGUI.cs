/*
 * Builds an export column for a dynamic GUI field. Its four header rows show where the field sits
 * in the hierarchy: flag, group, group element and field label. The constructor reads all four
 * labels once from the attribute's FieldCache, walking up from GroupElement to Group and then
 * Flag. AddHeaderLabels appends them to header rows 0 to 3.
 */
namespace Torvoza.Galtenix.Classes.Excel
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using VulcanRTFuncs;
	
	// *******************************************************
	//                     
	//                      Class: ExportColumnDynGUI
	//                     
	// *******************************************************
	[StructLayout(LayoutKind.Auto,CharSet = CharSet.Auto)]
	public class ExportColumnDynGUI : ExportColumn
	{
		// Instance attributes
		
		private string cTablePrefix;
		private string cFlagName;
		private string cGroupName;
		private string cGroupElementName;
		private string cFieldName;
		// Methods
		public ExportColumnDynGUI(DynamicExportAttribute oAttribute) : base (oAttribute)
		{
			
			this.cTablePrefix = "";
			this.cFlagName = "";
			this.cGroupName = "";
			this.cGroupElementName = "";
			this.cFieldName = "";
			
			this.cTablePrefix = oAttribute.TablePrefix;
			var oFieldCache = oAttribute.FieldCache;
			// Each level is cast to DynDataCache to read its Label, so the FieldCache needs a
			// complete chain of group element, group and flag to get through the constructor.
			this.cFlagName = ((Domain.DynGui.DynDataCache) oFieldCache.GroupElement.Group.Flag).Label;
			this.cGroupName = ((Domain.DynGui.DynDataCache) oFieldCache.GroupElement.Group).Label;
			this.cGroupElementName = ((Domain.DynGui.DynDataCache) oFieldCache.GroupElement).Label;
			this.cFieldName = oFieldCache.LabelWithPostfix;
		}
	
		
		/// <summary>
		/// Always writes to four rows, so oHeaderLabels must hold at least four row arrays; there
		/// is no two-row case as in ExportColumnAttribute.
		/// </summary>
		public override void AddHeaderLabels(__Array oHeaderLabels)
		{
			VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(0), this.cFlagName);
			VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(1), this.cGroupName);
			VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(2), this.cGroupElementName);
			VulcanRTFuncs.Functions.AAdd((__Array) oHeaderLabels.__GetElement(3), this.cFieldName);
		}
	}
}
