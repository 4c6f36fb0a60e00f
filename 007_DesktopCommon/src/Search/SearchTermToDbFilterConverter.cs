/*
 * Builds a database filter that matches a free-text search term against text columns of a given
 * entity type. The generic entry point dispatches on its type argument through a type switch to
 * one private builder for each supported entity. Each builder ORs a contains test over two or
 * three fields, and any other type gets a filter that matches nothing.
 */
namespace Desktop.Common.Search
{
    using System;
    using System.Linq.Expressions;
    using Domain;
    using Infrastructure.Helpers;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Filter;

    public class SearchTermToDbFilterConverter : ISearchTermToDbFilterConverter
    {
        public DbFilter CreateDefaultSearchFilterFor<TEntity>(string searchTerm) where TEntity : DbParametricItem, new()
        {
            // Starts as the no-match filter so the result is defined even if no case runs; the
            // default case sets the same value.
            var resultFilter = DbFilter.NoMatch;

            // The case is chosen from typeof(TEntity): for Room, the room builder runs, and its
            // filter replaces the no-match value.
            new SimpleTypeSwitch()
                .Case<Article>(() => resultFilter = CreateArticleDbFilterForSearch(searchTerm))
                .Case<ArticleLevel>(() => resultFilter = CreateArticleLevelDbFilterForSearch(searchTerm))
                .Case<Room>(() => resultFilter = CreateRoomDbFilterForSearch(searchTerm))
                .Case<RoomLevel>(() => resultFilter = CreateRoomLevelDbFilterForSearch(searchTerm))
                .Case<ClassificationEntry>(() => resultFilter = CreateClassificationEntryDbFilterForSearch(searchTerm))
                .CaseDefault(() => resultFilter = DbFilter.NoMatch)
                .Switch(typeof(TEntity));

            return resultFilter;
        }

        /// <summary>
        /// An entry matches when either its Code or its Name contains the term.
        /// </summary>
        private static DbFilter CreateClassificationEntryDbFilterForSearch(string searchTerm)
        {
            return
                DbFilter.For<ClassificationEntry>(
                    f =>
                        f.Where(entry => entry.Code).Contains(searchTerm)
                            .Or(entry => entry.Name)
                            .Contains(searchTerm));
        }

        private static DbFilter CreateArticleLevelDbFilterForSearch(string searchTerm)
        {
            return DbFilter.For<ArticleLevel>(
                    fb => fb.Where(al => al.Name).Contains(searchTerm)
                        .Or(al => al.Number)
                        .Contains(searchTerm));
        }

        /// <summary>
        /// Articles also match on BimId, so a term found only in that field still finds the
        /// article.
        /// </summary>
        private static DbFilter CreateArticleDbFilterForSearch(string searchTerm)
        {
            return DbFilter.For<Article>(
                    fb => fb.Where(a => a.Name).Contains(searchTerm)
                        .Or(a => a.Number)
                        .Contains(searchTerm)
                        .Or(a => a.BimId)
                        .Contains(searchTerm));
        }

        private static DbFilter CreateRoomLevelDbFilterForSearch(string searchTerm)
        {
            return DbFilter.For<RoomLevel>(
                    fb => fb.Where(rl => rl.Name).Contains(searchTerm)
                        .Or(rl => rl.Number)
                        .Contains(searchTerm));
        }

        /// <summary>
        /// Rooms also match on RoomFunctionNumber, besides name and number.
        /// </summary>
        private static DbFilter CreateRoomDbFilterForSearch(string searchTerm)
        {
            return DbFilter.For<Room>(
                    fb => fb.Where(r => r.Name).Contains(searchTerm)
                        .Or(r => r.Number)
                        .Contains(searchTerm)
                        .Or(r => r.RoomFunctionNumber)
                        .Contains(searchTerm));
        }
    }
}
