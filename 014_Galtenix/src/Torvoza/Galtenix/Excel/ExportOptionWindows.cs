using Vulcan.VO;
using Torvoza.Galtenix.Classes;

// The Excel wizards' restriction pages (014 *2ExcelWizard: new XOptionWindow(this, oProject)), held nowhere. Each is a
// DynamicGuiData2ExcelOptionWindow; the flag (the options it shows) and drawer properties were set in the lost VO Init and
// nothing in the tree names them, so none is handed on: the page has no options and the wizard's export none.
namespace Torvoza.Galtenix.Excel
{
	public class AgreementOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public AgreementOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class ExistingArticleOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public ExistingArticleOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class ItemTemplateEquipmentOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public ItemTemplateEquipmentOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class MidafenOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public MidafenOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class OfferOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public OfferOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class OrderOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public OrderOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class RoomEquipmentOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public RoomEquipmentOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class RoomFunctionOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public RoomFunctionOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class RoomOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public RoomOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class RoomSurfaceTreatmentOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public RoomSurfaceTreatmentOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class RoomTemplateEquipmentOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public RoomTemplateEquipmentOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class StandardRoomOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public StandardRoomOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}

	public class TenderOptionWindow : DynamicGuiData2ExcelOptionWindow
	{
		public TenderOptionWindow(Window oOwner, Project oProject) : base(oOwner, oProject, null, null) { }
	}
}
