/*
 * Lets the user pick an occurrence as the component of one given system through a single-selection
 * suggestion dialog. It runs only when invoked with a GuiElementButton, and it is enabled when the
 * system is not read-only for the user. The dialog lists occurrences sorted by article number and
 * leaves out those already in the system as well as the current component. It narrows the list
 * with a case-insensitive substring search over classification numbers and the article's number,
 * name and BIM id. The chosen occurrence goes to the button's SetCommandResult and is not written
 * to the system here.
 */
using Desktop.Common.Notification;
using Desktop.Common.Commands;
using System;
using Torvoza.Galtenix.Language;
using Domain;
using Desktop.Common.DynGui.GuiElements;
using Domain.Services;
using Model=Desktop.Common.Dialogs.EntitySelection.Single;
using Infrastructure.ORM;
using Frontend.Controls.WPF.Lists;
using Frontend.Controls.WPF.GridListView;
using Desktop.Common.Dialogs.EntitySelection.Single;
using Frontend.Controls.WPF.GridListView.Builders;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Attribute;
using Infrastructure.Data;
using Torvoza.Galtenix.Library;
using Torvoza.Galtenix.Classes;
using Infrastructure.Extensions;
using IUser = Domain.IUser;
using Occurrence = Domain.Occurrence;

namespace SYVARO.Systems.Commands
{
    public class SetSystemComponentCommand : MidafenCommand
    {
        readonly Domain.System system;
        readonly IUser currentUser;

        public SetSystemComponentCommand(Mediator scope, Domain.System system, IUser currentUser) : base(scope)
        {
            this.system = system;
            this.currentUser = currentUser;
        }

        // Its checks are in CanExecute; no static ones decide whether its button is shown.
        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions() => System.Linq.Enumerable.Empty<IStaticPermissionCheck>();

        public override string Title
        {
            get { return string.Empty; }
        }

        public override bool CanExecute(object parameter)
        {
            return !system.IsReadOnly(currentUser);
        }

        public override void Execute(object parameter)
        {
            // The type match is exact, so null or a subclass of GuiElementButton makes the command
            // do nothing.
            if (parameter == null || parameter.GetType() != typeof(GuiElementButton)) return;
            var parameterButton = (GuiElementButton)parameter;

            // Sorting uses the related article's Number. The default columns are the article's
            // number, BIM id and name, followed by the occurrence's classification number.
            var parameters = new ItemListParameters<Occurrence>()
                .SortBy(Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>().GetRelatedMapper(x => x.Article).GetProperty(x => x.Number))
                .DefaultColumns(cb =>
                {
                    cb.SetDefaultColumn(o => o.Article, a => a.Number);
                    cb.SetDefaultColumn(o => o.Article, a => a.BimId);
                    cb.SetDefaultColumn(o => o.Article, a => a.Name);
                    cb.SetDefaultColumn(o => o.ClassificationNumber);
                })
                .SearchFilter(searchText =>
                {
                    var occurrenceMapper = Frontend.Infrastructure.LegacyItemPropertyMapperFactory.Create<Occurrence>();
                    var articleMapper = occurrenceMapper.GetRelatedMapper(x => x.Article);
                    // An empty search still applies the exclusion filters, so members and the
                    // current component stay out of the list.
                    if (string.IsNullOrEmpty(searchText))
                    {
                        if (system.SystemComponent == null)
                        {
                            return system.NotAlreadyAMemberFilter;
                        }
                        // Excludes the current component by id. For example, component id 42 gives
                        // Id <> 42.
                        var filterWhenSystemHasComponent = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.Id), "<>", "{0}".FormatWith(system.SystemComponent.Id)));
                        return filterWhenSystemHasComponent.And(system.NotAlreadyAMemberFilter);
                    }

                    // The search text is wrapped in % on both sides and the five column matches
                    // are joined with Or, so "pump" matches any row with that text in any of those
                    // columns.
                    var classificationFilter = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%"
                        .FormatWith(searchText)))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.ClassificationNumber), "ILIKE", "%{0}%"
                        .FormatWith(searchText))))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Number), "ILIKE", "%{0}%"
                        .FormatWith(searchText))))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.Name), "ILIKE", "%{0}%"
                        .FormatWith(searchText))))
                        .Or(new DbFilter(new DbFilterAttribute(articleMapper.GetDbProperty(x => x.BimId), "ILIKE", "%{0}%"
                           .FormatWith(searchText))));

                    // Without a component, only the membership exclusion is combined with the
                    // search.
                    if (system.SystemComponent == null)
                    {
                        return system.NotAlreadyAMemberFilter.And(classificationFilter);
                    }
                    var filterWhenHasComponent = new DbFilter(new DbFilterAttribute(occurrenceMapper.GetDbProperty(x => x.Id), "<>", "{0}".FormatWith(system.SystemComponent.Id)));
                    return filterWhenHasComponent.And(system.NotAlreadyAMemberFilter).And(classificationFilter);
                });
            
            // The dialog is keyed "SelectComponent" and loads its items with its own SqlExecuter
            // and the current project instance.
            var singleSuggestionDialogViewModel = new SingleSuggestionDialogViewModel<Occurrence>(
                Scope.Views.DialogOwner, parameters, OkCallbackAction(parameterButton), 
                new Domain.Services.DbItemMapperBuilderFactory(new SqlExecuter(), ProjectBase.CurrentInstance), "SelectComponent", Language.GetLang("LANG_SELECT_COMPONENT"));
            singleSuggestionDialogViewModel.View.Height = 350;
            singleSuggestionDialogViewModel.View.Width = 500;
            // Opens modally, and the selection reaches the button through OkCallbackAction.
            singleSuggestionDialogViewModel.View.ShowDialog();
        }

        /// <summary>
        /// Uses the button's SetCommandResult as the dialog's OK callback, so the selected
        /// occurrence is handed to that button.
        /// </summary>
        static Action<Occurrence> OkCallbackAction(GuiElementButton element)
        {
            return element.SetCommandResult;
        }
    }
}
