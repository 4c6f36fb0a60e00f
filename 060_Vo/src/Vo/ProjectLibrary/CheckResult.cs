/*
 * Holds one rule-check result as public fields on a project-bound DBRecord: the check's id, name
 * and GUID, the checked object and its GUID, severity, fatal flag, description, date and
 * parameters. Load and Save return false.
 */
using Vulcan;
using Torvoza.Galtenix.Classes;
using Vo.Library;

namespace Vo.ProjectLibrary
{
	public class CheckResult : DBRecord
	{
		public int nCheckID;
		public string cCheckName = "";
		public string cCheckGUID = "";
		public __Usual oObject;
		public string cObjectGUID = "";
		public string cSeverity = "";
		public bool lFatal;
		public string cDescription = "";
		public string cCheckDate = "";
		public __Array aParams;

		public CheckResult(int nId, Project oProject) : base(nId, oProject)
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
	} // CheckResult
} // end namespace
