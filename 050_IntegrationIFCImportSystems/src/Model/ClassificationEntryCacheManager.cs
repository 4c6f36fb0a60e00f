/*
 * Loads every classification entry of one classification type from the database and looks entries
 * up by code. It also queries and caches the articles that match an entry. The entry dictionary is
 * built once, on the first lookup, and later lookups read from memory. Article lists are cached
 * per code and indirect-match setting for the life of the instance, so later database changes are
 * not seen by either cache. GetArticlesForClassification goes through
 * GetClassificationEntryByCode, so asking for articles also triggers the entry load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Domain;
using Infrastructure.Extensions;
using Infrastructure.ORM;
using Infrastructure.ORM.Filter;
using Torvoza.Galtenix.ORM;

namespace Integration.IFCImport.Systems.Model
{
    public class ClassificationEntryCacheManager : IClassificationEntryCacheManager
    {
        /// <summary>
        /// Built the first time Value is read. ToDictionary throws if two entries of the type share
        /// a code.
        /// </summary>
        private readonly Lazy<Dictionary<string, ClassificationEntry>> entries;

        /// <summary>
        /// Key is the indirect-match setting's string form and the code, joined with a colon.
        /// </summary>
        private readonly Dictionary<string, IEnumerable<Article>> cachedArticles;

        public ClassificationType ClassificationType { get; private set; }

        public ClassificationEntryCacheManager(ClassificationType type)
        {
            ClassificationType = type;
            // The filter keeps only entries whose ClassificationType equals the constructor
            // argument, and Including loads the type along with each entry.
            entries = new Lazy<Dictionary<string, ClassificationEntry>>(() => (from w in new DbItemMapperBuilder<ClassificationEntry>().Filter((DbFilterBuilder<ClassificationEntry> w) => w.Where((ClassificationEntry e) => e.ClassificationType).IsEqualTo(type)).Including((ClassificationEntry x) => x.ClassificationType).Get()
                    select w).ToDictionary((ClassificationEntry e) => e.Code));
            cachedArticles = new Dictionary<string, IEnumerable<Article>>();
        }

        /// <summary>
        /// Unknown codes give null rather than an exception. A null code makes the dictionary
        /// throw.
        /// </summary>
        public ClassificationEntry GetClassificationEntryByCode(string code)
        {
            if (!entries.Value.ContainsKey(code))
            {
                return null;
            }
            return entries.Value[code];
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public IEnumerable<Article> GetArticlesForClassification(string code, ClassificationEntryFilters.IncludeIndirectMatches includeIndirectMatches)
        {
            // Cached per indirect-match setting and code.
            string cacheKey = includeIndirectMatches + ":" + code;
            if (cachedArticles.ContainsKey(cacheKey))
            {
                return cachedArticles[cacheKey];
            }
            // Null when the code is unknown, and it is passed on to GetArticlesFilter as is.
            ClassificationEntry classificationEntryByCode = GetClassificationEntryByCode(code);
            // Sorted by Label and materialized, so the cached list is not queried again when it is
            // enumerated.
            List<Article> articles = new DbItemMapperBuilder<Article>().Filter(ClassificationEntryFilters.GetArticlesFilter(classificationEntryByCode, includeIndirectMatches)).Get()
                .OrderBy((Article a) => a.Label)
                .AsList();
            // Empty results are cached as well, so a code with no articles is not queried a second
            // time.
            cachedArticles.Add(cacheKey, articles);
            return articles;
        }
    }
}
