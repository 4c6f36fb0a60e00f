/*
 * Restricts maintenance log searches to one maintenance item. When the object is a TDBMAINTENANCE,
 * it adds an m.id=? condition labelled with the item's name and returns true. Any other object
 * leaves the restriction unchanged and returns false.
 */
namespace Torvoza.Galtenix.Classes
{
	using Language = Languages.Language;
	using Torvoza.Galtenix.Library;
	using Languages;

	using Vulcan;
	using global::Library;

	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class LogRecordManagerSimpleTdbMaintenance : LogRecordManagerSimpleLogs
	{
        public LogRecordManagerSimpleTdbMaintenance(Project oProject) : base(oProject)
        {
        }



		public override bool LimitToObject(object oLimitToObject, SearchViewWindowResult oRestriction, bool lRestrictionAdded)
		{
			if (VulcanRTFuncs.Functions.IsInstanceOfUsual(__Usual.op_Implicit(oLimitToObject), "TDBMAINTENANCE"))
			{
				DBItem oTdbMaintenance = (DBItem)oLimitToObject;

				// The object is only needed as a DBItem here, for its ID and Name.
				oRestriction.AddWhereCondition("AND", "m.id=?", new __Array(new __Usual[] { oTdbMaintenance.ID }), Language.GetLang("LANG_NAME"), Language.GetLang("LANG_SEARCH_EQUALS"), oTdbMaintenance.Name);

				return true;
			}

			return false;
		}

	}
}
