/*
 * Builds the field list that the advanced search for TDB components offers. The list begins with
 * the TDB manager's search attributes, followed by a separator. After that come one dynamic-data
 * entry for technical data, restricted to the "spec_only" placement, and one dynamic-data entry
 * for each cached flag, restricted to that flag's number.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Vo.ProjectLibrary;
using Torvoza.Galtenix.Classes;
using Domain.DynGui;
using VulcanRTFuncs;
using Language = Languages.Language;

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
public class TdbSearchAdvancedViewWindow : AbstractSearchViewWindow
{
	// VO's Init(oOwner, oProject): the saved searches and their kind are the TDB manager's.
	public TdbSearchAdvancedViewWindow(params Vulcan.__Usual[] args) : base(args) { oManager = oProject.TdbManager; }
	[ClipperCallingConvention(new string[] { })]
	public override void BuildSearchFields(params __Usual[] args)
	{
		__Array aFields;
		TdbManager oTdbManager;

		oTdbManager = (TdbManager)oProject.TdbManager;
		// The list is recreated on each call, so building it again does not duplicate entries.
		aSearchFields = new __Array(new __Usual[0]);

		aFields = oTdbManager.SearchAttribs();
		Library.Functions.AAppend(aSearchFields, aFields);
		Functions.AAdd(aSearchFields, Vulcan.__Usual.op_Implicit(new SearchSeparatorAttribute()));

		Functions.AAdd(aSearchFields, new TdbSearchDynDataAttribute(oProject, Language.GetLang("LANG_TECHNICAL_DATA"), "spec_only", ""));

		foreach (FlagCache oFlagCache in (IList<FlagCache>)oProject.MidafenWindowCache.Flags)
		{
			// Flags placed as "spec" get no entry of their own.
			if (oFlagCache.Placement == "spec")
			{
				continue;
			}

			Functions.AAdd(aSearchFields, new TdbSearchDynDataAttribute(oProject, oFlagCache.Name, "", oFlagCache.FlagNo));
		}
	}
}
