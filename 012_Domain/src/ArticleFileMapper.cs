/*
 * Maps article files onto the article_file relation. The user's permission and the hidden-article
 * count are two fields of the same per-file database function. Classifications and articles are
 * linked through map tables keyed by fileid.
 */
using System;
using System.Globalization;

namespace Domain
{
	public class ArticleFileMapper : FileMapper<ArticleFile>
	{
		public ArticleFileMapper() : base("article_file")
		{
			SelectAttribute("user_permission", f => String.Format(CultureInfo.InvariantCulture, "(get_article_file_user_permission({0}.fileid)).max_permission", f))
				.BindTo((ArticleFile f) => f.UserPermission);

			SelectAttribute("hidden_article_count", f => String.Format(CultureInfo.InvariantCulture, "(get_article_file_user_permission({0}.fileid)).count_hidden", f))
				.BindTo((ArticleFile f) => f.HiddenArticleCount);

			HasMany(x => x.Classifications).Through("article_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
			HasMany(x => x.Articles).Through("article_file_map").ParentKey("fileid").ChildKey("article_id");
		}
	}
}
