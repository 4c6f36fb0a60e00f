/*
 * Finds articles flagged to be modeled that have occurrences yet no matching Revit element type,
 * shows how many occurrences each has, and deletes those occurrences on confirmation. An optional
 * model name filter narrows both the article search and the deleted occurrences to one model.
 * Articles are loaded from the database, reduced to those the user may modify, and matched against
 * the Revit types; the unmatched ones drive one grouped count query for the dialog and one delete
 * with the same FROM and WHERE parts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Domain;
using Frontend.WPF.Services;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Integration.Components.Loading;
using Integration.Concepts;
using Languages;
using Torvoza.Galtenix.Addins.Repositories;
using Torvoza.Galtenix.Revit.Classes;
using Torvoza.Galtenix.Revit.Classes.AttributeDefinitionSyncing;
using Torvoza.Galtenix.Revit.RevitServices;
using Torvoza.Galtenix.Revit.Views;

namespace Torvoza.Galtenix.Revit.ExternalCommands
{
    using Language = Languages.Language;
    public class RemoveUnmatchedOccurrences
    {
        private readonly IModelNameFilter modelNameFilterFactory;
        private readonly IDbItemBuilder<Article> articleBuilder;
        private readonly IItemPropertyMapper<Occurrence> mapper;
        private readonly IAttributeConfigurationProvider configs;
        private readonly ISqlExecuter executer;
        private readonly IMessageBoxService messageBox;
        private readonly ExternalArticleProvider externalArticleProvider;

        public RemoveUnmatchedOccurrences
        (
            IModelNameFilter modelNameFilterFactory,
            IDbItemBuilder<Article> articleBuilder,
            IItemPropertyMapper<Occurrence> mapper,
            IAttributeConfigurationProvider configs,
            ISqlExecuter executer,
            IMessageBoxService messageBox,
            ExternalArticleProvider externalArticleProvider
        )
        {
            this.modelNameFilterFactory = modelNameFilterFactory;
            this.articleBuilder = articleBuilder;
            this.mapper = mapper;
            this.configs = configs;
            this.executer = executer;
            this.messageBox = messageBox;
            this.externalArticleProvider = externalArticleProvider;
        }

        public void Execute()
        {
            // Without a model filter DbFilter.Empty is used, so articles and occurrences across
            // all models are taken.
            var modelFilterResult = modelNameFilterFactory.CreateModelNameFilter(false);
            var modelFilter = modelFilterResult.HasValue ? modelFilterResult.Value.ModelFilter : DbFilter.Empty;

            // Keeps only articles with at least one occurrence passing the model filter and whose
            // ToBeModeled flag is true.
            var filter = DbFilter.For<Article>(x =>
                x.WhereExists<Occurrence>(modelFilter)
                .And(a => a.ToBeModeled)
                .IsTrue());

            var articles = articleBuilder.GetItems
            (
                configs.ArticleConfiguration.AllGaltenixDbAttributes.OfType<DbAttributeDefinition>(),
                filter
            );

            //get only articles accessbile to user
            articles = articles.Where(a => a.UserPermission <= PermissionLevel.Modify).ToList();

            // The Revit side of the match: every element type that the external provider returns.
            var revitArticles = externalArticleProvider.GetAll();
            IMatcher<RevitElementType, Article> syncManager = new RevitElementTypeSyncManager(this.configs.ArticleConfiguration);
            // OnlyGaltenix holds the database articles that found no matching Revit element type.
            var syncMatchResult = syncManager.Match(articles, revitArticles, false);

            var unlinked = syncMatchResult.OnlyGaltenix;

            // Nothing is unmatched, so the user is told there is nothing to purge and no query
            // runs.
            if (unlinked.Count == 0)
            {
                messageBox.Inform(Language.GetLang("LANG_PURGE_NOTHING"), Language.GetLang("LANG_PURGE_OCCURRENCES_TOOLTIP"));
                return;
            }

            // Restricts occurrences to the unmatched articles and, when present, to the chosen
            // model.
            var occurrenceFilter = DbFilter.For<Occurrence>(x => x
                .Where(o => o.Article)
                .In(unlinked))
                .And(modelFilter);

            var occurrenceAttributes = new List<DbAttributeDefinition>();
            occurrenceAttributes.Add(mapper.GetProperty(o => o.Article.Name) as DbAttributeDefinition);
            occurrenceAttributes.Add(mapper.GetProperty(o => o.Article.Number) as DbAttributeDefinition);
            occurrenceAttributes.Add(mapper.GetProperty(o => o.Article.BimId) as DbAttributeDefinition);
            var parameters = new Dictionary<string, object>();

            // The model attribute is added after the three article columns so the query builder
            // can reference it, while the SELECT below takes only the first three.
            if (modelFilterResult.HasValue)
            {
                occurrenceAttributes.Add(modelFilterResult.Value.DbAttributeDefinition);
            }

            var occMapper = new OccurrenceMapper();
            // The same parameters dictionary given to the builder is reused for both the count and
            // the delete, so the two statements bind the same values.
            var queryBuilder = new QueryBuilder
            (
                occurrenceAttributes,
                occurrenceFilter,
                " FROM " + occMapper.ReadRelationName + " " + occMapper.RelationName,
                String.Empty,
                parameters
            );

            // Groups by the three article columns to get one row per article with its occurrence
            // count, e.g. two articles with 5 and 12 occurrences give two rows.
            var result = executer.ExecuteQuery(
                    "SELECT " + String.Join(",", occurrenceAttributes.Take(3).Select(d => d.SelectAttrib))
                    + ", count(*) as occ_count "
                    + queryBuilder.FromPart + " " + queryBuilder.WherePart
                    + " GROUP BY 1,2,3",
                    parameters);

            // The articles may have no occurrences within the filter, in which case the same
            // nothing-to-purge notice is shown.
            if (result.RowCount == 0)
            {
                messageBox.Inform(Language.GetLang("LANG_PURGE_NOTHING"), Language.GetLang("LANG_PURGE_OCCURRENCES_TOOLTIP"));
                return;
            }

            var dataList = new System.Collections.ArrayList();

            string message;

            // With a model filter the message names the model; otherwise a general warning is
            // followed by a line ending in a colon before the list.
            if (modelFilterResult.HasValue)
            {
                message = Language.GetLang("LANG_PURGE_OCCURRENCES_NOT_IN_MODEL2", modelFilterResult.Value.ModelName);
            }
            else
            {
                message = Language.GetLang("LANG_PURGE_WARNING");
                message += "\n" + Language.GetLang("LANG_PURGE_OCCURRENCES_NOT_IN_MODEL") + ":";
            }

            // Rows are read by the column names article_func_no, name and occ_count, so the
            // selected attributes must yield those aliases.
            foreach (DataRow row in result)
            {
                dataList.Add(new
                {
                    Attribute = $"{row["article_func_no"]} {row["name"]}",
                    Count = $"{row["occ_count"]} occurrences"
                });
            }

            var vm = new
            {
                Title = Language.GetLang("LANG_PURGE_OCCURRENCES_TOOLTIP"),
                Message = message,
                List = dataList,
                ArticleColumnTitle = Language.GetLang("LANG_ARTICLE"),
                OccurrencesColumnTitle = "# " + Language.GetLang("LANG_OCCURRENCES"),
            };

            // Only an explicit true from the dialog deletes; false or null leaves the data
            // untouched.
            var dialogResult = messageBox.ShowDialog(new ListResultDialog() { DataContext = vm });
            if (dialogResult == true)
            {
                // Deletes each individual occurrence matched by the same FROM and WHERE parts used
                // for the counts shown.
                var rowsAffected = executer.ExecuteNonQuery(
                    @"DELETE FROM occurrence WHERE occurrence_id IN (SELECT occurrence.occurrence_id " + queryBuilder.FromPart + " " + queryBuilder.WherePart + ")", parameters);
            }
        }
    }
}
