/*
 * Decides whether article a is the direct parent or child of article b, or appears among the ids
 * held in b's child/parent attribute, which the article mapper defines.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using System;
using System.Linq;

namespace Domain.Services {
	public class ArticleChildsService : IArticleChildsService {
		private readonly ArticleMapper mapper;

		public ArticleChildsService(ArticleMapper mapper) {
			this.mapper = mapper;
		}

		public bool IsParentOrDescendant(Article a, Article b) {
			if (b.ParentId == a.Id || b.Id == a.ParentId) {
				return true;
			}

			 // A link that is not direct is answered only from b's loaded id array. If that
			 // attribute is missing, or is not an int array, the method throws instead of
			 // returning false.
			 if (!b.HasAttribute(GetChildParentAttributeDefinition())) {
				throw new InvalidOperationException("Can not use this method unless the child/parent attribute is loaded");
			}
			var childParentIds = b.GetValue(GetChildParentAttributeDefinition()) as int[];
			if (childParentIds == null) {
				throw new InvalidOperationException("Can not get int array value from child/parent attribute");
			}
			return childParentIds.Contains(a.Id);
		}

		public DbAttributeDefinition GetChildParentAttributeDefinition() {
			return mapper.GetParentAndChildIdsAttributeDefinition();
		}
	}
}
