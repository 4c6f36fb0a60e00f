/*
 * Builds a tree of article levels and articles from database rows. ArticleLevelItemFactory queries
 * article_func_structure together with an article count per level and turns each row into an
 * ArticleLevel. ArticleItemFactory queries the articles of one level and wraps each in an
 * ArticleLevelItem that holds an Article. ArticleLevelTopItem is the root. Nodes are linked by
 * string ids: levels use "ArticleLevel"+id, articles use "Article"+id, and top-level levels point
 * at the root's StrId. Level captions come from the ArticleManager's LevelNames array, indexed by
 * ClassDepth.
 */
using Vo.Library;
using Domain;
using Vulcan;
using Torvoza.Galtenix;
using Functions = global::Library.Functions;
using RT = VulcanRTFuncs.Functions;

namespace Torvoza.Galtenix.Classes
{
	public class ArticleItemFactory : LevelItemFactory
	{
		/// <summary>
		/// When set, only articles whose responsibility is mapped to this list type are listed; a
		/// list type with no mappings lets every article through.
		/// </summary>
		protected Domain.EquipmentListType oListType;

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			// An empty query yields no item rather than an exception.
			if (RT.Empty(__Usual.op_Implicit(oQuery)))
			{
				return null;
			}

			// The article's level_id is passed as the parent id, so the item hangs under the node
			// "ArticleLevel"+level_id.
			ArticleLevelItem oLevelItem = new ArticleLevelItem(oQuery.FieldGetByName("article_id"), Functions.FromDBToString(oQuery.FieldGetByName("name")), oProject, Functions.FromDBToInt(oQuery.FieldGetByName("level_id")));
			oLevelItem.Article = new Article((int)oQuery.FieldGetByName("article_id"), oProject, oQuery, true);

			return oLevelItem;
		}

		public ArticleItemFactory(__Usual oProject, Domain.EquipmentListType oListType) : base((Project)__Usual.ToObject(oProject))
		{
			this.oListType = oListType;
			// The query's only placeholder is level_id.
			lProjectIDParam = false;
		}

