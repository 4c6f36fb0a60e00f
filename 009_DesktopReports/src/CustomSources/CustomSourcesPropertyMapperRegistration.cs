/*
 * Registers three custom report data sources: the Midafen system/component source, the Midafen
 * document source and the procurement comparison source. For each source it adds a property mapper
 * to the item property mapper factory, an export permission rule to ExportPermissionService, and a
 * language key to NameToTypeMapping, each through an AddIfNotExists call. The mapper factory
 * receives a lambda around an injected Func, so the Func is invoked only when the factory calls
 * that lambda, not during registration.
 */
using System;
using Desktop.Reports.CustomSources.Midafen;
using Domain;
using Domain.Services.ExcelExports;
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Property.Mapper;

namespace Desktop.Reports.CustomSources
{
    internal class CustomSourcesPropertyMapperRegistration : Infrastructure.Modules.INeedToRegisterItemPropertyMappers
    {
        /// <summary>
        /// Each mapper comes from an injected Func rather than an instance; the Func is resolved
        /// only when the lambda registered below is invoked.
        /// </summary>
        private readonly Func<MidafenSystemOrComponentPropertyMapper> midafenExcelPropertyMapper;
        private readonly Func<MidafenDocumentInfoPropertyMapper> midafenDocumentInfoPropertyMapper;
        private readonly Func<ProcurementSpecComparePropertyMapper> procurementSpecComparePropertyMapper;
        public CustomSourcesPropertyMapperRegistration(Func<MidafenSystemOrComponentPropertyMapper> midafenExcelPropertyMapper, Func<MidafenDocumentInfoPropertyMapper> midafenDocumentInfoPropertyMapper, Func<ProcurementSpecComparePropertyMapper> procurementSpecComparePropertyMapper)
        {
            this.midafenExcelPropertyMapper = midafenExcelPropertyMapper;
            this.midafenDocumentInfoPropertyMapper = midafenDocumentInfoPropertyMapper;
            this.procurementSpecComparePropertyMapper = procurementSpecComparePropertyMapper;
        }

        public void RegisterWithItemPropertyMapperFactory(IItemPropertyMapperFactory itemPropertyMapperFactory)
        {
            // The lambda defers the call to the injected Func until the mapper factory asks for a
            // MidafenSystemOrComponent mapper.
            itemPropertyMapperFactory.AddIfNotExists(() => midafenExcelPropertyMapper());
            // Exporting MidafenSystemOrComponent items requires read permission in the user's
            // TdbRights.
            ExportPermissionService.AddPermissionMapIfNotExists(typeof(MidafenSystemOrComponent), (u) => u.TdbRights.HasReadPermission());
            NameToTypeMapping.AddIfNotExists(typeof(MidafenSystemOrComponent), "LANG_MIDAFEN_SHORT", "LANG_MIDAFEN_SHORT");

            itemPropertyMapperFactory.AddIfNotExists(() => midafenDocumentInfoPropertyMapper());
            // The document source uses the same TdbRights read check as the system/component
            // source.
            ExportPermissionService.AddPermissionMapIfNotExists(typeof(MidafenDocumentInfo), (u) => u.TdbRights.HasReadPermission());
            NameToTypeMapping.AddIfNotExists(typeof(MidafenDocumentInfo), "LANG_MIDAFEN_DOCUMENTS", "LANG_MIDAFEN_DOCUMENTS");

            itemPropertyMapperFactory.AddIfNotExists(() => procurementSpecComparePropertyMapper());
            // Unlike the two Midafen sources, which check document database rights, this
            // comparison source requires tender read rights.
            ExportPermissionService.AddPermissionMapIfNotExists(typeof(ProcurementSpecCompare), (u) => u.TenderRights.HasReadPermission());
            NameToTypeMapping.AddIfNotExists(typeof(ProcurementSpecCompare), "LANG_OFFERED_VS_TENDER_VS_PLANNED_NAME", "LANG_OFFERED_VS_TENDER_VS_PLANNED_NAME");
        }
    }
}
