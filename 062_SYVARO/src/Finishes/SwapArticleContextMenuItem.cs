/*
 * Context menu entry that offers replacement articles for the selected occurrences in the grid.
 * Each time the menu opens, the submenu is rebuilt from suggestions given by an article swapper
 * from the configured container. The entry stays disabled unless every selected occurrence is
 * swappable and at least one suggestion exists.
 */
using Domain;
using Domain.Services;
using Frontend.Controls.WPF.GridListView;
using Frontend.WPF.Framework.Interaction;
using Infrastructure.Framework.Configuration;
using System.Linq;
using System.Windows.Controls;
using Frontend.Infrastructure.Commands;
using Infrastructure.Extensions;

namespace SYVARO.Finishes
{
    public class SwapArticleContextMenuItem : ContextMenuItem
    {
        private IArticleSwapper swapper;

        private IArticleSwapper Swapper
        {
            // Resolved on first use and cached for the life of the menu item.
            get { return swapper ?? (swapper = Configure.Instance.Container.Get<IArticleSwapper>()); }
        }

        protected override void OnContextMenuOpening(object sender, ContextMenuEventArgs args)
        {
            var viewModel = DataContext as ViewModel;
            if (viewModel == null)
            {
                return;
            }

            GridListView gridListView = (GridListView)sender;
            // Submenu entries from the previous opening are discarded before rebuilding.
            SubItems.Clear();

            var occurrences = viewModel.SelectedOccurrences;
            this.IsEnabled = false;

            if (occurrences != null && occurrences.Any() && occurrences.All(occurrence => occurrence.Item.IsSwappable))
            {
                var articles = Swapper.GetSuggestions(occurrences.Select(occurrence => occurrence.Item)).ToList();

                if (articles.Any())
                {
                    this.IsEnabled = true;
                    // Entries are made per selected occurrence, each swapping only that
                    // occurrence. With two rows selected and three suggestions, six entries
                    // appear.
                    foreach (var occurrenceViewModel in occurrences)
                    {
                        articles.Select(
                            article => new ContextMenuItem()
                            {
                                Title = string.Format("{0} - {1}", article.Number, article.Name),
                                Command = DelegateCommand.Create(() =>
                                {
                                    Swapper.Swap(occurrenceViewModel.Item, article);
                                    // After the swap, the row's change state is refreshed and the
                                    // grid is redrawn so colours and values update.
                                    occurrenceViewModel.RefreshHasChanges();
                                    gridListView.ForceRefresh();
                                })
                            }).ForEach(SubItems.Add);
                    }
                }
            }

            base.OnContextMenuOpening(sender, args);
        }
    }
}
