/*
 * Represents an article used as a sub-article of a parent article, with its quantity and a
 * quantity-calculate flag. The link is stored in article_sub_article, keyed by parent_id and
 * sub_id. Save picks one of insert, delete or update from lNew, lDeleted and lHasChanged.
 * UpdateArticle repoints the stored link to another article.
 */
using System.Runtime.InteropServices;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;


namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class SubArticleOccurrence : ArticleOccurrence {

		/// <summary>
		/// Written as quantity_calculate by Save. The setter marks the occurrence changed only when
		/// the value differs.
		/// </summary>
		protected bool lQuantityCalculate = false;
		protected string cQuantityCalculate = "";
		public SubArticleOccurrence(DBItem oItem, Article oOccursIn, Domain.EquipmentListType oListType,
			Project oProject)
		: base(oItem, oOccursIn, oListType, oProject) {
		}

		/// <summary>
		/// Sets sub_id to oArticle.ID on the link row from ParentArticle to the current Article.
		/// Only the database row changes, not this object's Article.
		/// </summary>
		public virtual bool UpdateArticle(Article oArticle) {
			bool RETURN;
			var oQuery = new SQLQuery(oItem.Project.Connection, "UPDATE article_sub_article SET sub_id = ? WHERE parent_id = " +
				"? AND sub_id = ?", new __Array(new __Usual[] { oArticle.ID, ParentArticle.ID, Article.ID }), false);
			if (!oQuery.Success) {
				oQuery.Close();
				RETURN = false;
			} else {
				oQuery.Close();
				RETURN = true;
			}
			return RETURN;
		}

		public virtual Article ParentArticle {
			get {
				Article RETURN;
				// The parent is the article this occurrence occurs in, as passed to the
				// constructor.
				RETURN = (Article)(object)oOccursIn;
				return RETURN;
			}
		}

		public virtual bool QuantityCalculate {
			get {
				bool RETURN;
				RETURN = lQuantityCalculate;
				return RETURN;
			}
			set {
				// Assigning the current value does nothing, so Save issues no update for it.
				if (((value == lQuantityCalculate ? 1 : 0) ^ 1) != 0) {
					lQuantityCalculate = value;
					lHasChanged = true;
				}
			}
		}

		public virtual string QuantityCalculateString {
			get {
				string RETURN;
				if (lQuantityCalculate) {
					// A localized yes or no label for display, looked up through Languages.
					RETURN = Languages.Language.GetLang("LANG_YES");
				} else {
					RETURN = Languages.Language.GetLang("LANG_ANSWER_NO");
				}
				return RETURN;
			}
		}

		public override bool Save() {
			SQLQuery oQuery;
			// Checked in order: insert for new items, otherwise delete, otherwise update if
			// changed. Nothing runs when no flag is set.
			if (lNew) {
				oQuery = new SQLQuery(oItem.Project.Connection, "INSERT INTO article_sub_article(parent_id, sub_id, quantity," +
					" quantity_calculate) VALUES (?,?,?,?)", new __Array(new __Usual[] { ParentArticle.ID, Article.ID, nQuantity, lQuantityCalculate }), false);
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			} else
				if (lDeleted) {
					oQuery = new SQLQuery(oItem.Project.Connection, "DELETE FROM article_sub_article WHERE parent_id=? AND sub_id=?", new __Array(new __Usual[] { ParentArticle.ID, Article.ID, lQuantityCalculate }),
						false);
					if (!oQuery.Success) {
						oQuery.Close();
						return false;
					}
					oQuery.Close();
				} else
					if (lHasChanged) {
						oQuery = new SQLQuery(oItem.Project.Connection, "UPDATE article_sub_article SET quantity=?, quantity_calculate=?" +
							" WHERE parent_id=? AND sub_id=?", new __Array(new __Usual[] { nQuantity, lQuantityCalculate, ParentArticle.ID, Article.ID }), false);
						if (!oQuery.Success) {
							oQuery.Close();
							return false;
						}
						oQuery.Close();
					}
			// Runs only when the statement succeeded or none was needed. A failed Save keeps the
			// flags for a retry.
			lNew = false;
			lHasChanged = false;
			return true;
		}

		public override bool Load(SQLQuery oQuery) {
			bool RETURN;
			RETURN = false;
			return RETURN;
		}




	}



}
