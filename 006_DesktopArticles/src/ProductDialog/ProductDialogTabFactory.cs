/*
 * Holds the services the product dialog's tabs need and builds a tab on each request, so every
 * call returns a new tab view model.
 */
using System;
using Desktop.Common.Commands;
using Desktop.Common.Files;
using Desktop.Common.Images.ViewModels;
using Frontend.Infrastructure.Notification;
using Infrastructure.Preferences;

namespace Desktop.Articles.ProductDialog
{
    /// <summary>
    /// The product dialog's tabs: the images tab and a documents tab whose add and link buttons act
    /// on products.
    /// </summary>
    public class ProductDialogTabFactory : IProductDialogTabFactory
    {
        private readonly Mediator scope;
        private readonly Func<ImageTabViewModel> imageTabFactory;
        private readonly Func<DialogFilePanelViewModel> filePanelFactory;
        private readonly ICommandFactory cmdFactory;
        private readonly IUserPreferenceService preferenceService;

        public ProductDialogTabFactory(Mediator scope, Func<ImageTabViewModel> imageTabFactory, Func<DialogFilePanelViewModel> filePanelFactory,
            ICommandFactory cmdFactory, IUserPreferenceService preferenceService)
        {
            this.scope = scope;
            this.imageTabFactory = imageTabFactory;
            this.filePanelFactory = filePanelFactory;
            this.cmdFactory = cmdFactory;
            this.preferenceService = preferenceService;
        }

        /// <summary>
        /// The image tab comes wholly from the injected factory; nothing is configured here.
        /// </summary>
        public ImageTabViewModel CreateImagesTab() => imageTabFactory();

        /// <summary>
        /// The document tab gets the shared scope and panel factory, with its add and link commands
        /// fixed to the product versions from the command factory. Every other button is chosen by
        /// the tab itself.
        /// </summary>
        public DocumentTabViewModel CreateDocumentTab() =>
            new DocumentTabViewModel(scope, filePanelFactory, cmdFactory, preferenceService,
                cmdFactory.Create<AddProductFileCommand>(), cmdFactory.Create<LinkFilesToProductsCommand>());
    }
}
