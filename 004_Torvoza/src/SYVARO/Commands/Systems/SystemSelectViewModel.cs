namespace SYVARO.Commands.Systems
{
    using System.Collections.Generic;
    using System.Linq;
    using Desktop.Common.ViewModels;
    using Desktop.Common.Views;
    using Domain;
    using Frontend.Controls.WPF.GridListView;
    using Infrastructure.Data;
    using Infrastructure.ORM;
    using Torvoza.Galtenix.Language;

    /// <summary>
    /// The system picker of SetSystemCommand: the project's systems by number, searched by number
    /// or name; the occurrence's current system is selected at the start.
    /// </summary>
    public class SystemSelectViewModel : ItemSelectViewModel<Domain.System>
    {
        private readonly ISqlExecuter executer;
        private readonly IProject project;
        private IList<Domain.System> systems;

        public SystemSelectViewModel(ItemSelectView view, Domain.System initialSystem, ISqlExecuter executer, IProject project) : base(view)
        {
            this.executer = executer;
            this.project = project;

            ColumnDefinitions = new GridListViewColumnDefinitionsManager(GetType().FullName);
            ColumnDefinitions.Add(new GridListColumnDefinition("Number", Language.GetLang("LANG_NUMBER")) { DefaultPosition = 1 });
            ColumnDefinitions.Add(new GridListColumnDefinition("Name", Language.GetLang("LANG_NAME")) { DefaultPosition = 2 });
            ColumnDefinitions.Load();

            // The loaded copy of the current system (same id) is the one the list can select.
            SelectedItem = initialSystem == null ? null : Items.FirstOrDefault(x => x.Id == initialSystem.Id);
        }

        protected override void OnSearchValueChanged()
        {
            Refresh();
        }

        protected override IList<Domain.System> RefreshList()
        {
            // Loaded once; a new search only filters the loaded list.
            if (systems == null)
            {
                systems = new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), executer, project)
                    .Get().OrderBy(x => x.Number).ToList();
            }

            if (string.IsNullOrEmpty(SearchValue))
            {
                return systems;
            }

            var searchValue = SearchValue.ToUpper();
            return systems.Where(x => (x.Number != null && x.Number.ToUpper().Contains(searchValue)) ||
                                      (x.Name != null && x.Name.ToUpper().Contains(searchValue))).ToList();
        }
    }
}
