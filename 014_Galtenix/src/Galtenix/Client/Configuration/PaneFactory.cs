/*
 * Wraps each pane view model in a new PaneContainerViewModel and rejects null with
 * ArgumentNullException before anything is built.
 */
using System;
using Desktop.Common.Panes;
using Galtenix.Client.Shell.Perspectives;
using Frontend.WPF.View;

namespace Galtenix.Client.Configuration
{
    class PaneFactory : IPaneFactory
    {
        public IPaneContainerViewModel<IView> CreatePane(IPaneViewModel viewModel)
        {
            if (viewModel == null)
            {
                throw new ArgumentNullException("viewModel");
            }
            return new PaneContainerViewModel(viewModel);
        }
    }
}
