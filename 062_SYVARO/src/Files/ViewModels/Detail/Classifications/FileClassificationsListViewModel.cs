/*
 * Holds the list of chosen file classifications shown in a grid with Name and FullPath columns. It
 * raises SelectionChanged whenever Selection is assigned. It raises DoubleClick only when the view
 * is double-clicked while an item is selected. HasChanged records whether the list was replaced
 * after its first load.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.ViewModel;
using Infrastructure.Notification;
using Torvoza.Galtenix.Language;
using SYVARO.Files.Views.Classifications;

namespace SYVARO.Files.ViewModels.Detail.Classifications
{
    public class FileClassificationsListViewModel : ViewModelBase<FileClassificationsListView>
    {
        private FileClassification selection;
        public WeakEvent SelectionChanged = new WeakEvent();
        public WeakEvent DoubleClick = new WeakEvent();

        public FileClassificationsListViewModel(FileClassificationsListView view) : base(view)
        {
            View.DoubleClick += OnDoubleClick;

            ColumnDefinitions = new GridListViewColumnDefinitionsManager(new[]
            {
                new GridListColumnDefinition("Name", Language.GetLang("LANG_NAME"))
                {
                    DefaultWidth = 200
                },
                new GridListColumnDefinition("FullPath", Language.GetLang("LANG_FULL_NAME"))
                {
                    DefaultWidth = 200
                }
            });
        }

        public IEnumerable<FileClassification> FileClassifications { get; private set; }
        public bool HasChanged { get; set; }

        public FileClassification Selection
        {
            get { return selection; }
            set
            {
                // The event fires on every assignment, including when the same value or null is
                // assigned again.
                selection = value;
                SelectionChanged.Fire();
            }
        }

        public GridListViewColumnDefinitionsManager ColumnDefinitions { get; private set; }

        public void ChangeList(IEnumerable<FileClassification> list)
        {
            // The first ChangeList call is treated as the initial load and does not mark a change;
            // every later call sets HasChanged.
            if (FileClassifications != null)
            {
                HasChanged = true;
            }

            // The incoming sequence is copied into a new list, so later changes to the caller's
            // sequence do not show up in the grid.
            FileClassifications = list.ToList();
            Notify(() => FileClassifications);
        }

        public void OnDoubleClick()
        {
            if (Selection != null)
            {
                DoubleClick.Fire();
            }
        }
    }
}
