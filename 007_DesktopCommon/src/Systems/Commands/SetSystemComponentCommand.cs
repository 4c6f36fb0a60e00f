/*
 * Opens a single-selection dialog of occurrences that lets the user pick the main component of the
 * system held in System, and passes the pick back to the button that was clicked. CanExecuteCore
 * checks the System property, and ExecuteCore reads it again each time the dialog's search filter
 * runs, so it must be set before the command is used. The candidate list keeps only occurrences
 * the system does not already hold as a member or as its component, and the search text narrows it
 * further.
 */
using System;
using System.Collections.Generic;
using Desktop.Common.Commands;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Desktop.Common.DynGui.GuiElements;
using Domain;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Controls.WPF.Lists;
using Frontend.Infrastructure;
using Frontend.Infrastructure.Notification;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Languages;

namespace Desktop.Common.Systems.Commands
{
    /// <summary>
    /// The system pane's "system component" button: picks the system's main component from the
    /// occurrences that are not yet members of the system (nor its current component), searched by
    /// occurrence or item classification number, item number, name or BIM id, and hands the choice
    /// to the button. Disabled for a system the user may only read.
    /// </summary>
    public class SetSystemComponentCommand : DesktopCommand
    {
        private readonly IUser currentUser;
        private readonly GetMainWindow getMainWindow;
        private readonly IColumnBuilder<Occurrence> columnBuilder;
        private readonly Lazy<IDbItemMapperBuilderFactory> mapperBuilderFactory;
        private readonly IItemPropertyMapperFactory propertyMapperFactory;

        public SetSystemComponentCommand(Mediator scope, IUser currentUser, GetMainWindow getMainWindow, IColumnBuilder<Occurrence> columnBuilder,
            Lazy<IDbItemMapperBuilderFactory> mapperBuilderFactory, IItemPropertyMapperFactory propertyMapperFactory) : base(scope)
        {
            this.currentUser = currentUser;
            this.getMainWindow = getMainWindow;
            this.columnBuilder = columnBuilder;
            this.mapperBuilderFactory = mapperBuilderFactory;
            this.propertyMapperFactory = propertyMapperFactory;
        }

        /// <summary>
        /// The command works on whatever system is set here; with none set it cannot execute.
        /// </summary>
        public Domain.System System { get; set; }

        public override string Title => string.Empty;

        protected override bool CanExecuteCore(object parameter)
        {
            // A user who may only read the system gets a disabled button. A null System also
            // disables it, and ExecuteCore relies on this.
            return System != null && !System.IsReadOnly(currentUser);
        }

        protected override void ExecuteCore(object parameter)
        {
            // The clicked button is both the command parameter and where the result goes, because
            // the dialog hands the choice to button.SetCommandResult. Any other parameter makes
            // the command do nothing.
            var button = parameter as GuiElementButton;
            if (button == null)
            {
                return;
            }

            var occurrenceMapper = propertyMapperFactory.Get<Occurrence>();
            // Sorting, default columns and three of the search fields come from the occurrence's
            // Article, so they use this related mapper and not the occurrence mapper.
            var articleMapper = occurrenceMapper.GetRelatedMapper(x => x.Article);
            var parameters = new ItemListParameters<Occurrence>(occurrenceMapper)
                .SortBy(articleMapper.GetProperty(x => x.Number))
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.Article, a => a.Number);
                    cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                    cb.SetDefaultColumn(o => o.Article, a => a.Name);
                    cb.SetDefaultColumn(o => o.ClassificationNumber);
                })
                .SearchFilter(searchText =>
                {
                    // The candidate filter is rebuilt on every search, so it always reflects the
                    // system's current component. With no component, only the not-a-member filter
                    // applies. With one, its id is also excluded: for a component whose id is 12,
                    // the filter is Id <> 12 AND the not-a-member filter.
                    var candidates = System.SystemComponent == null
                        ? System.NotAlreadyAMemberFilter
                        : new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.Id), "<>", "{0}".FormatWith(System.SystemComponent.Id))).And(System.NotAlreadyAMemberFilter);
                    if (string.IsNullOrEmpty(searchText))
                    {
                        return candidates;
                    }

                    // The text is wrapped in % wildcards, so "pump" matches any field containing
                    // it, and ILIKE ignores case. The five field tests are ORed together and then
                    // ANDed with the candidates, so a search can never bring back members or the
                    // current component.
                    var pattern = "%{0}%".FormatWith(searchText);
                    return candidates.And(new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", pattern))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", pattern)))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", pattern)))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", pattern)))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", pattern))));
                });

            // DialogRegistryKeys.SelectComponent is the key this dialog registers under. Its size
            // is fixed just before it is shown modally.
            var dialog = new SingleSuggestionDialogViewModel<Occurrence>(getMainWindow(), parameters, button.SetCommandResult, columnBuilder,
                mapperBuilderFactory.Value, DialogRegistryKeys.SelectComponent, Language.GetLang("LANG_SELECT_COMPONENT"));
            dialog.View.Height = 350;
            dialog.View.Width = 500;
            dialog.View.ShowDialog();
        }

        protected override IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // Its check is CanExecute's: no static one decides whether its button is shown.
            return EmptyPermissionChecks;
        }
    }
}
