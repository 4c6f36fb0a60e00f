/*
 * Turns the single selected occurrence into the base component of one of the systems it belongs
 * to, and makes that system's previous base component an ordinary member. GetValidSelection backs
 * both CanExecuteCore and ExecuteCore: HasValidSelection checks focus and selection, and
 * HasSufficientPermissions then narrows the systems to the ones the user may write. With one such
 * system the swap runs at once; with several, ChooseSystem opens a modal list of those systems and
 * passes the swap as the callback for the user's pick. The swap saves the occurrence, then the
 * system, then the former base component, and stops at the first failed save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Desktop.Common.Commands;
using Desktop.Common.MainViews;
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Data;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Persistence;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Syntax;
using Torvoza.Galtenix.Language;

namespace Desktop.Systems.Commands
{
    public class ConvertMemberToBaseComponentCommand : DesktopCommand
    {
        private readonly GetMainWindow getMainWindow;
        private readonly IUser currentUser;
        private readonly IColumnBuilder<Domain.System> columnBuilder;
        private readonly ISqlExecuter sqlExecuter;
        private readonly IProject project;
        private readonly DbItemPersisterBase<Occurrence> persisterOccurrence;
        public ConvertMemberToBaseComponentCommand(Mediator scope, GetMainWindow getMainWindow, DbItemPersisterBase<Occurrence> persisterOccurrence, IProject project, IUser currentUser, IColumnBuilder<Domain.System> columnBuilder, ISqlExecuter sqlExecuter) : base(scope)
        {
            this.getMainWindow = getMainWindow;
            this.currentUser = currentUser;
            this.columnBuilder = columnBuilder;
            this.sqlExecuter = sqlExecuter;
            this.project = project;
            this.persisterOccurrence = persisterOccurrence;
            // Re-evaluates CanExecute when the occurrence selection changes, because availability
            // depends on the selected occurrence and its systems.
            this.RefreshCanExecuteWhenSelectionChange<Occurrence>();
        }

        // The permission checks are in CanExecuteCore.
        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => EmptyPermissionChecks;

        public override string Title
        {
            get { return Language.GetLang("LANG_CONVERT_TO_SYSTEM_COMPONENT"); }
        }

        protected override bool CanExecuteCore(object parameter)
        {
            return GetValidSelection().HasValue;
        }

        protected override void ExecuteCore(object parameter)
        {
            // The selection is checked again here because it may have changed since CanExecute was
            // last evaluated.
            var selectionMaybe = GetValidSelection();
            if (!selectionMaybe.HasValue)
            {
                return;
            }
            var validSelection = selectionMaybe.Value;

            var systems = validSelection.Systems.AsList();
            var selectedOccurrence = validSelection.Occurrence;

            // The count comes after the permission filter, so an occurrence in three systems, two
            // of them read-only, is swapped straight into the single writable one without a
            // dialog.
            if (systems.Count == 1)
            {
                var s = systems.First();
                SwapComponentAndBaseComponent(s, selectedOccurrence);
            }
            else
            {
                ChooseSystem(systems, system => SwapComponentAndBaseComponent(system, selectedOccurrence));
            }
        }

        private void SwapComponentAndBaseComponent(Domain.System system, Occurrence selectedOccurrence)
        {
            var currentBaseComponent = system.SystemComponent;

            // Removing the system from the occurrence's memberships first means the occurrence is
            // not both a member and the base component once the swap is done.
            selectedOccurrence.MemberOfSystems.Remove(system);
            // A failed save returns at once, so the system and the former base component are not
            // touched.
            if (!persisterOccurrence.Save(selectedOccurrence))
            {
                return;
            }

            system.SystemComponent = selectedOccurrence;
            // A persister for System is built on each call from the mapper manager and the same
            // SQL executer, since the constructor only receives one for Occurrence.
            var systemPersister = new DbItemPersisterBase<Domain.System>(DbItemMapperManager.GetInstance<Domain.System>(), sqlExecuter);
            if (!systemPersister.Save(system))
            {
                return;
            }

            // A system without a base component has nothing to demote, so only the first two saves
            // happen.
            if (currentBaseComponent != null)
            {
                currentBaseComponent.MemberOfSystems.Add(system);
                if (!persisterOccurrence.Save(currentBaseComponent))
                {
                    return;
                }
            }

            // Reached only after every save succeeds; it selects the occurrence's article so other
            // views follow the change.
            this.Scope.For<Article>().Selection.Set(selectedOccurrence.Article);
        }

        private void ChooseSystem(IList<Domain.System> systems, Action<Domain.System> systemSelectedCallback)
        {
            // The list is sorted by Number and shows Number and Name columns by default.
            var showMdsSystemParameters = new ItemListParameters<Domain.System>().SortBy(ItemPropertyMapperFactory.Create<Domain.System>().GetProperty(x => x.Number)).DefaultColumns(cb =>
            {
                cb.SetDefaultColumn(s => s.Number);
                cb.SetDefaultColumn(s => s.Name);
            }).SearchFilter((searchText) =>
            {
                var itemPropertyMapper = ItemPropertyMapperFactory.Create<Domain.System>();
                // This Id filter is always applied, so the dialog lists only the candidate
                // systems, whatever the search text.
                var filterItem = DbFilter.In(itemPropertyMapper.GetDbProperty(x => x.Id), systems.Select(s => s.Id));
                if (string.IsNullOrEmpty(searchText))
                {
                    return filterItem;
                }
                // Search text is matched case-insensitively with ILIKE as a substring of Number or
                // Name; typing "12" builds the pattern "%12%" for both columns, joined with Or.
                var searchFilter =
                    new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(
                        itemPropertyMapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%".FormatWith(searchText)))
                    .Or(new DbFilter(new Infrastructure.ORM.Attribute.DbFilterAttribute(
                            itemPropertyMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%".FormatWith(searchText))));
                return filterItem.And(searchFilter);
            });

            var mapperBuilderFactory = new DbItemBuilderFactory(sqlExecuter, project, DbItemMapperFactory.Instance);

            var systemSelectionDialog =
                new Desktop.Common.Dialogs.EntitySelection.Single.SingleSuggestionDialogViewModel<Domain.System>(getMainWindow(),
                    showMdsSystemParameters, systemSelectedCallback, columnBuilder, mapperBuilderFactory, "SelectComponent", Language.GetLang("LANG_SELECT_SYSTEM"))
                {
                    View =
                    {
                        Height = 250,
                        Width = 300
                    }
                };

            // Shown modally; the dialog invokes the callback that carries out the swap.
            systemSelectionDialog.View.ShowDialog();

        }


        private Maybe<ValidSelection> GetValidSelection()
        {
            // CanExecuteCore and ExecuteCore both use this one check, so the command is enabled
            // exactly when it could act.
            return this.HasValidSelection().TakeMaybe(HasSufficientPermissions);
        }

        private Maybe<ValidSelection> HasValidSelection()
        {
            // Acts only while occurrences have focus, so a selected occurrence left over in an
            // unfocused view does not enable the command.
            if (this.Scope.Focus.GetFocusedEntityType() != typeof(Occurrence))
            {
                return Maybe<ValidSelection>.Nothing;
            }

            var selectedOccurrences = this.Scope.For<Occurrence>().Selection.Get();

            if (selectedOccurrences.Count != 1)
            {
                return Maybe<ValidSelection>.Nothing;
            }

            var selectedOccurrence = selectedOccurrences.First();

            var systems = selectedOccurrence.MemberOfSystems;

            // An occurrence that belongs to no system has nothing to be promoted into.
            if (!systems.Any())
            {
                return Maybe<ValidSelection>.Nothing;
            }
            return Maybe.AThing(new ValidSelection
            {
                Occurrence = selectedOccurrence,
                Systems = systems,
            });
        }

        private Maybe<ValidSelection> HasSufficientPermissions(ValidSelection validSelection)
        {
            // Anything below full write rights on systems disables the command.
            if (this.currentUser.SystemRights != PermissionLevel.Write)
            {
                return Maybe<ValidSelection>.Nothing;
            }
            if (validSelection.Occurrence.IsReadOnly(this.currentUser))
            {
                return Maybe<ValidSelection>.Nothing;
            }

            // The result keeps only writable systems, and ExecuteCore and ChooseSystem offer just
            // these; if none are writable the command is disabled.
            var writableSystems = validSelection.Systems.Where(s => !s.IsReadOnly(this.currentUser)).AsList();

            if (!writableSystems.Any())
            {
                return Maybe<ValidSelection>.Nothing;
            }
            return Maybe.AThing(new ValidSelection
            {
                Occurrence = validSelection.Occurrence,
                Systems = writableSystems,
            });
        }

        #region Nested Types

        private sealed class ValidSelection
        {
            public Occurrence Occurrence { get; set; }

            public IEnumerable<Domain.System> Systems { get; set; }
        }

        #endregion
    }
}
