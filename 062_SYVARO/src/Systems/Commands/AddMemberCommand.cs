/*
 * Adds an occurrence to a system as a member, starting from whichever of the two entity types has
 * focus. With one occurrence focused, the systems whose component is that occurrence are loaded
 * and a dialog picks a member plus an existing or new system. With one system focused, a
 * searchable list offers occurrences to add to it. Both paths end in CreateSystemMembership, which
 * saves a new system first, then the occurrence, then fires events and moves focus to the system
 * browser.
 */
using System;
using System.Linq;

using Desktop.Common.Commands;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Desktop.Common.Events;
using Desktop.Common.Notification;

using Domain;
using Domain.Services;

using Frontend.Controls.WPF.Lists;
using Frontend.WPF.Dialogs;
using Frontend.WPF.ViewModel;

using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;

using Torvoza.Galtenix.Language;

using SYVARO.Systems.SelectComponent;
using Infrastructure.Extensions;
using Messenger = Frontend.Infrastructure.Notification.Messenger;

namespace SYVARO.Systems.Commands
{
    public class AddMemberCommand : MidafenCommand
    {
        /// <summary>
        /// Its system rights, read-only checks and responsibilities gate the command in
        /// HasSufficientPermissions.
        /// </summary>
        private readonly IUser currentUser;
        /// <summary>
        /// Supplies the project id of a newly created system and is passed to the system query.
        /// </summary>
        private readonly IProject project;
        private readonly ISqlExecuter executer;

        public AddMemberCommand(Mediator scope, IUser currentUser, IProject project, ISqlExecuter executer) : base(scope)
        {
            this.currentUser = currentUser;
            this.project = project;
            this.executer = executer;
        }

        // Its checks are in CanExecute; no static ones decide whether its button is shown.
        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => System.Linq.Enumerable.Empty<IStaticPermissionCheck>();

        public override string Title { get { return Language.GetLang("LANG_ADD_MEMBER"); } }

        public override bool CanExecute(object parameter)
        {
            // The permission check runs before the selection check. Like Execute, it checks the
            // selection of the focused type.
            return HasSufficientPermissions() && HasValidSelection();
        }

        /// <summary>
        /// Both checks are repeated so a call made without a fresh CanExecute can't act on a stale
        /// selection; the count is then checked again on the list actually used, and any other
        /// focused type does nothing.
        /// </summary>
        public override void Execute(object parameter)
        {
            if (!HasValidSelection() || !HasSufficientPermissions()) return;

            var type = Scope.Focus.GetFocusedEntityType();
            if (type == typeof(Occurrence))
            {
                var occurrences = Scope.For<Occurrence>().Selection.Get().ToList();
                if (occurrences.Count != 1) return;

                SelectSystemAndComponent(occurrences.First());
            }
            else if (type == typeof(Domain.System))
            {
                var systems = Scope.For<Domain.System>().Selection.Get().ToList();
                if (systems.Count == 1)
                {
                    SelectComponent(systems.First());
                }
            }
        }

        /// <summary>
        /// Only the selection of the focused type counts: with occurrences focused and one
        /// selected, it passes even if several systems are selected.
        /// </summary>
        private bool HasValidSelection()
        {
            var type = Scope.Focus.GetFocusedEntityType();
            if (type == typeof(Occurrence))
            {
                return Scope.For<Occurrence>().Selection.Get().Count == 1;
            }
            else if (type == typeof(Domain.System))
            {
                return Scope.For<Domain.System>().Selection.Get().Count == 1;
            }

            return false;
        }

        /// <summary>
        /// Needs write system rights, at least one limited responsibility, and a non-empty
        /// selection of the focused type whose every item is writable; Any() makes an empty
        /// selection fail, since All() alone would pass it. Both selections are read, but only the
        /// focused one decides.
        /// </summary>
        private bool HasSufficientPermissions()
        {
            var occurrences = Scope.For<Occurrence>().Selection.Get();
            var systems = Scope.For<Domain.System>().Selection.Get();

            var hasWriteRights = currentUser.SystemRights == PermissionLevel.Write;
            var occurrenceDataWriteAccess = occurrences.Any() && occurrences.All(occurrence => !occurrence.IsRelatedDataReadOnly);
            var systemDataWriteAccess = systems.Any() && systems.All(system => !system.IsReadOnly(currentUser));
            var hasSufficientResponsibility = currentUser.LimitedResponsibilities.Any();

            var type = Scope.Focus.GetFocusedEntityType();
            return hasWriteRights && ((type == typeof(Occurrence) && occurrenceDataWriteAccess) || (type == typeof(Domain.System) && systemDataWriteAccess)) && hasSufficientResponsibility;
        }

