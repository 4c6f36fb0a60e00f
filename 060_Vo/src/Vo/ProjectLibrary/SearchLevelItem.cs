/*
 * The level item behind the tree's SEARCH node, created by _AddSearchLevel with id 0. Load and
 * Save do nothing and always return false.
 */
using System;
using Vulcan;
using Vulcan.VO;
using VulcanRTFuncs;
using BoundingBox=Vulcan.VO.BoundingBox;
using Color=System.Drawing.Color;
using Dimension=Vulcan.VO.Dimension;
using Point=Vulcan.VO.Point;
using Range=Vulcan.VO.Range;
using SQLQuery=Vo.Library.SQLQuery;

namespace Vo.ProjectLibrary
{
	public partial class SearchLevelItem : Torvoza.Galtenix.Classes.LevelItem
	{
		public SearchLevelItem(int nId, string cName, Torvoza.Galtenix.Classes.Project oProject) : base(nId, cName, oProject) { }

		public override bool Load(SQLQuery oQuery)
		{
			bool lReturn = false;

			return lReturn;
		}


		public override bool Save()
		{
			bool lReturn = false;

			return lReturn;
		}
	}
}
