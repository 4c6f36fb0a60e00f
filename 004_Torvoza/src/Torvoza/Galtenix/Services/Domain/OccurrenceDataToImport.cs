using System.Collections.Generic;
using System.Linq;

namespace Torvoza.Galtenix.Services.Domain
{
    /// <summary>
    ///     Data required for occurrece import
    /// </summary>
    public class OccurrenceDataToImport
    {
        #region Public Constants

        /// <summary>
        ///     Occurrence COMMENT property
        /// </summary>
        public const string COMMENT = "COMMENT";

        /// <summary>
        ///     Occurrrence EXISTINGQUANTITY property
        /// </summary>
        public const string EXISTINGQUANTITY = "EXISTINGQUANTITY";

        /// <summary>
        ///     Occurrrence OWNER property
        /// </summary>
        public const string OWNER = "OWNER";

        /// <summary>
        ///     Occurrrence PRIORITY property
        /// </summary>
        public const string PRIORITY = "PRIORITY";

        /// <summary>
        ///     Occurrence QUANTITY property
        /// </summary>
        public const string QUANTITY = "QUANTITY";

        /// <summary>
        ///     Dynamic occurrence address prefix
        /// </summary>
        public const string DYNAMIC_ATTRIBUTE_PREFIX_NEW = "occurrence_data_";

        /// <summary>
        ///     Old dynamic occurrence address prefix
        /// </summary>
        #pragma warning disable
        public const string DYNAMIC_ATTRIBUTE_PREFIX_OLD = "dyn_";

        /// <summary>
        /// Occurrrence classificaiton properties prefix
        /// </summary>
        public const string OCCURRENCE_CLASSIFICATION_PREFIX = "OCCURRENCE_CLASSIFICATION_";
        /// <summary>
        /// Occurrence classification properties postfix
        /// </summary>
        public const string OCCURRENCE_CLASSIFICATION_POSTFIX = "_CLASSIFICATION_ENTRY_ID_CODE";

        #pragma warning restore

        #endregion

        #region  Dictionary containing mappings

        /// <summary>
        /// Key is property name/fully qualified property name (e.g. SURFACE or SURFACE:TYPE).
        /// </summary>
        readonly Dictionary<string, AttributeData> mappings;

        #endregion

        #region Constructors

        /// <summary>
        /// Collects imported cell values for one occurrence, keyed by property name, such as
        /// SURFACE or SURFACE:TYPE.
        /// </summary>
        public OccurrenceDataToImport()
        {
            mappings = new Dictionary<string, AttributeData>();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// A key counts as core when it carries neither dynamic prefix, so "dyn_x" and
        /// "occurrence_data_x" are both dynamic. Prefix checks are ordinal only if the default
        /// culture comparison agrees; they are case sensitive either way.
        /// </summary>
        public bool ContainsCoreAttributeData => 
            mappings.Any(m => !m.Key.StartsWith(DYNAMIC_ATTRIBUTE_PREFIX_NEW) && !m.Key.StartsWith(DYNAMIC_ATTRIBUTE_PREFIX_OLD));

        public bool ContainsDynamicAttributeData =>
            mappings.Any(m => m.Key.StartsWith(DYNAMIC_ATTRIBUTE_PREFIX_NEW) || m.Key.StartsWith(DYNAMIC_ATTRIBUTE_PREFIX_OLD));

        /// <summary>
        /// Classification keys also count as core above, since they carry neither dynamic prefix.
        /// </summary>
        public bool ContainsClassifications =>
            mappings.Any(m => m.Key.StartsWith(OCCURRENCE_CLASSIFICATION_PREFIX));

        /// <summary>
        /// This returns the live dictionary, not a copy, so callers can change the collected data.
        /// </summary>
        public Dictionary<string, AttributeData> Mappings => mappings;

        #endregion

        #region Public Methods

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so each property can be mapped only once per
        /// occurrence. A null key also throws.
        /// </summary>
        public void AddMapping(string cellId, string key, object value)
        {
            mappings.Add(key, new AttributeData(cellId, key, value));
        }

        #endregion
    }
}
