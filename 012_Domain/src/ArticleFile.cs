/*
 * A file linked to articles, whose read and edit rights come from the permission value and
 * hidden-article count that its mapper loads for the current user.
 */
using System.Collections.Generic;

namespace Domain
{
	public class ArticleFile : File, ISupportFileFor<ArticleFile, Article>
	{
		public ArticleFile()
		{
			Articles = new List<Article>();
		}

		public IList<Article> Articles { get; set; }
		public PermissionLevel UserPermission { get; set; }
		public int HiddenArticleCount { get; set; }

		public override bool CanBeRead(IUserPermission user)
		{
			return UserPermission.HasReadPermission();
		}

		protected override bool OnIsReadOnly(IUserPermission user)
		{
			return HiddenArticleCount > 0 || UserPermission >= PermissionLevel.Modify;
		}
	}
}
