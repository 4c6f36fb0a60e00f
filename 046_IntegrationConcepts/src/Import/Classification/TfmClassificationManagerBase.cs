/*
 * Resolves a classification string into database ids by parsing it with ClassificationParser and
 * querying IArticleClassificationService. The constructor reads all classification types once and
 * keeps the first one flagged for location, for system and for item type; a lookup needs all
 * three. LookupClassification rejects unparsable input, resolves the location, system and
 * component entry ids, and marks the result valid once location and system are found. It then
 * checks that the system, and for component strings the component, actually exist as components.
 */
using System.Linq;
using Domain;
using Domain.Services;
using Infrastructure.ORM;

namespace Integration.Concepts.Import.Classification
{
    public abstract class TfmClassificationManagerBase : ITfmClassificationManager
    {
        private readonly IArticleClassificationService articleClassificationService;

        private readonly Domain.ClassificationType locationClassificationType;
        private readonly Domain.ClassificationType systemClassificationType;
        private readonly Domain.ClassificationType typeClassificationType;

        protected TfmClassificationManagerBase(IArticleClassificationService articleClassificationService,
            IDbItemMapperBuilder<Domain.ClassificationType> itemMapper)
        {
            this.articleClassificationService = articleClassificationService;
            // Read once here, so classification types added after construction are not seen by
            // this instance.
            var types = itemMapper.GetAllItems();
            // FirstOrDefault leaves a field null when no type carries the flag; every lookup then
            // fails with ClassificationNotPossibleInDatabase.
            this.locationClassificationType =
                types.FirstOrDefault(ct => ct.IsOccurrenceSystemNumberGivingClassification);
            this.systemClassificationType = types.FirstOrDefault(ct => ct.IsItemSystemNumberGivingClassification);
            this.typeClassificationType = types.FirstOrDefault(ct => ct.IsItemNumberGivingClassification);
        }

        public ClassificationLookupResult LookupClassification(string classification)
        {
            var result = new ClassificationLookupResult();
            // A new parser per call; it holds only its regexes, so nothing carries over between
            // lookups.
            var parser = new ClassificationParser();
            var classificationResult = parser.Parse(classification);

            // Null, empty and non-matching strings all end here.
            if (classificationResult.Type == ClassificationType.Unknown)
            {
                return InvalidClassification(InvalidReason.NotTfmClassification);
            }

            if (locationClassificationType == null || systemClassificationType == null ||
                typeClassificationType == null)
            {
                return InvalidClassification(InvalidReason.ClassificationNotPossibleInDatabase);
            }

            var locationClassificationEntryId =
                articleClassificationService.GetClassificationEntryIdByCode(locationClassificationType.Id,
                    classificationResult.Location);

            // For a system string the component code is null; whatever the service returns for it
            // is still copied into ComponentClassificationId below.
            var componentClassificationEntryId =
                articleClassificationService.GetClassificationEntryIdByCode(typeClassificationType.Id,
                    classificationResult.ComponentClassificationCode);

            var systemClassificationEntryId =
                articleClassificationService.GetClassificationEntryIdByCode(systemClassificationType.Id,
                    classificationResult.SystemClassificationCode);

            // Looked up before the zero check, so it also runs when the system entry is missing.
            var systemClassificationName =
                articleClassificationService.GetClassificationEntryNameById(systemClassificationEntryId);

            // && binds tighter than ||: for "+AB=320.001" a missing AB entry returns a result that
            // is not valid with no reason set, while "+XX=320.001" passes without a location entry
            // as long as system code 320 is found.
            if (locationClassificationEntryId == 0 && !classificationResult.NoLocation || systemClassificationEntryId == 0)
            {
                return result;
            }

            result.ValidClassification = true;
            result.IsSystem = classificationResult.Type == ClassificationType.System;
            result.IsComponent = classificationResult.Type == ClassificationType.Component;
            result.SystemRunNumber = classificationResult.SystemRunNumber;
            result.SystemClassificationEntryId = systemClassificationEntryId;
            result.SystemClassificationTypeId = systemClassificationType.Id;
            result.SystemClassificationCode = classificationResult.SystemClassificationCode;
            result.SystemClassificationName = systemClassificationName;
            result.LocationClassificationEntryId = locationClassificationEntryId;
            result.ComponentClassificationCode = classificationResult.ComponentClassificationCode;
            result.ComponentClassificationId = componentClassificationEntryId;
            result.ComponentClassificationTypeId = typeClassificationType.Id;
            result.LocationClassificationTypeId = locationClassificationType.Id;
            result.NoLocation = classificationResult.NoLocation;

            // Verification of system actual existence.
            var systemComponentId = articleClassificationService.GetComponentIdByClassification(classificationResult.SystemPart);
            if (systemComponentId == 0)
            {
                result.SystemExists = false;
                return result;
            }

            result.SystemComponentId = systemComponentId;
            result.SystemExists = true;

            // System strings stop here with no component.
            if (!classificationResult.HasComponent)
            {
                result.ComponentId = 0;
                result.ComponentExists = false;
                return result;
            }

            // A zero here replaces the result built so far with a fresh invalid one carrying
            // NoClassificationSystemInDatabase, so all ids filled above are lost.
            var typeClassificationEntryId =
                articleClassificationService.GetClassificationEntryIdByCode(typeClassificationType.Id,
                    classificationResult.ComponentClassificationCode);
            if (typeClassificationEntryId == 0)
            {
                return InvalidClassification(InvalidReason.NoClassificationSystemInDatabase);
            }

            result.IsSystem = false;
            result.IsComponent = true;
            result.ComponentRunNumber = classificationResult.ComponentRunNumber;

            // Verification of component actual existence.
            var componentId = articleClassificationService.GetComponentIdByClassification(classification);
            // A zero leaves ComponentExists false and ComponentId zero while the result stays
            // valid.
            if (componentId != 0)
            {
                result.ComponentExists = true;
                result.ComponentId = componentId;
            }

            return result;
        }

        /// <summary>
        /// Builds a new result holding only the flag and reason; every id is zero and every string
        /// null.
        /// </summary>
        private ClassificationLookupResult InvalidClassification(InvalidReason reason)
        {
            return new ClassificationLookupResult { ValidClassification = false, InvalidReason = reason };
        }
    }
}
