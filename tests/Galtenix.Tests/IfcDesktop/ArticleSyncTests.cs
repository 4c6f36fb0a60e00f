using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Ifc.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Galtenix.Tests.IfcIntegration;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.ConnectionStatus;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Concepts.Model;
using Xunit;

namespace Galtenix.Tests.IfcDesktop
{
    // D30: "synchronize with the model" on the article perspective writes the selected articles' data
    // (the configuration's attributes towards the model) to the model objects they are linked to.
    public class ArticleSyncTests
    {
        private static AttributeConfigurationElement Element(AttributeConfigurationElementDirection direction, string parameter, IAttributeDefinition attribute, string id)
        {
            var element = new AttributeConfigurationElement { Direction = direction, ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon(parameter, parameter, "Data") };
            element.SetGaltenixAttributeDefinition(attribute, parameter, null, id);
            return element;
        }

        [Fact]
        public void Article_sync_writes_the_selected_articles_to_their_linked_model_objects_only()
        {
            var mapper = new ArticleMapper();
            var number = (DbAttributeDefinition)mapper.GetProperty(x => x.Number);
            var name = (DbAttributeDefinition)mapper.GetProperty(x => x.Name);
            var configuration = new RuntimeAttributeConfiguration("Items", new[]
            {
                Element(AttributeConfigurationElementDirection.Key, "Article no", number, "number"),
                Element(AttributeConfigurationElementDirection.ToExternalApplication, "Description", name, "name"),
            });
            // Items as the article list loads them (the two attributes read from the database).
            Article Loaded(int id, string no, string text)
            {
                var article = new Article { Id = id, UserPermission = PermissionLevel.Write };
                article.LoadValue(number, no);
                article.LoadValue(name, text);
                article.IsNew = false;
                return article;
            }
            var chairType = new ModelArticle("t1", "A-1");
            var tableType = new ModelArticle("t2", "A-2");
            var user = new RoomSyncServiceTests.RoomUser(PermissionLevel.Write);
            var registry = new Registry(new ArticleHandler(configuration, user, chairType, tableType));
            var scope = new Mediator("Articles");
            var command = new SynchronizeArticleWithIfcCommand(scope, registry, user, null, null);

            var chair = Loaded(5, "A-1", "Chair");
            var lamp = Loaded(7, "A-9", "Lamp");
            Assert.False(command.CanExecute(null));
            scope.For<Article>().Selection.Set(new List<Article> { chair, lamp });
            Assert.True(command.CanExecute(null));

            command.Execute(null);

            // The chair's type gets its name; the table was not selected, the lamp has no model object.
            Assert.Equal("Chair", chairType.Value("Description"));
            Assert.Null(tableType.Value("Description"));
            Assert.Equal("A-1", chairType.Value("Article no"));
        }

        // Test input: an item type in the model (its parameters by name).
        private class ModelArticle : IExternalArticle
        {
            private readonly Dictionary<string, object> parameters;
            public ModelArticle(string id, string number) { Id = id; parameters = new Dictionary<string, object> { ["Article no"] = number, ["Description"] = null }; }
            public string Id { get; }
            public string Label => Id;
            public bool IsKeyParamDefined => true;
            public bool IsEditable => true;
            public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition) => new ElementValue(parameters.TryGetValue(fromDefinition.StringId, out var v) ? v : null);
            public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType) => GetElementValue(fromDefinition);
            public bool ElementHasParam(IExternalAttributeDefinition definition) => parameters.ContainsKey(definition.StringId);
            public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
            {
                parameters[toDefinition.StringId] = value.Value;
                return true;
            }
            public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true) => true;
            public object Value(string parameter) => parameters[parameter];
        }

        // Test input: the model's item handler; it pairs items and types with the program's matcher.
        private class ArticleHandler : IExternalObjectHandler<Article, IExternalArticle>
        {
            private readonly IUserPermission user;
            private readonly IExternalArticle[] types;
            public ArticleHandler(IAttributeConfiguration configuration, IUserPermission user, params IExternalArticle[] types) { AttributeConfiguration = configuration; this.user = user; this.types = types; }
            public IAttributeConfiguration AttributeConfiguration { get; }
            public IExternalAttributeManager ExternalAttributeManager => null;
            public void OnDataSourceChanged() { }
            public SyncMatchResult<IExternalArticle, Article> GetMatchResult(IEnumerable<Article> items) => GetMatchResult(items, types);
            public SyncMatchResult<IExternalArticle, Article> GetMatchResult(IEnumerable<Article> items, IEnumerable<IExternalArticle> externalItems) =>
                new Integration.Desktop.SyncManager<IExternalArticle, Article>(AttributeConfiguration, user, null, null).Match(items, externalItems);
            public IEnumerable<IExternalArticle> GetExternalItems() => types;
        }

        // Test input: a connected model file as the registry hands it out.
        private class Registry : IExternalDataSourceRegistry, IExternalDataSource
        {
            private readonly ArticleHandler handler;
            public Registry(ArticleHandler handler) { this.handler = handler; }
            public WeakEvent ConnectionChanged { get; set; } = new WeakEvent();
            WeakEvent<IExternalDataSource> IExternalDataSource.ConnectionChanged { get; set; }
            public bool IsConnected => true;
            public string Name => "IFC";
            public IExternalDataSource GetCurrent() => this;
            public IEnumerable<IExternalDataSource> GetAvailableDataSources() => new IExternalDataSource[] { this };
            public IExternalObjectHandler<TItem, TExternalItem> GetObjectHandler<TItem, TExternalItem>() where TExternalItem : class, IExternalItem where TItem : DbParametricItem =>
                (IExternalObjectHandler<TItem, TExternalItem>)(object)handler;
        }
    }
}
