/*
 * Registers the IFC module's container bindings, along with the pane and view-model mappings for
 * the IFC viewer. The Ninject module chooses viewer event handlers and hideable navigation tab
 * providers by perspective. It binds the show-room command and the displayable properties provider
 * with no condition. The two registration classes add entries to static maps: one maps a pane GUID
 * to its pane configuration, the other maps the viewer view model to the external object type it
 * shows.
 */
using Desktop.Common;
using Desktop.Common.ModuleRegistration;
using Desktop.Common.Navigation;
using System;
using System.Collections.Generic;
using Desktop.Common.Perspective;
using Desktop.Rooms.Ifc;
using Desktop.Ifc.Commands;
using Desktop.Ifc.Articles;
using Desktop.Ifc.Rooms;
using Desktop.Common.Property.Providers;
using Infrastructure.Extensions;
using Desktop.Common.ViewModels;
using Integration.Ifc.Model;
using Frontend.WPF.View;

namespace Desktop.Ifc.Configuration
{
    public class ExternalConnectionsNinjectModule : Ninject.Modules.NinjectModule
    {
        public override void Load()
        {
            // The occurrence (FF&E) and Articles perspectives share the article handler, while Rooms gets its
            // own; a perspective with no binding here gets no handler from this module.
            Bind<BaseIfcViewerEventHandler>().To<ArticleIfcViewerEventHandler>().WhenInPerspective(ModuleType.Ffe);
            Bind<BaseIfcViewerEventHandler>().To<ArticleIfcViewerEventHandler>().WhenInPerspective(ModuleType.Articles);
            Bind<BaseIfcViewerEventHandler>().To<RoomIfcViewerEventHandler>().WhenInPerspective(ModuleType.Rooms);

            // Occurrence gets the article provider; Articles and Systems get the (empty) system one.
            Bind<IHideableNavigationTabProvider>().To<ArticleHideableNavigationTabProvider>().WhenInPerspective(ModuleType.Ffe);
            Bind<IHideableNavigationTabProvider>().To<SystemHideableNavigationTabProvider>().WhenInPerspective(ModuleType.Articles);
            Bind<IHideableNavigationTabProvider>().To<SystemHideableNavigationTabProvider>().WhenInPerspective(ModuleType.Systems);

            // These two bindings have no perspective condition, so they resolve the same way in
            // every perspective.
            Bind<IShowRoomInIfcViewerCommand>().To<ShowRoomInIfcViewerCommand>();
            Bind<IIfcExternalObjectDisplayablePropertiesProvider>().To<IfcExternalObjectDisplayablePropertiesProvider>();

        }
    }

    public class RegisterCommonGuidMappings : INeedToRegisterGuidMappings
    {
        public void RegisterGuidToTypeMappings()
        {
            // Keys compare ignoring case, so two spellings of one GUID that differ only in letter
            // case cannot both be added here.
            var mappings = new Dictionary<string, PaneConfiguration>(StringComparer.OrdinalIgnoreCase)
            {
                //ifc viewer
                ["{A186CDF5-1F03-4C9D-8F16-9057F7951650}"] = new PaneConfiguration(typeof(IfcViewerViewModel)),
            };
            // Merges these entries into the shared static GUID-to-pane map.
            GuidToPaneConfigurationMap.GuidToPaneConfigurationMapping.AddRangeUnique(mappings);
        }
    }

    public class RegisterCommonViewModelMappings : INeedToRegisterViewModelMappings
    {
        public void RegisterViewModelMappings()
        {
            // Each pair maps a view model type to the model type it is registered against in
            // ViewModelMapper.
            new Dictionary<Type, Type>
            {
                { typeof (IfcViewerViewModel), typeof(IfcExternalObject) },
            }.ForEach(kvp => ViewModelMapper.AddViewModelTypeMapping(kvp.Key, kvp.Value));
        }
    }
}
