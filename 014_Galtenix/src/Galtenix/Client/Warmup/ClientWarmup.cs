/*
 * Loads types, icons and user data ahead of use in two phases around login. PreLogin initializes
 * the rich text box on the calling thread and queues assembly and icon preloading to the thread
 * pool. PostLogin queues user-data preloading, wrapped by CommonWarmUp.Safely, then runs mapper
 * and cache preloading on the calling thread. Nothing here waits for the queued work.
 */
using System;
using Desktop.Common;
using Domain;
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Frontend.WPF.Icons;
using Infrastructure.ORM;
using Microsoft.CSharp;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Runtime.InteropServices;
using System.Windows.Forms.Integration;
using Microsoft.Windows.Themes;
using Telerik.Windows.Controls;
using Telerik.Windows.Documents.FormatProviders.Html;
using Telerik.Windows.Documents.Flow.Model;
using Telerik.Windows.Controls.Navigation;
using Telerik.Windows.Data;
using System.Threading;
using System.Windows.Controls.Ribbon;
using Accessibility;
using Environment = System.Environment;
using Frontend.Controls.WPF;
using Infrastructure.ORM.Property;

namespace Galtenix.Client.Warmup 
{
    static class ClientWarmUp
    {
        public static void PreLogin()
        {
            RadRichTextBoxWarmup.InitializeRadRichTextBox();

            ThreadPool.QueueUserWorkItem(PreloadAssemblies);
            ThreadPool.QueueUserWorkItem(PreloadIconsAndImages);
        }

        public static void PostLogin()
        {
            ThreadPool.QueueUserWorkItem(CommonWarmUp.Safely(PreloadUserData));
            CommonWarmUp.PreloadMappersAndCache();
        }

        private static void PreloadAssemblies(object state)
        {
            // These make GC.KeepAlive calls so that class is loaded but not garbage collected. From now on the class will stay in memory when it is accessed the first time in user code.

            GC.KeepAlive(typeof (RadDocking));
            GC.KeepAlive(typeof(RadWindowInteropHelper));

            // Version(6, 2) has no build number and so compares lower than any 6.2.x value;
            // 6.2.9200 therefore passes, and only versions below 6.2 skip RadRichTextBox.
            if (Environment.OSVersion.Version > new Version(6, 2))
                GC.KeepAlive(typeof(RadRichTextBox));

            GC.KeepAlive(typeof(RadControl));
            GC.KeepAlive(typeof(HtmlDataProvider));
            GC.KeepAlive(typeof(RadFlowDocument));
            GC.KeepAlive(typeof(TableDefinition));
            GC.KeepAlive(typeof(CompositionError));
            GC.KeepAlive(typeof(Ribbon));
            GC.KeepAlive(typeof(ClassicBorderDecorator));
            GC.KeepAlive(typeof(CSharpCodeProvider));
            GC.KeepAlive(typeof(DynamicMetaObjectBinder));
            GC.KeepAlive(typeof(CAccPropServicesClass));
            GC.KeepAlive(typeof(ElementHost));
            GC.KeepAlive(typeof(ComEventsHelper));

            DbItemMapperManager.ForceInitMapperTypes();
        }

        private static void PreloadIconsAndImages(object state)
        {
            IconManager.PreloadIconGroups(false);
        }

        /// <summary>
        /// Does nothing when no user is registered. The view filter is fetched and its result
        /// discarded, only for users with room read permission or admin rights.
        /// </summary>
        private static void PreloadUserData(object state)
        {
            var user = Container.Instance.Get<IUser>();
            if (user == null)
                return;

            user.PreloadUserData();
            if (user.RoomRights.HasReadPermission() || user.IsAdmin)
            {
                Container.Instance.Get<Domain.IRoomRdsViewFilterManager>().GetCurrentViewFilter();
            }
        }
    }
}
