/*
 * Works out which perspective a Ninject request belongs to by trying three sources in order. These
 * are an explicit "module" parameter, the class receiving the injection, and the module currently
 * shown. The first two walk from the current context up through parent requests, so a value set on
 * an outer request reaches its nested dependencies. Throughout, default(ModuleType) means "not
 * found", so a parameter or map entry carrying that value is passed over and the next source
 * decides.
 */
using Desktop.Articles.Navigation;
using Desktop.Common;
using Desktop.Common.Articles;
using Desktop.Common.Firms.ViewModels;
using Desktop.Common.MainViews;
using Desktop.Common.Perspective;
using Desktop.Systems.Navigation;
using Galtenix.Client.MainViews.Articles;
using Galtenix.Client.MainViews.Documents;
using Galtenix.Client.MainViews.Firms;
using Galtenix.Client.MainViews.Firms.Tabs;
using Galtenix.Client.MainViews.RoomTemplates;
using Galtenix.Client.MainViews.Rooms;
using Galtenix.Client.MainViews.Systems;
using Galtenix.Client.Shell.FunctionProgram;
using Frontend.Infrastructure;
using Infrastructure;
using Ninject;
using Ninject.Activation;
using Ninject.Parameters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galtenix.Client.Configuration
{
    public class PerspectiveNinjectHelper : IPerspectiveNinjectHelper
    {
        /// <summary>
        /// Keys are matched exactly against the declaring type of the injection target, so a
        /// subclass of a listed type is not recognised.
        /// </summary>
        private static readonly Dictionary<Type, ModuleType> TypePerspectiveMap = new Dictionary<Type, ModuleType>
        {
            // Global configurations
            { typeof (RoomFinishesEquipmentListToolbarGroup), ModuleType.Rooms },
            { typeof (RoomEquipmentListToolbarGroup), ModuleType.Rooms },
            { typeof (EquipmentListToolbarGroup), ModuleType.Rooms },
            { typeof (RoomPerspectiveToolbarConfiguration), ModuleType.Rooms },
            { typeof (FinishesEquipmentListToolbarGroup), ModuleType.Rooms },

            { typeof (RoomTemplateFinishesEquipmentListToolbarGroup), ModuleType.RoomTemplates },
            { typeof (RoomTemplateEquipmentListToolbarGroup), ModuleType.RoomTemplates },
            { typeof (RoomTemplatesPerspectiveToolbarConfiguration), ModuleType.RoomTemplates },

            { typeof (ArticlePerspectiveToolbarConfiguration), ModuleType.Articles },
            { typeof (SystemPerspectiveToolbarConfiguration), ModuleType.System },
            { typeof (DocumentPerspectiveToolbarConfiguration), ModuleType.Documents },
            { typeof (FirmsPerspectiveToolbarConfiguration), ModuleType.Firms },

            { typeof (FunctionProgramViewModel), ModuleType.FunctionProgram },

            // Global navigation view models
            { typeof (SystemNavigationPaneViewModelProvider), ModuleType.System },
            { typeof (ArticleNavigationPaneViewModelProvider), ModuleType.Articles },

            // Global import/export tabs
            { typeof (ArticleImportExportTab), ModuleType.Articles },
            { typeof (CompanyImportExportTab), ModuleType.Firms },
        };

        public ModuleType GetPerspectiveFromContext(IContext context)
        {
            var typeFromParameters = DetermineFromParameters(context);
            if (typeFromParameters != default(ModuleType))
            {
                return typeFromParameters;
            }

            var perspectiveFromRequestingServiceType = DeterminePerspectiveFromRequestingServiceType(context);
            if (perspectiveFromRequestingServiceType != default(ModuleType))
            {
                return perspectiveFromRequestingServiceType;
            }

            // This is reached only when neither walk up the contexts found a value.
            return GetPerspectiveFromCurrentModule(context);
        }

        private static ModuleType GetPerspectiveFromCurrentModule(IContext context)
        {
            var currentModule = context.Kernel.Get<IModuleManager>().CurrentModule;
            if (currentModule != null)
            {
                return currentModule.ModuleType;
            }

            // With no current module, debug builds throw unless the context is allowed outside a
            // perspective or a dialog mediator exists. Other builds return the default.
            if (GaltenixInfo.DebugBuild() && !context.IsAllowedOutsidePerspective() && DialogStatus.GetDialogMediator() == null)
            {
                throw new InvalidOperationException($"Unable to determine which perspective this was called from. Type was: {context.Request.Service}");
            }

            return default(ModuleType);
        }

        private static ModuleType DetermineFromParameters(IContext context)
        {
            while (true)
            {
                if (context == null)
                {
                    return default(ModuleType);
                }

                // SingleOrDefault throws if one context has two parameters named "module", and the
                // name comparison is case-sensitive.
                var param = context.Parameters.SingleOrDefault(parameter => parameter.Name.Equals("module"));
                if (param != null)
                {
                    // The value is unboxed to ModuleType, so a parameter value of an unrelated
                    // type throws InvalidCastException.
                    return (ModuleType)param.GetValue(context, null);
                }

                // Example: a "module" parameter of Rooms on a top-level request is found by a
                // dependency two levels down, by climbing to the parent and then the grandparent.
                context = context.Request.ParentContext;
            }
        }

        private static ModuleType DeterminePerspectiveFromRequestingServiceType(IContext context)
        {
            while (true)
            {
                if (context == null)
                {
                    return default(ModuleType);
                }

                // A root request made directly on the kernel has no target, so the walk moves to
                // its parent, which is null and ends the loop with the default. Example: a
                // ModuleType injected into the constructor of ArticleImportExportTab returns
                // Articles.
                var declaringType = context.Request.Target?.Member.DeclaringType;
                if (declaringType != null && TypePerspectiveMap.ContainsKey(declaringType))
                {
                    return TypePerspectiveMap[declaringType];
                }

                context = context.Request.ParentContext;
            }
        }
    }
}
