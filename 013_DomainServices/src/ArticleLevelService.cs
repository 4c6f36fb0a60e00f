/*
 * Answers level ancestry questions from the article_func_structure_tree_helper table, and calls
 * the database function renumber_articles for a level.
 */
using Infrastructure.Data;

namespace Domain.Services {
	public class ArticleLevelService {
		private readonly ISqlExecuter executer;

		public ArticleLevelService(ISqlExecuter executer) {
			this.executer = executer;
		}

		public bool IsLevelChildOf(ArticleLevel parent, ArticleLevel child) {
			return IsLevelChildOf(parent.Id, child.Id);
		}

		/// <summary>
		/// Counts helper rows pairing the two ids, so any count above zero means the child relation
		/// exists.
		/// </summary>
		public bool IsLevelChildOf(int parentId, int childId) {
			return executer.ExecuteScalar<int>("SELECT COUNT(*) FROM article_func_structure_tree_helper WHERE parent_id=:parentId AND child_id=:childId",
				new ParamDictionary { { "parentId", parentId }, { "childId", childId } }) > 0;
		}

		public bool RenumberArticles(ArticleLevel level) {
			return executer.ExecuteNonQuery("SELECT renumber_articles(:level_id)", new ParamDictionary { { "level_id", level.Id } });
		}
	}
}
