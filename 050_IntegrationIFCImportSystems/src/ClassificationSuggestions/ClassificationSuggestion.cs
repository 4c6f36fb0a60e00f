/*
 * Holds one or more classification codes for a component, plus a separate system classification
 * code. GetClassificationRecords turns each component code into a classification record through
 * the cache manager. Codes with no matching entry are logged as build warnings and left out.
 */
using System.Collections.Generic;
using Domain;
using Ifc.Base.IfcClasses;
using Integration.IFCImport.Systems.ImportConfiguration;
using Integration.IFCImport.Systems.Model;
using Infrastructure.Extensions;

namespace Integration.IFCImport.Systems.ClassificationSuggestions
{
    class ClassificationSuggestion
    {
        public ClassificationSuggestion(string classificationCode)
        {
            ClassificationCodes = new string[] { classificationCode };
        }
        /// <summary>
        /// A call with exactly one string binds to the single-string constructor above, because C#
        /// prefers the non-params form. Zero or several strings land here.
        /// </summary>
        public ClassificationSuggestion(params string[] classificationCodes)
        {
            ClassificationCodes = classificationCodes;
        }
        
        /// <summary>
        /// The getter is private, so the codes are read only by GetClassificationRecords below.
        /// </summary>
        public string[] ClassificationCodes { private get; set; }

        public string SystemClassificationSuggestion { get; set; }

        public IEnumerable<IImportComponentClassification> GetClassificationRecords(IClassificationEntryCacheManager classificationManager, SystemAndComponentBuilder logger)
        {
            var entries = new List<IImportComponentClassification>();
            // ClassificationCodes must not be null, or the foreach throws. Records come back in
            // the order of the codes.
            foreach (var code in ClassificationCodes)
            {
                ClassificationEntry entry = classificationManager.GetClassificationEntryByCode(code);
                // A code with no entry is skipped, so the result can be shorter than
                // ClassificationCodes, or empty if no code resolves.
                if (entry == null)
                {
                    logger.LogBuildWarning("Unable to get component classification from suggested code: '{0}'. Is the correct classification structure loaded in MIDAFEN?".FormatWith(code));
                }
                else
                {
                    entries.Add(new ImportComponentClassification(entry));
                }
            }
            return entries;
        }
    }
}
