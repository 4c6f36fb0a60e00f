/*
 * Resolves a classification string into database ids for its location, system and component parts,
 * and reports whether that system and component already exist. The constructor picks the first
 * cached classification type flagged for each role. Whether a location type exists decides which
 * parser LookupClassification uses. Lookup then parses the string, resolves entry ids through the
 * classification service and fills the result. It stops early with an invalid result, an empty
 * result or a partial one when a part is missing or the number is system-only.
 */
using System.Linq;
using Domain;
using Domain.Services;

namespace Integration.Concepts.Import.Classifications
{
    public abstract class TfmClassificationManagerBase : ITfmClassificationManager
    {
        private readonly IArticleClassificationService articleClassificationService;
        private readonly ClassificationType locationClassificationType;
        private readonly ClassificationType systemClassificationType;
        private readonly ClassificationType typeClassificationType;

        protected TfmClassificationManagerBase(IArticleClassificationService articleClassificationService, IItemCache itemCache)
        {
            this.articleClassificationService = articleClassificationService;
            var classificationTypes = itemCache.Items<ClassificationType>();
            // Each of these three stays null when no cached type carries its flag. A null location
            // type switches parsing to the no-location format, while a null system or item-number
            // type makes every parseable string invalid.
            locationClassificationType = classificationTypes.FirstOrDefault(ct => ct.IsOccurrenceSystemNumberGivingClassification);
            systemClassificationType = classificationTypes.FirstOrDefault(ct => ct.IsItemSystemNumberGivingClassification);
            typeClassificationType = classificationTypes.FirstOrDefault(ct => ct.IsItemNumberGivingClassification);
        }

        public ClassificationLookupResult LookupClassification(string classification)
        {
            var result = new ClassificationLookupResult();

            IClassificationNumberParser parser;
            if (locationClassificationType != null)
            {
                parser = new ClassificationNumberParser();
            }
            else
            {
                parser = new ClassificationNumberNoLocationParser();
            }

            var parserResult = parser.Parse(classification);
            // Empty or unparseable strings end here, before any database lookup.
            if (parserResult.Type == ObjectType.Unknown)
            {
                return InvalidClassification(InvalidReason.NotTfmClassification);
            }
            if (systemClassificationType == null || typeClassificationType == null)
            {
                return InvalidClassification(InvalidReason.ClassificationNotPossibleInDatabase);
            }

            // Stays 0 when no location type exists; otherwise it holds the entry id the service
            // returns for the parsed location code.
            var locationClassificationEntryId = 0;
            if (locationClassificationType != null)
            {
                locationClassificationEntryId = articleClassificationService.GetClassificationEntryIdByCode(locationClassificationType.Id, parserResult.Location);
            }
            // For a system number, ComponentClassificationCode is null because only the component
            // path sets it. The id found here is stored in the result, and the same code is looked
            // up again further down.
            var typeClassificationEntryId = articleClassificationService.GetClassificationEntryIdByCode(typeClassificationType.Id, parserResult.ComponentClassificationCode);
            var systemClassificationEntryId = articleClassificationService.GetClassificationEntryIdByCode(systemClassificationType.Id, parserResult.SystemClassificationCode);
            var systemClassificationName = articleClassificationService.GetClassificationEntryNameById(systemClassificationEntryId);

            // Returns the bare result, with nothing set, when the system entry id is 0, or when
            // the location id is 0 for a number that carries a location. A location of XX, or the
            // no-location format, sets NoLocation, so a location id of 0 is accepted there.
            if ((locationClassificationEntryId == 0 && !parserResult.NoLocation) || systemClassificationEntryId == 0)
            {
                return result;
            }

            result.ValidClassification = true;
            result.IsSystem = parserResult.Type == ObjectType.System;
            result.IsComponent = parserResult.Type == ObjectType.Component;
            result.SystemRunNumber = parserResult.SystemRunNumber;
            result.SystemClassificationEntryId = systemClassificationEntryId;
            result.SystemClassificationTypeId = systemClassificationType.Id;
            result.SystemClassificationCode = parserResult.SystemClassificationCode;
            result.SystemClassificationName = systemClassificationName;
            result.LocationClassificationEntryId = locationClassificationEntryId;
            result.ComponentClassificationCode = parserResult.ComponentClassificationCode;
            result.ComponentClassificationId = typeClassificationEntryId;
            result.ComponentClassificationTypeId = typeClassificationType.Id;
            result.LocationClassificationTypeId = locationClassificationType?.Id ?? 0;
            result.NoLocation = parserResult.NoLocation;

            // The system is looked up by SystemPart. For the location format this includes the
            // sign and location, as in "+B01=432.001"; otherwise it holds only the code and run
            // number, as in "432.001".
            var systemId = articleClassificationService.GetComponentIdByClassification(parserResult.SystemPart);
            if (systemId == 0)
            {
                result.SystemExists = false;
                return result;
            }
            result.SystemComponentId = systemId;
            result.SystemExists = true;
            // System-only numbers stop here with ComponentExists false.
            if (!parserResult.HasComponent)
            {
                result.ComponentId = 0;
                result.ComponentExists = false;
                return result;
            }
            // A component code without an entry replaces the filled result with an invalid one, so
            // callers lose the ids set above.
            if (articleClassificationService.GetClassificationEntryIdByCode(typeClassificationType.Id, parserResult.ComponentClassificationCode) == 0)
            {
                return InvalidClassification(InvalidReason.NoClassificationEntryInDatabase);
            }
            result.IsSystem = false;
            result.IsComponent = true;
            result.ComponentRunNumber = parserResult.ComponentRunNumber;
            // Components are found by the full classification string as passed in, not by a parsed
            // part. When the service returns 0, ComponentExists and ComponentId keep their
            // defaults.
            var componentId = articleClassificationService.GetComponentIdByClassification(classification);
            if (componentId != 0)
            {
                result.ComponentExists = true;
                result.ComponentId = componentId;
            }
            return result;
        }

        private ClassificationLookupResult InvalidClassification(InvalidReason reason)
        {
            return new ClassificationLookupResult
            {
                ValidClassification = false,
                InvalidReason = reason
            };
        }
    }
}
