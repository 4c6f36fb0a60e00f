using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Ifc.Commands;
using Domain;
using Frontend.Infrastructure.Notification;
using Galtenix.Tests.IfcIntegration;
using Galtenix.Tests.Ifc;
using Galtenix.Tests.Domain;
using Infrastructure.Data;
using Infrastructure.ORM.Persistence;
using Integration.Ifc;
using Integration.Ifc.Articles;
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
    // "Synchronize with the model" on the article perspective brings the selected items in step with
    // the model objects they are linked to: a small IFC model (the Ifc tests' table store) read by 049's
    // item handler as the registry hands it out, the items saved in PostgreSQL.
    public class ArticleSyncTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own kernel, and Dispose
        /// releases it.
        /// </summary>
        private readonly DomainServiceKernel domain = new DomainServiceKernel();
        /// <summary>
        /// The cast fails with InvalidCastException if the manager hands out another mapper type;
        /// GetProperty in Element needs the typed mapper.
        /// </summary>
        private readonly DbItemMapper<Article> mapper = (DbItemMapper<Article>)DbItemMapperManager.GetInstance<Article>();

        public void Dispose() => domain.Dispose();

        private AttributeConfigurationElement Element(AttributeConfigurationElementDirection direction, string key, System.Linq.Expressions.Expression<Func<Article, object>> property)
        {
            // The key is passed as both the first and the second argument of the external
            // definition.
            var element = new AttributeConfigurationElement { Direction = direction, ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon(key, key, "Attributes") };
            var definition = mapper.GetProperty(property);
            // Links the Article property that the expression selects to this element, under the
            // definition's own StringId.
            element.SetGaltenixAttributeDefinition(definition, key, null, definition.StringId);
            return element;
        }

        private Article Stored(string bimId, string name)
        {
            var article = new Article { BimId = bimId, Name = name };
            // Asserting the save makes a failed insert stop the test here; Name later looks the
            // row up by this article's Id.
            Assert.True(domain.Get<IDbItemPersister<Article>>().Save(article));
            return article;
        }

        [Fact]
        public void Article_sync_gives_the_selected_linked_items_the_models_values()
        {
            // Tag is the Key entry that matches model objects to articles through BimId;
            // Description flows one way, ToGaltenix, into Name.
            var configuration = new RuntimeAttributeConfiguration("Items", new[]
            {
                Element(AttributeConfigurationElementDirection.Key, IfcConfigKey.ToKey("Tag"), x => x.BimId),
                Element(AttributeConfigurationElementDirection.ToGaltenix, IfcConfigKey.ToKey("Description"), x => x.Name),
            });
            // Two chairs and a table in the model, keyed by their tag.
            var model = new TableStore();
            // Objects 1 and 2 share tag A-1 and the same description, so the chair matches two
            // objects that agree; no object carries A-9.
            Furniture(model, 1, "A-1", "Visitor chair"); Furniture(model, 2, "A-1", "Visitor chair"); Furniture(model, 3, "A-2", "Desk");
            var user = new RoomSyncServiceTests.RoomUser(PermissionLevel.Write);
            // Failures rethrows every reported error, so any handler failure fails the test; the
            // factory returns the same store each time it is called.
            var handler = new IfcArticleHandler(new Failures(), new ElementBased(configuration), user, domain.Get<ISqlExecuter>(), new IfcCreateArticleGroups(), null, () => model);
            var scope = new Mediator("Articles");
            var command = new SynchronizeArticleWithIfcCommand(scope, new Registry(handler), user, domain.Get<ISqlExecuter>(), null);

            var chair = Stored("A-1", "Chair");
            var table = Stored("A-2", "Table");
            var lamp = Stored("A-9", "Lamp");
            // With an empty selection the command cannot run; selecting two articles on the same
            // scope enables it.
            Assert.False(command.CanExecute(null));
            scope.For<Article>().Selection.Set(new List<Article> { chair, lamp });
            Assert.True(command.CanExecute(null));

            command.Execute(null);

            // The chair takes its objects' description; the table (not selected) and the lamp (not modelled) keep theirs.
            Assert.Equal("Visitor chair", Name(chair));
            Assert.Equal("Table", Name(table));
            Assert.Equal("Lamp", Name(lamp));
        }

        /// <summary>
        /// The Id is put into the SQL text, so this only reads the row the save created.
        /// </summary>
        private object Name(Article article) => domain.Scalar($"SELECT name FROM article WHERE article_id = {article.Id}");

        private static void Furniture(TableStore model, long id, string tag, string description)
        {
            // Every attribute column of the class, as the store's rows hold them.
            var values = new Dictionary<string, object> { ["GlobalId"] = "furniture" + id, ["Name"] = "Furniture", ["Tag"] = tag, ["Description"] = description };
            // The column list is the class's public properties minus those declared on Instance; a
            // property missing from the dictionary gets null.
            model.Add(id, "IfcFurnishingElement", typeof(global::Ifc.Base.IfcClasses.IfcFurnishingElement).GetProperties().Where(p => p.DeclaringType != typeof(global::Ifc.Base.Instance))
                .Select(p => (p.Name, values.TryGetValue(p.Name, out var value) ? value : null)).ToArray());
        }

        private sealed class Failures : IExternalDataSourceExceptionHandler
        {
            /// <summary>
            /// It never returns a value, so no exception can be reported as handled.
            /// </summary>
            public bool HandleException(Exception exception) => throw exception;
        }

        // Test input: the item configuration, reading items from the elements (not from their types).
        private sealed class ElementBased : IHaveArticleConfiguration
        {
            public ElementBased(IAttributeConfiguration configuration) => Configuration = configuration;
            public bool IsTypeBased => false;
            public IAttributeConfiguration Configuration { get; }
        }

        // Test input: a connected model file as the registry hands it out.
        private class Registry : IExternalDataSourceRegistry, IExternalDataSource
        {
            private readonly IfcArticleHandler handler;
            public Registry(IfcArticleHandler handler) { this.handler = handler; }
            public WeakEvent ConnectionChanged { get; set; } = new WeakEvent();
            /// <summary>
            /// This explicit implementation is a separate property from the public one above, and
            /// it starts out null.
            /// </summary>
            WeakEvent<IExternalDataSource> IExternalDataSource.ConnectionChanged { get; set; }
            public bool IsConnected => true;
            public string Name => "IFC";
            public IExternalDataSource GetCurrent() => this;
            public IEnumerable<IExternalDataSource> GetAvailableDataSources() => new IExternalDataSource[] { this };
            /// <summary>
            /// The handler is cast through object for any type pair, so a request for types it does
            /// not implement throws InvalidCastException.
            /// </summary>
            public IExternalObjectHandler<TItem, TExternalItem> GetObjectHandler<TItem, TExternalItem>() where TExternalItem : class, IExternalItem where TItem : DbParametricItem =>
                (IExternalObjectHandler<TItem, TExternalItem>)(object)handler;
        }
    }
}
