/*
 * Read-only row of the article function structure: a level id, its parent id and its own view
 * type. The view type may be empty when the level inherits one from an ancestor.
 * ArticleViewFilterManager loads these with -1 as the parent of a root, stores them by level id
 * and walks the parent links.
 */
#pragma warning disable 1591

using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using Vulcan;
using Vulcan.VO;
using Torvoza.Galtenix.Classes;
using Torvoza.Galtenix.Library;
[StructLayout(LayoutKind.Auto)]
internal class LevelData
{
	
	public LevelData(int nLevelID, int nParentLevelID, string cViewType)
	{
		this.cViewType = "";
		this.nLevelID = nLevelID;
		this.nParentLevelID = nParentLevelID;
		this.cViewType = cViewType;
	}
	
	public virtual int LevelID
	{
		get
		{
			int result = this.nLevelID;
			return result;
		}
	}
	
	public virtual string ViewType
	{
		get
		{
			string result = this.cViewType;
			return result;
		}
	}
	
	public virtual int ParentLevelID
	{
		get
		{
			int result = this.nParentLevelID;
			return result;
		}
	}
	
	private int nLevelID;
	
	private int nParentLevelID;
	
	private string cViewType;
}
