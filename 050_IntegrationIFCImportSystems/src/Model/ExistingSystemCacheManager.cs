/*
 * Matches IFC systems to systems already stored in the database by GUID, and reads each stored
 * system's classification. The constructor resolves the attribute definition for the given system
 * classification type. The first GetSystemForIfcSystem call loads all stored systems with a GUID,
 * along with that attribute, into a GUID-keyed dictionary. GetSystemClassificationForSystem then
 * reads the preloaded attribute from a system returned by that lookup, so no further query is
 * needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Domain;
using Frontend.Infrastructure;
using Ifc.Base.IfcClasses;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM.Read;

namespace Integration.IFCImport.Systems.Model
{
    public class ExistingSystemCacheManager : IExistingSystemCacheManager
    {
        /// <summary>
        /// Holds the first system loaded for each GUID. Later systems with the same GUID are
        /// skipped by the ContainsKey check.
        /// </summary>
        private readonly Lazy<Dictionary<string, Domain.System>> systemsByGuidCache;

        private readonly AttributeDefinition classificationAttributeDefinition;

        private readonly ISqlExecuter executer;

        private readonly IProject project;

        public ExistingSystemCacheManager(ClassificationType systemClassificationType, ISqlExecuter executer, IProject project)
        {
            // The same definition is used to request the attribute during loading and to read it
            // back afterwards.
            classificationAttributeDefinition = LegacyItemPropertyMapperFactory.Create<Domain.System>().GetExtraRelatedPropertyDefinition<ClassificationEntry>(systemClassificationType);
            this.executer = executer;
            this.project = project;
            systemsByGuidCache = new Lazy<Dictionary<string, Domain.System>>(delegate
            {
                Dictionary<string, Domain.System> systemsByGuid = new Dictionary<string, Domain.System>();
                // The database filter drops null GUIDs and the in-memory Where drops empty ones,
                // so the dictionary never gets a null or empty key.
                foreach (Domain.System system in new SystemMapperBuilder(DbItemMapperManager.GetInstance<Domain.System>(), this.executer, this.project).Filter((DbFilterBuilder<Domain.System> w) => w.Where((Domain.System s) => s.Guid).IsNotNull()).WithAttribute(classificationAttributeDefinition).Get().Where((Domain.System s) => !string.IsNullOrEmpty(s.Guid)))
                {
                    if (!systemsByGuid.ContainsKey(system.Guid))
                    {
                        systemsByGuid.Add(system.Guid, system);
                    }
                }
                return systemsByGuid;
            });
        }

        public Domain.System GetSystemForIfcSystem(IfcSystem system)
        {
            // GlobalId is compared with the stored Guid using the dictionary's default ordinal,
            // case-sensitive string comparer. An unmatched GlobalId returns null.
            if (!systemsByGuidCache.Value.ContainsKey(system.GlobalId))
            {
                return null;
            }
            return systemsByGuidCache.Value[system.GlobalId];
        }

        public ClassificationEntry GetSystemClassificationForSystem(Domain.System system)
        {
            // Reads the value loaded through WithAttribute and casts it to ClassificationEntry.
            return (ClassificationEntry)system.GetValue(classificationAttributeDefinition);
        }
    }
}
