/*
 * Describes modelled items and their placements within a document. A ModelledItem is built from a
 * mutable Core carrier, which has its fields copied into read-only properties, and each
 * ModelledInstance points to its ModelledItem type and its owning Document.
 */
namespace AddIns
{
    public class ModelledInstance
    {
        public ModelledInstance(string uniqueId, ModelledItem type, Document document)
        {
            UniqueId = uniqueId;
            Type = type;
            InDocument = document;
        }

        public string UniqueId { get; private set; }
        public ModelledItem Type { get; private set; }
        public Document InDocument { get; private set; }
    }

    public class ModelledItem
    {
        /// <summary>
        /// Settable carrier that callers fill field by field before passing it to the ModelledItem
        /// constructor; changes made to it later do not reach the item.
        /// </summary>
        public class Core
        {
            public string Name { get; set; }
            public string CategoryName { get; set; }
            public string FamilyName { get; set; }
            public bool IsOneLevelBasedFamily { get; set; }
            public string UniqueId { get; set; }
        }

        public ModelledItem (Core core, Document document)
        {
            Name = core.Name;
            CategoryName = core.CategoryName;
            FamilyName = core.FamilyName;
            IsOneLevelBasedFamily = core.IsOneLevelBasedFamily;
            UniqueId = core.UniqueId;
            InDocument = document;
        }

        public string Name { get; private set; }
        public string FamilyName { get; private set; }
        public string CategoryName { get; private set; }
        public bool IsOneLevelBasedFamily { get; private set; }
        public string UniqueId { get; private set; }
        public Document InDocument { get; private set; }
    }
}
