/*
 * Collects the native delegates handed over through its settable properties and binds each
 * non-null one as a constant in the Ninject kernel; the Methods proxies fetch these same delegate
 * types from Container.Instance. EnsureAllMethodsAreRegistered must run after the properties are
 * assigned. It walks all the delegate properties, binds the ones that are present and records the
 * type of each missing one. A missing entry does not stop the walk, so one
 * NativeImplementationMissingException names every gap at the end and goes to
 * ErrorHandler.HandleException. The bindings made for the present delegates stay in place either
 * way.
 */
using Frontend.Infrastructure;
using Frontend.Infrastructure.DI;
using Torvoza.Galtenix.ArchiCAD.Native.Methods;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.ArchiCAD.Native
{
    public class NativeMethodsRegistry : INativeMethodsRegistry
    {
        /// <summary>
        /// Filled by RegisterMethod with the delegate type of each property that was null.
        /// </summary>
        private List<Type> missingNativeImplementations = new List<Type>();

        /// <summary>
        /// Each property below holds one native callback; a null value at registration time is
        /// reported as missing instead of being bound.
        /// </summary>
        public GetObjectsDelegate GetObjectsDelegate { get; set; }

        public GetObjectsInRoomDelegate GetObjectsInRoomDelegate { get; set; }

        public GetParamsDelegate GetParamsDelegate { get; set; }

        public GetSelectedZonesDelegate GetSelectedZonesDelegate { get; set; }

        public GetZonePropertiesDelegate GetZonePropertiesDelegate { get; set; }

        public GetZonesDelegate GetZonesDelegate { get; set; }

        public ReadIFCAttributesDelegate ReadIFCAttributesDelegate { get; set; }

        public ReadIFCPropertiesDelegate ReadIFCPropertiesDelegate { get; set; }

        public SelectObjectsDelegate SelectObjectsDelegate { get; set; }

        public SelectZoneDelegate SelectZoneDelegate { get; set; }

        public SetParamsDelegate SetParamsDelegate { get; set; }

        public UpdateMenuAfterLoginDelegate UpdateMenuAfterLoginDelegate { get; set; }

        public WriteIFCAttributeValueDelegate WriteIFCAttributeValueDelegate { get; set; }

        public WriteIFCPropertyValueDelegate WriteIFCPropertyValueDelegate { get; set; }

        public GetZoneParametersDelegate GetZoneParametersDelegate { get; set; }

        public GetObjectParametersDelegate GetObjectParametersDelegate { get; set; }

        public GetElementLinkInfoDelegate GetElementLinkInfoDelegate { get; set; }

        public GetObjectPropertiesDelegate GetObjectPropertiesDelegate { get; set; }

        public ReadElementPropertyValuesDelegate ReadElementPropertyValuesDelegate { get; set; }

        public SetElementPropertyValuesDelegate SetElementPropertyValuesDelegate { get; set; }

        public ExecuteInTransactionDelegate ExecuteInTransactionDelegate { get; set; }
        
        public GetFavoritesDelegate GetFavoritesDelegate { get; set; }

        public GenerateThumbnailForFavoriteDelegate GenerateThumbnailForFavoriteDelegate { get; set; }

        public GenerateThumbnailForRoomDelegate GenerateThumbnailForRoomDelegate { get; set; }

        public GetThumbnailSizeForRoomDelegate GetThumbnailSizeForRoomDelegate { get; set; }

        public CreateInstanceFromFavoriteDelegate CreateInstanceFromFavoriteDelegate { get; set; }

        public CreateFavoriteFromInstanceDelegate CreateFavoriteFromInstanceDelegate { get; set; }

        public SetFavoriteParamsDelegate SetFavoriteParamsDelegate { get; set; }

        public SetFavoritePropertiesDelegate SetFavoritePropertiesDelegate { get; set; }

        public DuplicateFavoriteDelegate DuplicateFavoriteDelegate { get; set; }

        public DeleteFavoriteDelegate DeleteFavoriteDelegate { get; set; }

        public SyncClassificationSystemDelegate SyncClassificationSystemDelegate { get; set; }

        public ExportIFCDelegate ExportIFCDelegate { get; set; }

        public OpenModelEquipmentDelegate OpenModelEquipmentDelegate { get; set; }

        /// <summary>
        /// Each delegate property appears in exactly one call below; a new property needs its own
        /// call here, or it is never bound and never reported missing.
        /// </summary>
        public void EnsureAllMethodsAreRegistered()
        {
            RegisterMethod(GetObjectsDelegate);
            RegisterMethod(GetObjectsInRoomDelegate);
            RegisterMethod(GetParamsDelegate);
            RegisterMethod(GetSelectedZonesDelegate);
            RegisterMethod(GetZonePropertiesDelegate);
            RegisterMethod(GetZonesDelegate);
            RegisterMethod(ReadIFCAttributesDelegate);
            RegisterMethod(ReadIFCPropertiesDelegate);
            RegisterMethod(SelectObjectsDelegate);
            RegisterMethod(SelectZoneDelegate);
            RegisterMethod(SetParamsDelegate);
            RegisterMethod(UpdateMenuAfterLoginDelegate);
            RegisterMethod(WriteIFCAttributeValueDelegate);
            RegisterMethod(WriteIFCPropertyValueDelegate);
            RegisterMethod(GetZoneParametersDelegate);
            RegisterMethod(GetObjectParametersDelegate);
            RegisterMethod(GetElementLinkInfoDelegate);
            RegisterMethod(GetObjectPropertiesDelegate);
            RegisterMethod(ReadElementPropertyValuesDelegate);
            RegisterMethod(SetElementPropertyValuesDelegate);
            RegisterMethod(ExecuteInTransactionDelegate);
            RegisterMethod(GetFavoritesDelegate);
            RegisterMethod(GenerateThumbnailForFavoriteDelegate);
            RegisterMethod(GenerateThumbnailForRoomDelegate);
            RegisterMethod(GetThumbnailSizeForRoomDelegate);
            RegisterMethod(CreateInstanceFromFavoriteDelegate);
            RegisterMethod(CreateFavoriteFromInstanceDelegate);
            RegisterMethod(SetFavoriteParamsDelegate);
            RegisterMethod(SetFavoritePropertiesDelegate);
            RegisterMethod(DuplicateFavoriteDelegate);
            RegisterMethod(DeleteFavoriteDelegate);
            RegisterMethod(SyncClassificationSystemDelegate);
            RegisterMethod(ExportIFCDelegate);
            RegisterMethod(OpenModelEquipmentDelegate);

            // Reports once for all gaps; when every delegate is present, nothing is handled.
            if (missingNativeImplementations.Any())
            {
                // The list keeps registration order, so the message names the missing delegates in
                // the order of the calls above.
                ErrorHandler.HandleException(new NativeImplementationMissingException(missingNativeImplementations));
            }
        }

        /// <summary>
        /// TDelegate is inferred from the property's declared type, so typeof(TDelegate) still
        /// names the delegate when the value is null and GetType() cannot be called.
        /// </summary>
        private void RegisterMethod<TDelegate>(TDelegate methodImp) where TDelegate : class
        {
            if (methodImp == null)
            {
                missingNativeImplementations.Add(typeof(TDelegate));
                return;
            }

            var kernel = Container.NinjectInstance.Kernel;
            // Binds the runtime type of the delegate instance; for a delegate of exactly TDelegate
            // this is TDelegate itself.
            var inType = new[] { methodImp.GetType() };
            // ToConstant makes every request for that type return this one delegate object.
            kernel.Bind(inType).ToConstant(methodImp);
        }
    }
}
