/*
 * Field tree over the project's RFP window cache, limited to non-GUI fields of the
 * worksheet-parameter string, formula and radio-button types. A double-click sends RFPFIELDCHOOSEN
 * to the owning data window. BuildTreeView runs in the constructor only after the owner and the
 * project have been stored.
 */
using System;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using Infrastructure;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public class RFPFieldTreeWindowBoolAndNumAndRadio : FieldTreeWindow {
	protected DataWindow oOwner;
	public RFPFieldTreeWindowBoolAndNumAndRadio(DataWindow oOwner, Project oProject, Point oPoint, Dimension oDimension):base (oOwner, oProject, oPoint, oDimension, oProject.RFPWindowCache) {
		this.oOwner = oOwner;
		this.oProject = oProject;
		base.BuildTreeView();
	}
	public override Boolean IncludeThisField(FieldCache oFiC) {
		Boolean v;
		if (oFiC.IsGui) {
			v = false;
		} else if ((oFiC.Type != FieldDataType.WorkheetParamString) && (oFiC.Type != FieldDataType.Formula) && (oFiC.Type != FieldDataType.RadioButton)) {
			v = false;
		} else {
			v = true;
		}
		return v;
	}
	[ClipperCallingConvention(new string[] { })]
	public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a) {
		VulcanRTFuncs.Functions.Send(this.oOwner, new __Symbol("RFPFIELDCHOOSEN"));
		return __Usual._NIL;
	}
}
