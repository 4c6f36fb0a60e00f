using Vo.Library;

namespace Vo.ProjectLibrary
{
	public class DummyLevelItem : Torvoza.Galtenix.Classes.LevelItem
	{
		public DummyLevelItem(int nId, string cName, Torvoza.Galtenix.Classes.Project oProject) : base(nId, cName, oProject) { }
		// This is a dummy LevelItem that is used to temporarily create a new Child's
		// FileRecordListWindow until the Child has been saved.
		public override string ParentStrId
		{ 
			get { return cParentStrId; } 
			set { cParentStrId = value; }
		}
		public override string StrId
		{
			// A parent id of "P12" gives "DUMMY_CHILD_P12".
			get { return "DUMMY_CHILD_" + cParentStrId; }
		}
		/// <summary>
		/// Load and Save always report failure, so the placeholder is never loaded or saved.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			return false;
		}
		public override bool Save()
		{
			return false;
		}
	}

}
