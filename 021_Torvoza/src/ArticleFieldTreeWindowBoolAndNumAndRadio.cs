/*
 * Supplies a field tree over the project's article type window cache that lists only non-GUI
 * fields of the worksheet-parameter string, formula and radio-button types. Double-clicking a node
 * sends ARTICLEFIELDCHOOSEN to the owning data window.
 */
using System;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using Infrastructure;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;

public class ArticleFieldTreeWindowBoolAndNumAndRadio : FieldTreeWindow {
	protected DataWindow oOwner;
	public ArticleFieldTreeWindowBoolAndNumAndRadio(DataWindow oOwner, Project oProject, Point oPoint, Dimension oDimension):base (oOwner, oProject, oPoint, oDimension, oProject.ArticleTypeWindowCache) {
		this.oOwner = oOwner;
		this.oProject = oProject;
		base.BuildTreeView();
	}
	/// <summary>
	/// A field is included only when it is not a GUI field and its type is one of the three listed;
	/// every other case returns false.
	/// </summary>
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
		VulcanRTFuncs.Functions.Send(this.oOwner, new __Symbol("ARTICLEFIELDCHOOSEN"));
		return __Usual._NIL;
	}
}
