namespace Frontend.WPF.Configuration
{
    using Frontend.WPF.Dialogs;
    using Ninject.Modules;

    /// <summary>
    /// Binds the WPF services of this part that the program's windows and view models take: dialogs,
    /// file dialogs and resource lookup. The dialog service keeps the views registered as dialog
    /// owners, so there is one for the application.
    /// </summary>
    public class FrontendWpfNinjectModule : NinjectModule
    {
        public override void Load()
        {
            Bind<IDialogHelper>().To<DialogHelper>();
            Bind<IDialogService>().To<DialogService>().InSingletonScope();
            Bind<IOpenFileDialogService>().To<OpenFileDialogService>();
            Bind<IWpfUtilWrapper>().To<WpfUtilWrapper>();
            Bind<IResourceLocator>().To<ResourceLocator>();
        }
    }
}
