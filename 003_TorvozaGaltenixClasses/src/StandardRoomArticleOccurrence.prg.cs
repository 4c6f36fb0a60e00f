/*
 * Holds one quantity of an article in a room and writes it to article_std_room_quantity. Save
 * turns the lNew, lDeleted and lHasChanged flags into a single insert, delete or update.
 * GetSubOrderString builds a sort key from the article number and ID, prefixing it with the key of
 * a matching element of a given array.
 */
using System.Runtime.InteropServices;
using Vo.Library;
using Vulcan;
using Vulcan.Internal;
using Vulcan.VO;


namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public class StandardRoomArticleOccurrence : AbstractRoomArticleOccurrence {

		public StandardRoomArticleOccurrence(DBItem oItem, DBItem oOccursIn, Domain.EquipmentListType oListType, Project oProject)
		: base(oItem, oOccursIn, oListType, oProject) {
		}

		/// <summary>
		/// Builds the trimmed ArticleNumber followed by nID, plus "#" and cInput when cInput is not
		/// empty. For a sub-article, it passes that string to the first element of a whose ID
		/// equals nID and whose SubArticle is false. Example: this occurrence has number "A1" and
		/// ID 7, and the match has "P" and ID 7; the result is "P7#A17".
		/// </summary>
		public virtual string GetSubOrderString(string cInput, __Array a) {
			var oBlock = new ParentArticleBlock();
			oBlock.pid = nID;
			var csub = (__Usual)(VulcanRTFuncs.Functions.AllTrim(ArticleNumber) + nID.ToString());
			if ((VulcanRTFuncs.Functions.Empty((__Usual)cInput) ? 0 : 1) != 0)
				csub += (__Usual)("#" + cInput);
			if (SubArticle) {
				int nPos;
				// AScan returns the 1-based position of the first element for which the block is
				// true, or 0 when none is.
				nPos = checked((int)VulcanRTFuncs.Functions.AScan((__Usual)a, (__Usual)(Codeblock)oBlock));
				if (nPos > 0) {
					StandardRoomArticleOccurrence oParent;
					oParent = (StandardRoomArticleOccurrence)__Usual.ToObject(a.__GetElement(nPos - 1));
					return oParent.GetSubOrderString((string)csub, a);
				}
			}
			return (string)csub;
		}

		public override bool Save() {
			SQLQuery oQuery;
			// The flags are tested in order, so a new item is inserted even if lDeleted is set,
			// and only one statement runs per call.
			if (lNew) {
				// A new row takes its quantity_id from the sequence before the insert, and that ID
				// is stored in nID.
				oQuery = new SQLQuery(oItem.Project.Connection, "SELECT nextval(?)", new __Array(new __Usual[] { "article_room_quantity_seq" }));
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				nID = (int)global::Library.Functions.FromDBToInt(oQuery.FieldGet(1));
				oQuery.Close();
				oQuery = new SQLQuery(oItem.Project.Connection, "INSERT INTO article_std_room_quantity (quantity_id, room_id, " +
					"article_id, quantity, comment, owner, priority, equipment_list_type_id, category_id) VALUES (?,?,?,?,?,?,?,?,?)",
					new __Array(new __Usual[] { nID, oOccursIn.ID, Article.ID, nQuantity, cComment, cOwner, cPriority, oListType.Id, nEquipmentListCategoryId }), new __Array(new __Usual[] { false,
					false, false, false, true, true, false, false, true }));
				if (!oQuery.Success) {
					oQuery.Close();
					return false;
				}
				oQuery.Close();
			} else
				if (lDeleted) {
					oQuery = new SQLQuery(oItem.Project.Connection, "DELETE FROM article_std_room_quantity WHERE quantity_id=?", new __Array(new __Usual[] { nID }));
					if (!oQuery.Success) {
						oQuery.Close();
						return false;
					}
					oQuery.Close();
				} else
					if (lHasChanged) {
						oQuery = new SQLQuery(oItem.Project.Connection, "UPDATE article_std_room_quantity SET article_id=?, quantity=?, " +
							"comment=?, owner=?, priority=?, category_id=? WHERE quantity_id=?", new __Array(new __Usual[] { Article.ID, nQuantity, cComment, cOwner, cPriority, nEquipmentListCategoryId, nID }), new __Array(new __Usual[] { false,
							false, true, true, true, true, false }));
						if (!oQuery.Success) {
							oQuery.Close();
							return false;
						}
						oQuery.Close();
					}
			// Reached only on success. On failure the flags stay as they were, so a later Save
			// repeats the same statement. lDeleted is not cleared.
			lNew = false;
			lHasChanged = false;
			return true;
		}

		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		private sealed class ParentArticleBlock : Codeblock {

			public int pid;

			public ParentArticleBlock()
			: base(1) {
			}

			public override __Usual Eval(params __Usual[] aArgs) {
				__Usual oCandidate = Codeblock._BlockArg(aArgs, 0);
				// Late-bound reads of ID and SubArticle, so every element of the searched array
				// must expose both.
				return (__Usual)(VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCandidate), "ID") == (__Usual)pid &&
					!VulcanRTFuncs.Functions.IVarGet(__Usual.ToObject(oCandidate), "SubArticle"));
			}

		}


	}



}
