/*
 * An article field-tree window that lists only non-GUI fields of boolean, numeric or radio-button
 * type. A double-click sends ARTICLEFIELDCHOOSEN to the owning data window. The constructor stores
 * the owner before building the tree, so the double-click handler can reach it.
 */
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;
using Domain.DynGui;
using Vulcan.Internal;
using VulcanRTFuncs;
using Torvoza.Galtenix.Classes;
using Library;
using Vo.Library;
using Torvoza.Galtenix.Language;
using Vo.ProjectLibrary;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class ArticleFieldTreeWindowBoolAndNumAndRadio : Vo.ProjectLibrary.FieldTreeWindow
{
	protected DataWindow oOwner;

	public ArticleFieldTreeWindowBoolAndNumAndRadio(DataWindow oOwner, Project oProject, Point oPoint, Dimension oDimension) : base(oOwner, oProject, oPoint, oDimension, oProject.ArticleTypeWindowCache)
	{
		this.oOwner = oOwner;
		this.oProject = oProject;
		base.BuildTreeView();
	}

	public override bool IncludeThisField(FieldCache oFiC)
	{
		// GUI fields are rejected first, whatever their type. Any type other than the three listed
		// also returns false.
		if (oFiC.IsGui) // do not include gui fields
			return false;
		else if ((
			oFiC.Type != Infrastructure.FieldDataType.Boolean &&
			oFiC.Type != Infrastructure.FieldDataType.Numeric &&
			oFiC.Type != Infrastructure.FieldDataType.RadioButton))
		{
			return false;
		}
		else
		{
			return true;
		}
	}

	[Vulcan.Internal.ClipperCallingConvention(new string[]{})]
	public override __Usual TreeViewMouseButtonDoubleClick(params __Usual[] a)
	{
		// The message is dispatched late-bound by symbol name. Its result is ignored and NIL is
		// returned.
		VulcanRTFuncs.Functions.Send(new __Usual[]{oOwner, new __Symbol("ARTICLEFIELDCHOOSEN")});
		return __Usual._NIL;
	}
}
