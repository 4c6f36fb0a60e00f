/*
 * Wraps a pane view model in a new PaneContainerViewModel, and throws ArgumentNullException when
 * the view model is null.
 */
using Desktop.Common.Panes;
using System;
using Desktop.Common.Docking;
using Frontend.WPF.View;

namespace Desktop.Common.ViewModels
{
    public class PaneFactory: IPaneFactory
    {
        public IPaneContainerViewModel<IView> CreatePane(IPaneViewModel viewModel)
        {
            ThrowIfViewModelIsNull(viewModel);

            return new PaneContainerViewModel(viewModel);
        }

        private static void ThrowIfViewModelIsNull(IPaneViewModel viewModel)
        {
            if(viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }
        }
    }
}
