/*
 * Supplies the IFC systems of the current object store to the sync process for domain systems. The
 * constructor fetches the system configuration from the provider twice, once for the base handler
 * and once for the SyncManager it builds. GetExternalItems reads all IfcSystem entities on first
 * use, wraps each one, and keeps the list until OnDataSourceChanged clears it. Read failures are
 * passed to the exception handler and produce an empty list. The cache then stays null, so the
 * next call tries the store again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ifc.Base;
using Integration.Desktop;
using Integration.Concepts;
using Integration.Concepts.ExternalDataSources;
using Integration.Concepts.ExternalDataSources.Systems;
using Frontend.WPF.Services;

namespace Integration.Ifc.Systems
{
    [System.CLSCompliant(false)]
    public class IfcSystemHandler : IfcObjectHandler<Domain.System, IExternalSystem>
    {
        private readonly Func<IIfcObjectStore> getStore;
        /// <summary>
        /// Filled on the first successful read and cleared when the data source
        /// changes.
        /// </summary>
        private IList<IfcSystem> cachedResult;

        public IfcSystemHandler(IExternalDataSourceExceptionHandler exceptionHandler, IIfcConfigurationProvider configurationProvider, Domain.IUserPermission userPermission, Infrastructure.Data.ISqlExecuter executer, IMessageBoxService messageBoxService, Func<IIfcObjectStore> getStore)
            : base(exceptionHandler, configurationProvider.GetSystemConfiguration(), new Desktop.SyncManager<IExternalSystem, Domain.System>(configurationProvider.GetSystemConfiguration(), userPermission, executer, messageBoxService, ""), false)
        {
            this.getStore = getStore;
        }


        /// <summary>
        /// This handler provides no external attribute manager.
        /// </summary>
        public override IExternalAttributeManager ExternalAttributeManager => null;

        public static IfcSystemHandler Create(IExternalDataSourceExceptionHandler exceptionHandler, IIfcConfigurationProvider configurationProvider, Domain.IUserPermission userPermission, Infrastructure.Data.ISqlExecuter executer, IMessageBoxService messageBoxService, Func<IIfcObjectStore> getStore)
        {
            return new IfcSystemHandler(exceptionHandler, configurationProvider, userPermission, executer, messageBoxService, getStore);
        }

        public override void OnDataSourceChanged()
        {
            cachedResult = null;
        }

        public override IEnumerable<IExternalSystem> GetExternalItems()
        {
            try
            {
                // getStore is called only when the cache is empty, so after a data source change
                // the next read uses the store current at that time.
                cachedResult = cachedResult ??
                    getStore().GetAll<global::Ifc.Base.IfcClasses.IfcSystem>("", "", 0).Select(o => new Systems.IfcSystem(o)).ToList();
                return cachedResult;
            }
            catch (Exception ex)
            {
                ExceptionHandler.HandleException(ex);
                return new List<IExternalSystem>();
            }
        }


    }
}
