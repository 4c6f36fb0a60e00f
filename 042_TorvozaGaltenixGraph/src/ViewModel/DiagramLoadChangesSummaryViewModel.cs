/*
 * Model for a closable dialog that lists the text lines describing diagram changes found while
 * loading.
 */
using System.Collections.ObjectModel;
using Frontend.WPF.ViewModel;
using Frontend.Infrastructure.Commands;

namespace Torvoza.Galtenix.Graph.ViewModel
{
    internal class DiagramLoadChangesSummaryViewModel : ViewModelBase
    {
        #region ctors

        public DiagramLoadChangesSummaryViewModel(ObservableCollection<string> diagramChanges)
        {
            DiagramChanges = diagramChanges;
            this.CloseCommand = new DelegateCommand(base.Close);
        }

        #endregion ctors

        /// <summary>
        /// Closing is delegated to the base view model.
        /// </summary>
        public DelegateCommand CloseCommand { get; }
        public ObservableCollection<string> DiagramChanges { get; }
    }
}