        /// <summary>
        /// Picking an occurrence in the list calls CreateSystemMembership with it and this system
        /// from inside the dialog's callback, so nothing needs to follow the modal call.
        /// </summary>
        private void SelectComponent(Domain.System system)
        {
            var parameters = new ItemListParameters<Occurrence>()
                .SortBy(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>().GetRelatedMapper(x => x.Article).GetProperty(x => x.Number))
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.ClassificationNumber);
                    cb.SetDefaultColumn(o => o.Article, a => a.Number);
                    cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                    cb.SetDefaultColumn(o => o.Article, a => a.Name);
                })
                .SearchFilter(searchText =>
                {
                    var occurrenceMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
                    var articleMapper = occurrenceMapper.GetRelatedMapper(x => x.Article);
                    var prescribedEquipment = DbFilter.For<Occurrence>(
                        w => w.Where(x => (Enum)x.ArticleUserPermission).IsLessThan(PermissionLevel.ReadMore));

                    // Occurrences outside the system's not-yet-a-member filter are hidden, and
                    // only articles whose user permission is below ReadMore are offered, even with
                    // an empty search box.
                    var filter = system.NotAlreadyAMemberFilter.And(prescribedEquipment);

                    // The system's own component occurrence is left out by id; systems without a
                    // component skip this condition.
                    if (system.SystemComponent != null)
                    {
                        var systemFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.Id), "<>", "{0}".FormatWith(system.SystemComponent.Id)));
                        filter = filter.And(systemFilter);
                    }

                    // Non-empty text is matched case-insensitively as a substring through ILIKE
                    // against five columns joined by OR, and that group is ANDed with the base
                    // filter; "pump" becomes "%pump%" and finds an article named "Heat Pump 2".
                    if (!string.IsNullOrEmpty(searchText))
                    {
                        var searchFilter =
                            new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText)))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%".FormatWith(searchText))))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%".FormatWith(searchText))))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))))
                                .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", "%{0}%".FormatWith(searchText))));

                        filter = filter.And(searchFilter);
                    }

                    return filter;
                });

			var selectedMembersListViewModel = new SingleSuggestionDialogViewModel<Occurrence>(Scope.Views.DialogOwner, parameters, o => CreateSystemMembership(o, system), new DbItemMapperBuilderFactory(new Torvoza.Galtenix.Library.SqlExecuter(default(Torvoza.Galtenix.Library.ErrorHandling)), Torvoza.Galtenix.Classes.ProjectBase.CurrentInstance), "SelectComponent", String.Format("{0}: {1}", Language.GetLang("LANG_SELECT_NEW_MEMBER_FOR"), system.NumberAndName));
            new WpfUtilWrapper(Scope.Views.DialogOwner).ShowDialog(selectedMembersListViewModel.View, selectedMembersListViewModel);
        }

        /// <summary>
        /// Here the focused occurrence is the component: the systems offered are those whose
        /// SystemComponent equals its id, and a new system gets it as component, while the dialog's
        /// SelectedComponent is the occurrence that joins.
        /// </summary>
        private void SelectSystemAndComponent(Occurrence occurrence)
        {
            var systems = new SystemMapperBuilder(new SystemMapper(), executer, project)
                .Filter(f => f.Where(x => x.SystemComponent).IsEqualTo(occurrence.Id)).Get().ToList();
            
            var selectSystemComponentMembershipViewModel = new SelectComponentToBecomeMemberViewModel(Scope.Views.DialogOwner, occurrence, systems);
            new WpfUtilWrapper(Scope.Views.DialogOwner).ShowDialog(selectSystemComponentMembershipViewModel.View, selectSystemComponentMembershipViewModel);
            
            // A cancelled dialog leaves everything unchanged.
            if (selectSystemComponentMembershipViewModel.DialogResult)
            {
                if (selectSystemComponentMembershipViewModel.CreateNewSystem)
                {
                    // Built in memory only; CreateSystemMembership saves it through its IsNew
                    // branch.
                    var system = new Domain.System
                    {
                        SystemComponent = occurrence,
                        Name = selectSystemComponentMembershipViewModel.NewSystemName,
                        ProjectId = project.Id
                    };

                    CreateSystemMembership(selectSystemComponentMembershipViewModel.SelectedComponent, system);
                }
                else
                {
                    CreateSystemMembership(selectSystemComponentMembershipViewModel.SelectedComponent,
                        selectSystemComponentMembershipViewModel.SelectedSystem);
                }
            }
        }

        /// <summary>
        /// A new system is saved before the occurrence, and a failed system save returns before the
        /// occurrence is touched; a failed occurrence save returns before any event, so listeners
        /// only hear of saved changes.
        /// </summary>
        private void CreateSystemMembership(Occurrence occurrence, Domain.System system)
        {
            bool isSystemNew = false;
            bool isSystemCreated = false;
            
            if (system.IsNew)
            {
                isSystemCreated = new DbItemPersister<Domain.System>().Save(system);
                isSystemNew = true;
            }
            // True only when a new system could not be saved; an existing system leaves both flags
            // false.
            if (isSystemNew && !isSystemCreated)
            {
                return;
            }

            occurrence.MemberOfSystems.Add(system);

            if (!new DbItemPersister<Occurrence>().Save(occurrence))
            {
                return;
            }

            // Add fires only for a system created by this call; an existing system is not
            // announced again.
            if (isSystemNew)
            {
                Scope.For<Domain.System>().Add.Fire(system);
            }

            // The edit event, the global structure event and the reselection let open views
            // refresh before the browser is shown and focused on occurrences.
            Scope.For<Occurrence>().Edit.Fire(occurrence);
            Messenger.GlobalMessenger.Publish(new SystemStructureChangeEvent(SystemStructureChangeTypes.NewSystemMember, system, occurrence));
            Scope.For<Occurrence>().Selection.Set(occurrence);
            
            Scope.Views.Show(typeof(SystemBrowser.SystemBrowserViewModel));
            Scope.Focus.Set(typeof(SystemBrowser.SystemBrowserViewModel), typeof(Occurrence), this);
        }
    }
}
