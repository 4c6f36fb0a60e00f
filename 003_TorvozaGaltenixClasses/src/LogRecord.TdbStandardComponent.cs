/*
 * Handles the logs of standard components. It gathers the flags the log window can show from three
 * placements of the project's window cache. It can limit a search to one TdbStandardComponent by
 * adding an id condition to the restriction.
 */
namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	using Torvoza.Galtenix.Library;
	using Languages;

	using Vulcan;

	using global::Library;


	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbStandardComponent : LogRecordManagerSimpleLogs
	{
        public LogRecordManagerSimpleTdbStandardComponent(Project oProject) : base(oProject)
        {
        }



		/// <summary>
		/// Returns null when the project has no window cache, otherwise the spec, component and
		/// comp_and_sys flags in that order. Flags appearing under more than one placement are not
		/// merged.
		/// </summary>
		public override __Array DynFlagsForLog
		{
			get
			{
				__Array aRes = new __Array(new __Usual[0]);

				Domain.DynGui.WindowCache oWindowCache = this.oProject.MidafenWindowCache;

				if (VulcanRTFuncs.Functions.Empty(__Usual.op_Implicit(oWindowCache)))
				{
					return null;
				}


				foreach (Domain.DynGui.FlagCache oFlagCache in oWindowCache.GetFlagsWithPlacement("spec"))
				{
					VulcanRTFuncs.Functions.AAdd(aRes, __Usual.op_Implicit(oFlagCache));
				}


				foreach (Domain.DynGui.FlagCache oFlagCache in oWindowCache.GetFlagsWithPlacement("component"))
				{
					VulcanRTFuncs.Functions.AAdd(aRes, __Usual.op_Implicit(oFlagCache));
				}


				foreach (Domain.DynGui.FlagCache oFlagCache in oWindowCache.GetFlagsWithPlacement("comp_and_sys"))
				{
					VulcanRTFuncs.Functions.AAdd(aRes, __Usual.op_Implicit(oFlagCache));
				}


				return aRes;
			}
		}



		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLimitToObject), "TDBSTANDARDCOMPONENT"))
			{
				TdbStandardComponent oTdbComponent = (TdbStandardComponent)oLimitToObject;

				// The condition matches alias c against the standard component's ID and labels it
				// with the name rather than a number. It returns true only when this condition was
				// added.
				oRestriction.AddWhereCondition("AND", "c.id=?", new __Array(new __Usual[] { oTdbComponent.ID }), Language.GetLang("LANG_NAME"), Language.GetLang("LANG_SEARCH_EQUALS"), oTdbComponent.Name);

				return true;
			}

			return false;
		}

	}
}
