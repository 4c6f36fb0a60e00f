/*
 * A field tree window over the project's RFP window cache that lists only non-GUI bool, number and
 * radio fields, and notifies its owning data window when a field is double-clicked.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;
using Vo.ProjectLibrary;
using Infrastructure;
using Torvoza.Galtenix.Classes;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class RFPFieldTreeWindowBoolAndNumAndRadio : FieldTreeWindow
{
	protected DataWindow oOwner;

	/// <summary>
	/// The tree is built only after the owner and project fields are assigned, so that the
	/// IncludeThisField filter runs while both are set.
	/// </summary>
	public RFPFieldTreeWindowBoolAndNumAndRadio(DataWindow oOwner, Project oProject, Point oPoint, Dimension oDimension) : base((Window)oOwner, oProject, oPoint, oDimension, oProject.RFPWindowCache)
	{
		this.oOwner = oOwner;
		this.oProject = oProject;
		base.BuildTreeView();
	}

	// Only bool, numeric and radio fields that are not pure GUI fields can be chosen
	public override bool IncludeThisField(Domain.DynGui.FieldCache oFiC)
	{
		bool result;
		if (oFiC.IsGui)
		{
			result = false;
		}
		else if (oFiC.Type != FieldDataType.Radio && oFiC.Type != FieldDataType.Bool && oFiC.Type != FieldDataType.Number)
		{
			result = false;
		}
		else
		{
			result = true;
		}
		return result;
	}

	[ClipperCallingConvention(new string[] { })]
	public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] args)
	{
		// The message is sent by name and carries no arguments, so the double-clicked field is not
		// passed along with it.
		VulcanRTFuncs.Functions.Send(oOwner, new __Symbol("RFPFIELDCHOOSEN"));
		return __Usual._NIL;
	}
}
