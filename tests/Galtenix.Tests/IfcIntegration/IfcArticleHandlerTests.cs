/*
 * Feeds the item handler a TableStore of flow terminals and a few items saved through the domain
 * kernel, then checks how they are matched. The configuration keys items on BimId against the
 * model's Name and reads Description into Note. The first test shows grouping by key: two
 * terminals named OUT-1 become one linked model entry with two objects, LMP-1 stays on the model
 * side, and the Fan item stays on the register side. The second test gives the handler a store
 * factory that throws until a flag is cleared. It shows that the failure is reported and that the
 * model is read again on the next call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Ifc;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Integration.Concepts;
using Integration.Concepts.Configurations;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Articles;
using Integration.Ifc;
using Integration.Ifc.Articles;
using Integration.Ifc.Model;
using Xunit;

namespace Galtenix.Tests.IfcIntegration
{
    // Model sync for items: the elements of an open model (the Ifc tests' table store) read by 049's
    // article handler as one item per key value, matched to the register's items on the configured
    // key and synced into them; the items saved in PostgreSQL.
    public class IfcArticleHandlerTests : IDisposable
    {
        private readonly DomainServiceKernel domain = new DomainServiceKernel();
        /// <summary>
        /// Resolves article properties from lambdas for the configuration elements.
        /// </summary>
        private readonly DbItemMapper<Article> mapper = (DbItemMapper<Article>)DbItemMapperManager.GetInstance<Article>();
        private readonly TableStore model = new TableStore();
        private readonly IAttributeConfiguration configuration;

        public IfcArticleHandlerTests()
        {
            // The key element matches the model's Name to the item's BimId; the second element
            // copies Description into Note, toward the register item.
            configuration = new RuntimeAttributeConfiguration("Items", new[]
            {
                Element(AttributeConfigurationElementDirection.Key, IfcConfigKey.ToKey("Name"), x => x.BimId),
                Element(AttributeConfigurationElementDirection.ToGaltenix, IfcConfigKey.ToKey("Description"), x => x.Note),
            });
        }

        public void Dispose() => domain.Dispose();

        private Article Save(Article item)
        {
            // Fails the test unless the persister reports that the save succeeded.
            Assert.True(domain.Get<IDbItemPersister<Article>>().Save(item));
            return item;
        }

        private AttributeConfigurationElement Element(AttributeConfigurationElementDirection direction, string key, System.Linq.Expressions.Expression<Func<Article, object>> property)
        {
            // The key string serves as both of the first two arguments of the external definition,
            // under the "Attributes" group.
            var element = new AttributeConfigurationElement { Direction = direction, ExternalAttributeDefinition = new ExternalAttributeDefinitionCommon(key, key, "Attributes") };
            // The article property chosen by the lambda is tied to the element under the same key
            // and its own StringId.
            var definition = mapper.GetProperty(property);
            element.SetGaltenixAttributeDefinition(definition, key, null, definition.StringId);
            return element;
        }

        private void Terminal(long id, string name, string description)
        {
            // Every attribute column of the class, as the store's rows hold them.
            var values = new Dictionary<string, object> { ["GlobalId"] = "terminal" + id, ["Name"] = name, ["Description"] = description };
            // The columns are the properties that IfcFlowTerminal declares beyond Instance; all
            // but GlobalId, Name and Description hold null.
            model.Add(id, "IfcFlowTerminal", typeof(global::Ifc.Base.IfcClasses.IfcFlowTerminal).GetProperties().Where(p => p.DeclaringType != typeof(global::Ifc.Base.Instance))
                .Select(p => (p.Name, values.TryGetValue(p.Name, out var value) ? value : null)).ToArray());
        }

        /// <summary>
        /// Without a factory, the handler reads the shared model; a test can pass a factory that
        /// fails instead.
        /// </summary>
        private IfcArticleHandler Handler(Failures failures, Func<global::Ifc.Base.IIfcObjectStore> store = null) =>
            new IfcArticleHandler(failures, new ArticleConfig { Configuration = configuration }, new RoomSyncServiceTests.RoomUser(PermissionLevel.Write),
                domain.Get<ISqlExecuter>(), null, null, store ?? (() => model));

        [Fact]
        public void Model_elements_become_one_item_per_key_matched_to_the_register_and_synced_into_it()
        {
            var outlet = Save(new Article { Name = "Outlet", BimId = "OUT-1" });
            var fan = Save(new Article { Name = "Fan", BimId = "FAN-1" });
            Terminal(1, "OUT-1", "Wall outlet");
            Terminal(2, "OUT-1", "Wall outlet");
            Terminal(3, "LMP-1", "Ceiling lamp");
            var failures = new Failures();
            var handler = Handler(failures);

            // No failure is expected while the three terminals are read.
            var match = handler.GetMatchResult(new[] { outlet, fan });
            Assert.Empty(failures.Seen);

            var link = Assert.Single(match.Linked);
            Assert.Same(outlet, link.GaltenixItem);
            // The handler matches one to many: the item's model side is the list of its key's items.
            Assert.Equal(2, ((ManyIfcExternalObjects)Assert.Single(link.ExternalElements)).IfcObjects.Count());
            // LMP-1 matches no item, so it is the only model-side entry, holding its single
            // terminal.
            Assert.Equal("LMP-1", ((ManyIfcExternalObjects)Assert.Single(match.OnlyExternalApplication)).IfcObjects.Single().Name);
            // Fan's BimId, FAN-1, names no terminal.
            Assert.Same(fan, Assert.Single(match.OnlyGaltenix));

        }

        [Fact]
        public void A_model_that_cannot_be_read_goes_to_the_exception_handler_and_is_read_again_next_time()
        {
            Terminal(1, "OUT-1", "Wall outlet");
            var failures = new Failures();
            var fails = true;
            // The factory throws while fails is true, then returns the model.
            var handler = Handler(failures, () => fails ? throw new InvalidOperationException("Unable to load model") : model);

            // The failed read yields no items and passes the exception to the handler once.
            Assert.Empty(handler.GetExternalItems());
            Assert.Equal("Unable to load model", Assert.Single(failures.Seen).Message);

            fails = false;
            // After the flag is cleared, asking again reads the one terminal, so the failure was
            // not kept.
            Assert.Single(handler.GetExternalItems());
        }

        private sealed class Failures : IExternalDataSourceExceptionHandler
        {
            public readonly List<Exception> Seen = new List<Exception>();
            public bool HandleException(Exception exception)
            {
                Seen.Add(exception);
                // Returning true reports the exception as handled.
                return true;
            }
        }
    }
}
