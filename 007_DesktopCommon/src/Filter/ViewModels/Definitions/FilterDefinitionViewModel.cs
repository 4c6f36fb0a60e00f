/*
 * Lists the stored filter definitions for TItem's entity type and lets the user select, replace or
 * delete one. Selecting a definition deserializes it and fires SelectedFilterChanged.
 * FilterHasChanged marks the edited filter dirty, which enables Create and Replace. Replace and
 * Delete each ask for confirmation, write through the filter service, and then reload the list
 * from the database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using Desktop.Common.Filter.Views.Definitions;
using Domain;
using Domain.Services.Filter;
using Domain.Services.Filter.Serialization;
using Frontend.WPF.Services;
using Frontend.WPF.ViewModel;
using Infrastructure.Data;
using Infrastructure.Notification;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Torvoza.Galtenix.Language;

namespace Desktop.Common.Filter.ViewModels.Definitions
{
    public class FilterDefinitionViewModel<TItem> : ViewModelBase<FilterDefinitionView> where TItem : DbParametricItem, new()
    {
        /// <summary>
        /// Supplies the current filter in serialized form when a definition is replaced.
        /// </summary>
        private readonly Func<SerializedFilter> filterFunc;
        private readonly IMessageBoxService dialogService;
        private readonly IFilterDefinitionService filterService;
        private readonly ISqlExecuter executer;

        /// <summary>
        /// Set by FilterHasChanged; nothing in this class clears it. Once it is set, Replace is
        /// enabled for any selected definition.
        /// </summary>
        private bool isDirty;

        private FilterDefinition selectedFilter;

        public WeakEvent<SerializedFilter> SelectedFilterChanged = new WeakEvent<SerializedFilter>();

        public FilterDefinitionViewModel(FilterDefinitionView view, Func<SerializedFilter> filterFunc, IMessageBoxService dialogService, IFilterDefinitionService filterService, ISqlExecuter executer) : base(view)
        {
            this.filterFunc = filterFunc;
            this.dialogService = dialogService;
            this.filterService = filterService;
            this.executer = executer;
            this.Definitions = this.GetFromDB();

            this.View.Create += this.OnCreate;
            this.View.Replace += this.OnReplace;
            this.View.Delete += this.OnDelete;
        }

        public IList<FilterDefinition> Definitions { get; private set; }
        public FilterDefinition SelectedFilter
        {
            get
            {
                return this.selectedFilter;
            }
            set
            {
                this.selectedFilter = value;
                // Selecting the leading null "none" entry fires no event, but CanDelete and
                // CanReplace are still renotified and become false.
                if (this.selectedFilter != null)
                {
                    this.SelectedFilterChanged.Fire(SerializedFilter.FromString(value.Definition));
                }
                this.Notify(() => this.CanDelete);
                this.Notify(() => this.CanReplace);
            }
        }

        public bool CanDelete
        {
            get
            {
                return this.selectedFilter != null;
            }
        }

        public bool CanReplace
        {
            get
            {
                return this.selectedFilter != null && this.isDirty;
            }
        }

        public bool CanCreate
        {
            get { return this.isDirty; }
        }

        public void FilterHasChanged()
        {
            this.isDirty = true;
            this.Notify(() => this.CanReplace);
            this.Notify(() => this.CanCreate);
        }

        private void OnCreate()
        {
        }

        private void OnReplace()
        {
            // Only an answer of No aborts; any other result goes ahead.
            if (this.dialogService.Show(string.Format(Language.GetLang("LANG_CONFIRM_REPLACE_FILTER"), this.SelectedFilter.Name), Language.GetLang("LANG_SAVE_FILTER"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            // SaveDefinition returns null when the service reports failure, so a failed save
            // leaves nothing selected after the reload.
            FilterDefinition definition = this.SaveDefinition(this.SelectedFilter, this.filterFunc());
            this.Definitions = this.GetFromDB();
            
            // Assigns the field rather than the property, so SelectedFilterChanged is not fired
            // again for the saved filter.
            this.selectedFilter = definition;
            Notify(() => this.Definitions);
            Notify(() => this.SelectedFilter);
        }

        private void OnDelete()
        {
            if (this.dialogService.Show(string.Format(Language.GetLang("LANG_CONFIRM_DELETE_FILTER"), this.SelectedFilter.Name), Language.GetLang("LANG_DELETE_FILTER"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.No)
            {
                return;
            }

            this.filterService.DeleteFilter(SelectedFilter);
            this.Definitions = this.GetFromDB();

            Notify(() => this.Definitions);
            Notify(() => this.SelectedFilter);
        }

        private IList<FilterDefinition> GetFromDB()
        {
            DbItemMapperBuilderBase<FilterDefinition> search = new DbItemMapperBuilderBase<FilterDefinition>(DbItemMapperManager.GetInstance<FilterDefinition>(), this.executer);

            // Matches on TItem's simple type name. For example, TItem Order selects rows whose
            // EntityTypeName is "Order".
            List<FilterDefinition> searches = search.Filter(f => f.Where(x => x.EntityTypeName).IsEqualTo(typeof(TItem).Name)).Get().ToList();

            // The leading null is the "none" choice, so the list holds one entry more than the
            // stored definitions.
            return new List<FilterDefinition> { (FilterDefinition)null }.Concat(searches).ToList(); // add 'none' to list
        }

        private FilterDefinition SaveDefinition(FilterDefinition definition, SerializedFilter filter)
        {
            // The entity type name is taken from the serialized filter, not kept from the existing
            // definition.
            definition.EntityTypeName = filter.FilterType;
            definition.Definition = filter.ToString();

            if (!this.filterService.SaveFilter(definition))
            {
                return null;
            }

            return definition;
        }
    }
}
