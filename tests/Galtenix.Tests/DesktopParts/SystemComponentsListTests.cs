/*
 * Tests the systems perspective on a DomainServiceKernel database. The first test saves two item
 * levels, their items and four occurrences. It then ties one pump occurrence to a Heating system
 * with two pipe members by SQL. After that it walks ComponentsListDataProvider from components to
 * systems to memberships to members, each step feeding the next. The other two tests build the
 * add-member and new-component commands with only the mediator, user, project and executer they
 * need. They set selections on the mediator and check that CanExecute follows the rights of the
 * item the command would add to.
 */
using System.ComponentModel;
using System.Linq;
using Desktop.Common;
using Desktop.Systems.Commands;
using Desktop.Systems.Lists;
using Domain;
using Domain.Services;
using Domain.Services.Systems;
using Galtenix.Tests.Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Persistence;
using Ninject;
using Xunit;

namespace Galtenix.Tests.DesktopParts
{
    public class SystemComponentsListTests
    {
        // Components list: the list under an item level reads the system components there, the
        // systems they lead and those systems' members, the way ComponentsListViewModel loads it.
        [Fact]
        public void The_components_list_reads_components_their_systems_and_members()
        {
            using (var services = new DomainServiceKernel())
            {
                // Binds IItemCache to a singleton ItemsCache before the provider is resolved.
                services.Kernel.Bind<IItemCache>().ToMethod(c => new ItemsCache(DbItemMapperFactory.Instance, c.Kernel.Get<IDbItemBuilderFactory>())).InSingletonScope();

                var pumps = services.Save(new ArticleLevel { Number = "1", Name = "Pumps" });
                var pipes = services.Save(new ArticleLevel { Number = "2", Name = "Pipes" });
                var pump = services.Save(new Article { Name = "Pump", ArticleLevelId = pumps.Id });
                var pipe = services.Save(new Article { Name = "Pipe", ArticleLevelId = pipes.Id });
                // Only this pump occurrence becomes a system's base; the second pump occurrence
                // saved next stays outside any system.
                var component = services.Save(new Occurrence { ProjectId = "1", ArticleId = pump.Id, Quantity = 1 });
                services.Save(new Occurrence { ProjectId = "1", ArticleId = pump.Id, Quantity = 2 });
                var member = services.Save(new Occurrence { ProjectId = "1", ArticleId = pipe.Id, Quantity = 4 });
                var otherMember = services.Save(new Occurrence { ProjectId = "1", ArticleId = pipe.Id, Quantity = 5 });
                // The map inserts select the id from system, which holds only the row just
                // inserted, so both pipe occurrences become Heating's members.
                services.Run($"INSERT INTO system (name, project_id, base_occurrence_id) VALUES ('Heating', '1', {component.Id});" +
                             $"INSERT INTO system_occurrence_map (system_id, occurrence_id) SELECT id, {member.Id} FROM system;" +
                             $"INSERT INTO system_occurrence_map (system_id, occurrence_id) SELECT id, {otherMember.Id} FROM system;");

                var provider = services.Get<ComponentsListDataProvider>();
                var filters = services.Get<IComponentListDbFilters>();
                var noAttributes = Enumerable.Empty<DbAttributeDefinition>();

                // Filtering on the Pumps level returns only the occurrence that leads a system,
                // not the second pump occurrence.
                var components = provider.GetSystemComponents(filters.GetFilterFor(new[] { pumps }), DbFilter.Empty, noAttributes).ToList();
                Assert.Equal(new[] { component.Id }, components.Select(o => o.Id));

                var systems = provider.GetSystems(components).ToList();
                Assert.Equal(new[] { "Heating" }, systems.Select(s => s.Name));

                // A null member filter keeps every membership.
                var memberships = provider.GetMemberships(systems, null).ToList();
                // Members are read with no attributes, no further filter and an empty sort
                // collection, so their ids are sorted before comparing.
                var members = provider.GetSystemMembers(memberships, noAttributes, null, new SortDescriptionCollection());
                Assert.Equal(new[] { member.Id, otherMember.Id }, members.Select(o => o.Id).OrderBy(id => id));

                // a member filter narrows the memberships; no components lead no systems and no members
                var onlyFour = DbFilter.For<Occurrence>(f => f.Where(o => o.Id).IsEqualTo(member.Id));
                // Filtering on the first member's id leaves one of the two memberships.
                Assert.Single(provider.GetMemberships(systems, onlyFour));
                // Empty inputs give empty results rather than an error.
                Assert.Empty(provider.GetSystems(Enumerable.Empty<Occurrence>()));
                Assert.Empty(provider.GetMemberships(Enumerable.Empty<global::Domain.System>(), null));
            }
        }

        // Add member: the rights are those of the focused list's selection, the one the command adds to.
        [Fact]
        public void Add_member_from_the_system_list_needs_a_system_the_user_may_change()
        {
            using (var kernel = new DomainServiceKernel())
            {
                // The user reads its data through the kernel's executer. The command gets only the
                // mediator, the user and the project; every other argument is null.
                var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                    new UserDataReader(kernel.Get<ISqlExecuter>()), null);
                var scope = new global::Frontend.Infrastructure.Notification.Mediator("systems");
                var command = new AddMemberCommand(scope, null, null, user, kernel.Get<IProject>(), null, null, null, null);
                // The selected occurrence is writable but the selected system's component is
                // read-only, so the answer depends on which list has focus.
                var readOnlyComponent = new Occurrence { Id = 3, UserPermission = PermissionLevel.Read };
                scope.For<Occurrence>().Selection.Set(new[] { new Occurrence { Id = 2, UserPermission = PermissionLevel.Write } });
                scope.For<global::Domain.System>().Selection.Set(new[] { new global::Domain.System { Id = 1, SystemComponent = readOnlyComponent } });

                // With the system list focused, the read-only component decides and the command
                // cannot run. With the occurrence list focused, the writable occurrence decides.
                scope.Focus.Set<SystemComponentsListTests, global::Domain.System>();
                Assert.False(command.CanExecute(null));
                scope.Focus.Set<SystemComponentsListTests, Occurrence>();
                Assert.True(command.CanExecute(null));
            }
        }

        // New component in system: a selected system is the one the command adds to, so its rights decide.
        [Fact]
        public void New_component_in_a_selected_system_needs_a_system_the_user_may_change()
        {
            using (var kernel = new DomainServiceKernel())
            {
                // As in the add-member test, only the mediator, project, user and executer are
                // given; every other argument is null.
                var user = new User("postgres", 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, 1, true, false, new System.Security.SecureString(),
                    new UserDataReader(kernel.Get<ISqlExecuter>()), null);
                var scope = new global::Frontend.Infrastructure.Notification.Mediator("systems");
                var command = new CreateComponentInSystemCommand(scope, null, null, null, kernel.Get<IProject>(), user, null, kernel.Get<ISqlExecuter>(), null, null, null, null);
                var readOnlyComponent = new Occurrence { Id = 3, UserPermission = PermissionLevel.Read };
                scope.For<Occurrence>().Selection.Set(new[] { new Occurrence { Id = 2, UserPermission = PermissionLevel.Write } });
                scope.For<global::Domain.System>().Selection.Set(new[] { new global::Domain.System { Id = 1, SystemComponent = readOnlyComponent } });

                // While a system is selected, its read-only component blocks the command. Once the
                // system selection is cleared, the command can run.
                Assert.False(command.CanExecute(null));
                scope.For<global::Domain.System>().Selection.Clear();
                Assert.True(command.CanExecute(null));
            }
        }
    }
}
