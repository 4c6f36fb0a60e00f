/*
 * Builds the model equipment panel. After a login check and a permission check, it asks the
 * view-model factory for a view model with the default ArchiCAD filter and binds it to a user
 * control from the injection factory.
 */
using Domain;
using Frontend.Infrastructure;
using AddIns.Frontend.WPF.Panel;
using System;
using System.Windows.Controls;

namespace Torvoza.Galtenix.ArchiCAD.Dialogs
{
    public class ModelEquipmentPaneFactory
    {
        private readonly Lazy<ILoginProvider> loginProvider;
        private readonly Lazy<IUserPermission> currentUser;
        private readonly Lazy<ModelEquipmentListViewModelFactory> viewModelFactory;
        private readonly IInjectionFactory<ModelEquipmentListViewUserControl> userControlFactory;

        public ModelEquipmentPaneFactory(Lazy<ILoginProvider> loginProvider,
            Lazy<IUserPermission> currentUser,
            Lazy<ModelEquipmentListViewModelFactory> viewModelFactory,
            IInjectionFactory<ModelEquipmentListViewUserControl> userControlFactory)
        {
            this.loginProvider = loginProvider;
            this.currentUser = currentUser;
            this.viewModelFactory = viewModelFactory;
            this.userControlFactory = userControlFactory;
        }

        public UserControl CreateView()
        {
            // Throws AddOnException rather than returning null when login fails, so callers get no
            // panel and must handle the exception.
            if(!this.loginProvider.Value.EnsureLoggedIn())
            {
                throw new AddOnException("Login to galteNix is required");
            }

            var userRight = this.currentUser.Value.EquipmentRights;

            // Larger EquipmentRights values mean fewer rights: Read or anything below it passes,
            // and any weaker right is refused (as the Revit plug-in's model equipment commands).
            if (userRight > Domain.PermissionLevel.Read)
            {
                // Thrown before any view model is built, so a refused user triggers none of the
                // configuration loading in Create.
                throw new GaltenixException($"You don't have a necessary permission to use this feature.");
            }


            // Create can itself throw when the room or article configuration is invalid; that
            // exception propagates to the caller of CreateView.
            var viewmodel = this.viewModelFactory.Value.Create(DefaultArchicadFilter.Default);

            var view = userControlFactory.Create();
            view.DataContext = viewmodel;

            return view;
        }
    } 
}