		public override string Query
		{
			get
			{
				string cQuery = "";

				// Each article row also carries its nkkn group name and description (null when
				// there is no matching group), its tender group name, a has_docs flag and its
				// image count.
				cQuery = "SELECT a.*, n.name as nkkn_name, n.description as nkkn_description, tendergroup_name(a.tender_id) as tender_level_name, (select count(*) > 0 from article_file_map file where file.article_id = a.article_id) as has_docs, (SELECT count(*) FROM article_image img WHERE img.article_id=a.article_id) as image_count  FROM article a LEFT JOIN nkkn_group n ON a.nkkn_group=n.code  WHERE level_id=?";
				if (!RT.Empty(cExtraWhere))
				{
					// cExtraWhere is appended verbatim, so it must be a valid condition that can
					// use the alias a.
					cQuery += " AND " + cExtraWhere;
				}
				if (!RT.Empty(__Usual.op_Implicit(oListType)))
				{
					// If the list type has no responsibility rows, the first test is true for
					// every article; otherwise the article's responsibility must be one of the
					// mapped ones. Example: list type 5 mapped to responsibilities A and B lists
					// only A and B articles.
					cQuery += " AND ((SELECT count(*) from equipment_list_type_responsibility_map WHERE equipment_list_type_id = " + RT.AsString(oListType.Id) + ") = 0 OR (a.responsibility IN (SELECT responsibility from equipment_list_type_responsibility_map WHERE equipment_list_type_id = " + RT.AsString(oListType.Id) + "))) ";
				}
				// ORDER BY must stay last, after all conditions.
				cQuery += " ORDER BY article_func_no";
				return cQuery;
			}
		}
	}

	public class ArticleLevel : LevelItem
	{
		public ArticleLevel(int nId, string cName, Project oProject, string cNumber, int nParentId, int nNoMembers) : base(nId, cName, oProject)
		{
			this.cNumber = cNumber;
			this.nParentID = nParentId;
			this.nNoMembers = nNoMembers;
		}


		/// <summary>
		/// The level's "no" column, kept trimmed.
		/// </summary>
		protected string cNumber;
		protected string cViewType;

		public override string ChildType
		{
			get
			{
				__Array aLevels = (__Array)RT.IVarGet(oProject.ArticleManager, "LevelNames");
				// The child caption sits at index ClassDepth+1. Example: with three names, depth 1
				// reads index 2 (3 >= 3), while depth 2 needs 4 names, so it returns "" and the
				// deepest level offers no child.
				if (RT.ALen(aLevels) < (this.ClassDepth + 2))
				{
					return "";
				}

				return (string)aLevels.__GetElement(ClassDepth + 1);
			}
		}

		/// <summary>
		/// Issues at most one statement: an insert when new, otherwise a delete when flagged,
		/// otherwise an update. On success it clears all three flags, so the next call returns true
		/// at once.
		/// </summary>
		public override bool Save()
		{
			// Nothing new, deleted or changed? Return true
			if (!lNew && !lDeleted && !lHasChanged)
			{
				return true;
			}

			SQLQuery oQuery;
			if (lNew)
			{
				//INSERT
				if (RT.Empty(cNumber))
				{
					// A new level without a number is not inserted, and its flags stay set.
					return false;
				}

				// The id is taken from the sequence first, so nID is known and used as level_id in
				// the insert.
				oQuery = new SQLQuery(oProject.Connection, "SELECT nextval(?)", new __Array(new __Usual[]{"article_func_structure_id_seq"}));
				if (!oQuery.Success)
				{
					oQuery.Close();
					return false;
				}
				nID = Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				oQuery = new SQLQuery(oProject.Connection, "INSERT INTO article_func_structure (level_id, no, name, parent) VALUES (?,?,?,?)", new __Array(new __Usual[]{nID, cNumber, cName, nParentID}), new __Array(new __Usual[]{false, true, true, true}));
			}
			else if (lDeleted)
			{
				//DELETE
				oQuery = new SQLQuery(oProject.Connection, "DELETE FROM article_func_structure WHERE level_id = ?", new __Array(new __Usual[]{nID}));
			}
			else
			{
				//UPDATE
				oQuery = new SQLQuery(oProject.Connection, "UPDATE article_func_structure SET no = ?, name = ?, view_type=? WHERE level_id = ?", new __Array(new __Usual[]{cNumber, cName, cViewType, nID}), new __Array(new __Usual[]{false, false, true, false}));
			}

			// Flags are reset only on success; after a failure the pending change stays.
			if (oQuery.Success)
			{
				lNew = false;
				lDeleted = false;
				lHasChanged = false;
				oQuery.Close();
				return true;
			}

			oQuery.Close();
			return false;
		}

		public virtual string Number
		{
			get
			{
				return cNumber;
			}

			set
			{
				// Assigning the same number does not mark the level dirty.
				if (!Functions.StrEquals(value, cNumber))
				{
					cNumber = value;
					lHasChanged = true;
				}
			}
		}

		/// <summary>
		/// Each entry is {id, text, enabled}: 1054 new child (only when a child level exists), 1063
		/// edit, 1064 delete, and 1145 with NIL text as a separator.
		/// </summary>
		public override __Array ContextMenuAIDs
		{
			get
			{
				__Array aItems;
				string cItemText;

				aItems = new __Array(new __Usual[0]);

				cItemText = "";
				//ONLY if childtype is not blank
				if (!RT.Empty(ChildType))
				{
					// New child
					cItemText = Functions.EscapeAmpersand(ChildType);
					// Outside English UI cultures the level caption is lowercased inside the
					// sentence.
					if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en")
					{
						cItemText = RT.Lower(cItemText);
					}
					RT.AAdd(aItems, new __Array(new __Usual[]{1054, Languages.Language.GetLang("LANG_NEW") + " " + cItemText, true}));
				}

				cItemText = Functions.EscapeAmpersand(TypeText);
				if (System.Globalization.CultureInfo.CurrentUICulture.TwoLetterISOLanguageName != "en")
				{
					cItemText = RT.Lower(cItemText);
				}
				// Edit
				RT.AAdd(aItems, new __Array(new __Usual[]{1063, Languages.Language.GetLang("LANG_EDIT") + " " + cItemText, true}));

				// Delete
				RT.AAdd(aItems, new __Array(new __Usual[]{1064, Languages.Language.GetLang("LANG_DELETE") + " " + cItemText, RT.ALen(aChildren) == 0 || oProject.User.AdmRights == PermissionLevel.Full}));
				// Separate
				RT.AAdd(aItems, new __Array(new __Usual[]{1145, __Usual._NIL, true}));

				return aItems;
			}
		}

		public override string TypeText
		{
			get
			{
				__Array aLevels = (__Array)RT.IVarGet(oProject.ArticleManager, "LevelNames");
				// This level's own caption is at index ClassDepth, so at least ClassDepth+1 names
				// are needed.
				if (RT.ALen(aLevels) < (this.ClassDepth + 1))
				{
					return "";
				}

				return (string)aLevels.__GetElement(ClassDepth);
			}
		}

		public override string Label
		{
			get
			{
				// Example: number " 1.2 " and name "Pumps" give "1.2 - Pumps".
				return RT.AllTrim(cNumber) + " - " + cName;
			}
		}

		/// <summary>
		/// Reads only number, parent, article count and view type; id and name come through the
		/// constructor.
		/// </summary>
		public override bool Load(SQLQuery oQuery)
		{
			if (RT.Empty(__Usual.op_Implicit(oQuery)))
			{
				return false;
			}

			cNumber = RT.AllTrim(RT.AsString(oQuery.FieldGetByName("no")));

			// Parentid
			nParentID = Functions.FromDBToInt(oQuery.FieldGetByName("parent"));

			// Get no of articles
			nNoMembers = Functions.FromDBToInt(oQuery.FieldGetByName("no_articles"));

			cViewType = Functions.FromDBToString(oQuery.FieldGetByName("view_type"));

			return true;
		}

		public override string ParentStrId
		{
			get
			{
				// A parent id below 1 attaches the level to the root, whose StrId must match this
				// string exactly.
				return nParentID >= 1 ? "ArticleLevel" + RT.AsString(nParentID) : "ArtcleRootItem";
			}
		}

		public override string StrId
		{
			get
			{
				return "ArticleLevel" + RT.AsString(nID);
			}
		}

		public virtual string ViewType
		{
			get
			{
				return cViewType;
			}
			set
			{
				if (!Functions.StrEquals(value, cViewType))
				{
					cViewType = value;
					lHasChanged = true;
				}
			}
		}
	}

	/// <summary>
	/// Leaf node for a single article; the Article is exposed through DBItem.
	/// </summary>
	public class ArticleLevelItem : LevelItemDBItemWrapper
	{
		protected Article oArticle;

		public ArticleLevelItem(int nId, string cName, Project oProject, int nParentID) : base(nId, cName, oProject, nParentID)
		{
		}

		public virtual Article Article
		{
			get
			{
				return oArticle;
			}

			set
			{
				oArticle = value;
			}
		}

		public override bool Save()
		{
			bool lReturn;
			lReturn = false;
			return lReturn;
		}

		public override object DBItem
		{
			get
			{
				return oArticle;
			}
		}

		public override string Label
		{
			get
			{
				// Needs Article to be set, which ArticleItemFactory.Create does.
				return oArticle.ArticleNumber + " - " + oArticle.Name;
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lReturn;
			lReturn = false;
			return lReturn;
		}

		public override string ParentStrId
		{
			get
			{
				// nParentID holds the article's level_id.
				return "ArticleLevel" + RT.AsString(nParentID);
			}
		}

		public override string StrId
		{
			get
			{
				return "Article" + RT.AsString(nID);
			}
		}
	}

	public class ArticleLevelItemFactory : LevelItemFactory
	{
		protected Domain.EquipmentListType oListType;

		public ArticleLevelItemFactory(__Usual oProject, Domain.EquipmentListType oListType = null) : base((Project)__Usual.ToObject(oProject))
		{
			this.oListType = oListType;
		}

		/// <summary>
		/// Expects the parent node and then the project; a missing argument stays NIL. The new
		/// level has id 0, an empty number and the parent's ID, so Save refuses it until Number is
		/// set.
		/// </summary>
		public override LevelItem CreateChild(params __Usual[] aArgs)
		{
			__Usual oParent = __Usual._NIL;
			__Usual oProject = __Usual._NIL;
			if (aArgs != null && aArgs.Length > 0)
			{
				oParent = aArgs[0];
				if (aArgs.Length > 1)
				{
					oProject = aArgs[1];
				}
			}
			return new ArticleLevel(0, "", (Project)__Usual.ToObject(oProject), "", RT.IVarGet(__Usual.ToObject(oParent), "ID"), 0);
		}

		public override LevelItem Create(SQLQuery oQuery, Project oProject)
		{
			ArticleLevel oLevelItem;

			if (RT.Empty(__Usual.op_Implicit(oQuery)))
			{
				return null;
			}
			oLevelItem = new ArticleLevel(oQuery.FieldGetByName("level_id"), Functions.FromDBToString(oQuery.FieldGetByName("name")), this.oProject, RT.AllTrim(Functions.FromDBToString(oQuery.FieldGetByName("no"))), Functions.FromDBToInt(oQuery.FieldGetByName("parent")), oQuery.FieldGetByName("no_articles"));
			oLevelItem.Load(oQuery);

			return oLevelItem;
		}

		public override string Query
		{
			get
			{
				string cQuery;
				cQuery = "";

				// Counts the articles of each level under the same extra condition and list type
				// filter as ArticleItemFactory, so a level's count matches its listed articles.
				cQuery = "SELECT *, (SELECT count(*) FROM article a WHERE a.level_id=f.level_id";
				if (!RT.Empty(this.cExtraWhere))
				{
					cQuery += " AND " + this.cExtraWhere + "";
				}
				if (!RT.Empty(__Usual.op_Implicit(oListType)))
				{
					cQuery += " AND ((SELECT count(*) from equipment_list_type_responsibility_map WHERE equipment_list_type_id = " + RT.AsString(oListType.Id) + ") = 0 OR (a.responsibility IN (SELECT responsibility from equipment_list_type_responsibility_map WHERE equipment_list_type_id = " + RT.AsString(oListType.Id) + "))) ";
				}
				// Levels with a NULL parent sort as parent 0 and come first; the rest are grouped
				// by parent id, then by number.
				cQuery += ") AS no_articles FROM article_func_structure f ORDER BY CASE WHEN parent IS NULL THEN 0 ELSE parent END, no ";
				return cQuery;
			}
		}
	}

	/// <summary>
	/// Root of the article tree; it is never saved or loaded.
	/// </summary>
	public class ArticleLevelTopItem : LevelItem
	{
		public ArticleLevelTopItem(int nId, string cName, Project oProject) : base(nId, cName, oProject)
		{
		}

		/// <summary>
		/// Positional form taking nId, cName and oProject in that order.
		/// </summary>
		[Vulcan.Internal.ClipperCallingConvention(new string[] { "nId", "cName", "oProject" })]
		public ArticleLevelTopItem(params __Usual[] a) : this((int)a[0], (string)a[1], (Project)__Usual.ToObject(a[2]))
		{
		}


		public override string ChildType
		{
			get
			{
				__Array aLevels = (__Array)RT.IVarGet(oProject.ArticleManager, "LevelNames");
				if (RT.ALen(aLevels) > 0)
				{
					// The root's child type is the first level name, lowercased.
					return RT.Lower((string)aLevels.__GetElement(0));
				}

				return "";
			}
		}

		public override bool Save()
		{
			return false;
		}

		public override __Array ContextMenuAIDs
		{
			get
			{
				__Array aItems;

				aItems = new __Array(new __Usual[0]);

				__Array aLevels = (__Array)RT.IVarGet(oProject.ArticleManager, "LevelNames");
				if (RT.ALen(aLevels) > 0)
				{
					// New child
					RT.AAdd(aItems, new __Array(new __Usual[]{1054, Languages.Language.GetLang("LANG_NEW") + " " + RT.Lower((string)aLevels.__GetElement(0)), true}));
				}
				else
				{
					// Whenever the menu is built with no levels defined, it shows a message and
					// returns an empty menu.
					Functions.InformationBox("No levels defined", "System administrator needs to define article levels", null);
				}

				return aItems;
			}
		}

		public override string StrId
		{
			get
			{
				// Must equal the ParentStrId that top-level ArticleLevel nodes return.
				return "ArtcleRootItem";
			}
		}

		public override string Label
		{
			get
			{
				return cName;
			}
		}

		public override bool Load(SQLQuery oQuery)
		{
			bool lReturn;
			lReturn = false;
			return lReturn;
		}
	}
}
