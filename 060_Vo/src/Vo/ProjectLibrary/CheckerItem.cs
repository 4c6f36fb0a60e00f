/*
 * Record bound to a project through DBRecord, holding the strings V, Info, Settings and Default, a
 * RuleModule and an Option flag. Load and Save here only return false.
 */
using Torvoza.Galtenix.Classes;
using Vo.Library;

namespace Vo.ProjectLibrary
{
	public class CheckerItem : DBRecord
	{
		public string V = "";
		public string Info = "";
		public string Settings = "";
		public string Default = "";

		public RuleModule Module;
		public bool Option;

		public CheckerItem(int nId, Project oProject) : base(nId, oProject)
		{
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lReturnValue = false;

			return lReturnValue;
		}

		public override bool Save()
		{
			bool lReturnValue = false;

			return lReturnValue;
		}
	}//end CheckerItem
}//end namespace
