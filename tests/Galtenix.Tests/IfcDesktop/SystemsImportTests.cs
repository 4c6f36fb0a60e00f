using System.Linq;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Galtenix.Tests.Domain;
using Galtenix.Tests.Ifc;
using Galtenix.Tests.Infrastructure;
using Ifc.Base.IfcClasses;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Integration.IFCImport.Systems.Model;
using Xunit;

namespace Galtenix.Tests.IfcDesktop
{
    // Importing a component of a model system stores it as one occurrence of the chosen item that
    // counts all its model instances, and links the instances' GUIDs to it; a component joins its system
    // once - through the component persister as the import dialog builds it, the project in PostgreSQL.
    [Collection(ConfigureCollection.Name)]
    public class SystemsImportTests : System.IDisposable
    {
        private readonly DomainServiceKernel domain = new DomainServiceKernel();

        public void Dispose() => domain.Dispose();

        [Fact]
        public void An_imported_component_is_one_occurrence_of_the_chosen_item_holding_its_instances_guids()
        {
            var model = new TableStore();
            Terminal(model, 1, "2O2Fr$t4X7Zf8NOew3FLOH"); Terminal(model, 2, "1hKqBf2Nz0Yv9xQw3FLOIa");
            var article = new Article { Name = "Outlet" };
            Assert.True(domain.Get<IDbItemPersister<Article>>().Save(article));

            var component = Persister().ImportComponent(new ImportArticle(article), null, model.GetAllWithSubtypes<IfcObject>().ToList(), null, null, new MidafenImportLogger());

            Assert.NotNull(component);
            var id = component.Occurrence.Id;
            Assert.Equal(article.Id, domain.Scalar($"SELECT article_id FROM occurrence WHERE occurrence_id = {id}"));
            Assert.Equal(2, domain.Scalar($"SELECT quantity FROM occurrence WHERE occurrence_id = {id}"));
            Assert.Equal("1hKqBf2Nz0Yv9xQw3FLOIa,2O2Fr$t4X7Zf8NOew3FLOH",
                domain.Scalar($"SELECT string_agg(ifc_guid, ',' ORDER BY ifc_guid) FROM occurrence_guid WHERE occurrence_id = {id}"));
        }

        [Fact]
        public void Imported_components_join_their_model_system_once_each()
        {
            var model = new TableStore();
            Terminal(model, 1, "2O2Fr$t4X7Zf8NOew3FLOH"); Terminal(model, 2, "1hKqBf2Nz0Yv9xQw3FLOIa");
            var article = domain.Save(new Article { Name = "Outlet" });
            var loop = new ImportSystem(domain.Save(new global::Domain.System { ProjectId = "1", Name = "Supply air" }), (ClassificationEntry)null);
            var persister = Persister();
            var instances = model.GetAllWithSubtypes<IfcObject>().ToList();
            var first = persister.ImportComponent(new ImportArticle(article), null, instances.Take(1), null, null, new MidafenImportLogger());
            var second = persister.ImportComponent(new ImportArticle(article), null, instances.Skip(1), null, null, new MidafenImportLogger());

            // Linked as the import's component rows link copies (member, not primary); the first one twice, as a
            // repeated import does. The persister saves through the application's container, as in the client.
            var previous = global::Infrastructure.DI.Container.Instance;
            try
            {
                global::Infrastructure.DI.Container.InitContainer(global::Infrastructure.Framework.Ninject.ContainerFactory.Create(domain.Kernel));
                persister.SetSystemMembership(first, loop, false);
                persister.SetSystemMembership(first, loop, false);
                persister.SetSystemMembership(second, loop, false);
            }
            finally
            {
                global::Infrastructure.DI.Container.InitContainer(previous);
            }

            Assert.Equal(1L, domain.Scalar($"SELECT count(*) FROM system_occurrence_map WHERE system_id = {loop.Id} AND occurrence_id = {first.Occurrence.Id}"));
            Assert.Equal(1L, domain.Scalar($"SELECT count(*) FROM system_occurrence_map WHERE system_id = {loop.Id} AND occurrence_id = {second.Occurrence.Id}"));
            Assert.Equal(0L, domain.Scalar($"SELECT count(*) FROM primary_system WHERE system_id = {loop.Id}"));
        }

        [Fact]
        public void An_alarm_type_without_a_name_is_offered_the_alarm_codes()
        {
            // An alarm type as the store's rows hold it, its optional Name unset. The suggestion service is internal.
            var model = new TableStore();
            model.Add(1, "IfcAlarmType", typeof(IfcAlarmType).GetProperties().Where(p => p.DeclaringType != typeof(global::Ifc.Base.Instance))
                .Select(p => (p.Name, (object)null)).ToArray());
            var service = System.Activator.CreateInstance(typeof(MidafenImportLogger).Assembly
                .GetType("Integration.IFCImport.Systems.ClassificationSuggestions.ComponentClassificationSuggestionServiceTfm"));
            var suggestion = service.GetType().GetMethod("GetClassificationSuggestion").Invoke(service, new object[] { model.GetAllWithSubtypes<IfcAlarmType>().Single(), null, null, null });

            Assert.Equal(new[] { "RY", "XS", "RZ", "RB", "XH" }, (string[])suggestion.GetType().GetProperty("ClassificationCodes").GetValue(suggestion));
        }

        private ImportComponentPersister Persister() =>
            new ImportComponentPersister(new CreateOccurrenceService(domain.Get<IProject>(), new NoDefaults(), domain.Get<IDbItemPersister<Occurrence>>(), key => null),
                domain.Get<IOccurrenceIfcGuidPersister>(), null, domain.Get<IPrimarySystemService>(), null, domain.Get<IItemPropertyMapperFactory>(), domain.Get<IDbItemBuilderFactory>());

        private static void Terminal(TableStore model, long id, string guid)
        {
            // Every attribute column of the class, as the store's rows hold them.
            model.Add(id, "IfcFlowTerminal", typeof(IfcFlowTerminal).GetProperties().Where(p => p.DeclaringType != typeof(global::Ifc.Base.Instance))
                .Select(p => (p.Name, p.Name == "GlobalId" ? guid : p.Name == "Name" ? "Outlet" : (object)null)).ToArray());
        }

        // Test input: a project without default priority and owner for new occurrences.
        private sealed class NoDefaults : IOccurrenceSettingsProvider
        {
            public OccurrencePriority GetPriority() => null;
            public OccurrenceOwner GetOwner() => null;
        }
    }
}
