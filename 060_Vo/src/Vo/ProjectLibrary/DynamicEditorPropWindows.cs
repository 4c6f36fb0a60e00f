using Vulcan;
using Vulcan.VO;
using Project = Torvoza.Galtenix.Classes.Project;

namespace Vo.ProjectLibrary
{
	// The DynGui editor's property panes (DynamicTabWindowEditor) for the kinds its siblings don't
	// cover; as those siblings (Desc/Numeric/MultiLine/Radio/ButtonFieldPropertyWindow,
	// GroupEditorPropWindow), each is the shared property pane of its base drawn for the selected
	// cache object. No rule of their own is told by the editor for these kinds.

	/// <summary>The flag's properties; lUsePlacement is the cache manager's UsePlacement, as the editor passes it.</summary>
	public class FlagEditorPropWindow : TabEditorWindowNew
	{
		protected bool lUsePlacement;

		public FlagEditorPropWindow(Window oOwner, Project oProject, bool lUsePlacement)
			: base(__Usual.op_Implicit(oOwner), __Usual.op_Implicit(oProject))
		{
			this.lUsePlacement = lUsePlacement;
		}
	}

	/// <summary>The group element's properties.</summary>
	public class GroupElementEditorPropWindow : TabEditorWindowNew
	{
		public GroupElementEditorPropWindow(Window oOwner, Project oProject)
			: base(__Usual.op_Implicit(oOwner), __Usual.op_Implicit(oProject)) { }
	}

	/// <summary>The properties of a logical field (and of kinds without a pane of their own).</summary>
	public class LogicalFieldPropertyWindow : FieldEditorPropWindow
	{
		public LogicalFieldPropertyWindow(Window oOwner, Project oProject, FieldPropDrawer oDrawer)
			: base(__Usual.op_Implicit(oOwner), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oDrawer)) { }
	}

	/// <summary>The properties of a text field.</summary>
	public class TextFieldPropertyWindow : FieldEditorPropWindow
	{
		public TextFieldPropertyWindow(Window oOwner, Project oProject, FieldPropDrawer oDrawer)
			: base(__Usual.op_Implicit(oOwner), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oDrawer)) { }
	}

	/// <summary>The properties of a date field.</summary>
	public class DateFieldPropertyWindow : FieldEditorPropWindow
	{
		public DateFieldPropertyWindow(Window oOwner, Project oProject, FieldPropDrawer oDrawer)
			: base(__Usual.op_Implicit(oOwner), __Usual.op_Implicit(oProject), __Usual.op_Implicit(oDrawer)) { }
	}

	/// <summary>
	/// The flat DynGui editor's preview of the flags being edited (FlatDynamicTabWindowEditor): a
	/// flat flag window over those flags, every field drawn (no item's data to limit it to), read-only.
	/// Created as (owner, project, flags).
	/// </summary>
	public class FlatFlagPreviewWindow : FlatFlagWindow
	{
		public FlatFlagPreviewWindow(params __Usual[] args) : base(args)
		{
			this.oProject = args.Length > 1 ? __Usual.ToObject(args[1]) as Torvoza.Galtenix.Classes.Project : null;
			this.aFlagCaches = args.Length > 2 && VulcanRTFuncs.Functions.IsArray(args[2]) ? (__Array)args[2] : new __Array();
			this.oProperties = new FlatFlagWindowProperties { lDrawOnlyData = false };
			this.lIsReadOnly = true;
		}
	}
}
