/*
 * Handles the logs of systems. DynFlagsForLog collects flags from the spec, system and
 * comp_and_sys placements of the project's window cache. LimitToObject adds a system id condition
 * when given a TdbSystem.
 */
namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	using Torvoza.Galtenix.Library;
	using Languages;

	using Vulcan;


	using global::Library;


	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbSystem : LogRecordManagerSimpleLogs
	{
        public LogRecordManagerSimpleTdbSystem(Project oProject) : base(oProject)
        {
        }



		/// <summary>
		/// This matches the component managers except that the middle placement is system. It
		/// returns null without a window cache, and no de-duplication is done across placements.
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


				foreach (Domain.DynGui.FlagCache oFlagCache in oWindowCache.GetFlagsWithPlacement("system"))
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
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLimitToObject), "TDBSYSTEM"))
			{
				TdbSystem oTdbSystem = (TdbSystem)oLimitToObject;

				// The condition filters on alias s and labels the restriction with the system
				// number.
				oRestriction.AddWhereCondition("AND", "s.id=?", new __Array(new __Usual[] { oTdbSystem.ID }), Language.GetLang("LANG_SYSTEM"), Language.GetLang("LANG_SEARCH_EQUALS"), oTdbSystem.Number);
				return true;
			}


			return false;
		}

	}
}
