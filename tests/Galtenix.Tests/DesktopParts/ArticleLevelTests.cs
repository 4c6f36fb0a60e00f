/*
 * Checks that ArticleLevelInheritedPropertiesManager caches the sub categories an item inherits
 * from its item levels. It rereads them only after an item level edit is announced on its
 * mediator. Chairs sits under Furniture, and at first only Furniture is mapped, to Legs, so a
 * chair inherits Legs.
 */
using System.Linq;
using Desktop.Articles;
using Domain;
using Desktop.Common;
using Domain.Services;
using Domain.Services.ViewFilters;
using Ninject;
using Frontend.Infrastructure.Notification;
using Galtenix.Tests.Domain;
using Infrastructure.ORM;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    public class ArticleLevelTests
    {
        // What an item inherits from its item level is read once and kept; an item level edited
        // in the perspective makes the next lookup read the levels again.
        [Fact]
        public void An_edited_item_level_gives_its_items_what_it_names_now()
        {
            using (var kernel = new DomainServiceKernel())
            {
                var furniture = kernel.Save(new ArticleLevel { Number = "1", Name = "Furniture" });
                var chairs = kernel.Save(new ArticleLevel { Number = "1", Name = "Chairs", ParentId = furniture.Id });
                kernel.Run("INSERT INTO article_sub_category (id, name) VALUES (1, 'Legs'), (2, 'Cushions');" +
                           $"INSERT INTO article_func_structure_article_sub_category_map VALUES ({furniture.Id}, 1)");
                // Binds IItemCache to a singleton ItemsCache before the services below are
                // resolved.
                kernel.Kernel.Bind<IItemCache>().ToMethod(c => new ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();
                var scope = new Mediator("Articles");
                var manager = new ArticleLevelInheritedPropertiesManager(scope, kernel.Get<ArticleViewFilterService>(), kernel.Get<SubArticleCategoryService>());
                var chair = new Article { ArticleLevelId = chairs.Id };

                Assert.Equal(new[] { "Legs" }, manager.GetSubArticleCategories(chair).Select(c => c.Name));

                // Mapping Cushions to Chairs directly in the database does not show yet, because
                // the second lookup still answers from the cached result.
                kernel.Run($"INSERT INTO article_func_structure_article_sub_category_map VALUES ({chairs.Id}, 2)");
                Assert.Equal(new[] { "Legs" }, manager.GetSubArticleCategories(chair).Select(c => c.Name));

                // Firing the edit for Chairs on the mediator the manager was given makes the next
                // lookup reread the levels. The result is Cushions alone, so the level's own
                // mapping replaces Furniture's Legs rather than adding to it.
                scope.For<ArticleLevel>().Edit.FireAfter(chairs);
                Assert.Equal(new[] { "Cushions" }, manager.GetSubArticleCategories(chair).Select(c => c.Name));
            }
        }
    }
}
