/*
 * Base for managers that hold the dynamic field values of one entity item. The non-generic class
 * declares the contract and adds the Vulcan methods, which return the typed arrays as object[]
 * through array covariance; extension methods cast them back. The generic class keeps the records
 * in a dictionary keyed by FieldKey. A subclass calls LoadFrom, which sets Item and runs
 * Initialize, and fills the dictionary with SetDynGuidData or AddData. Save persists every record
 * and then calls Refresh with the same item.
 */
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.DynGUI
{
    using Domain.DynGui;
    using Infrastructure.Data;
    using Infrastructure.DynGUI;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Persistence;

    public abstract class FieldDataManager : IFieldDataManager
    {
        #region Constructors and Destructors

        protected FieldDataManager(ISqlExecuter sqlExecuter)
        {
            this.SqlExecuter = sqlExecuter;
        }

        #endregion

        #region Public Properties

        public abstract bool ReadOnly { get; }

        public abstract bool MarkElements { get; }

        public abstract int ItemId { get; }

        protected ISqlExecuter SqlExecuter { get; }

        #endregion

        #region Public Methods and Operators

        public abstract bool Save();

        public abstract bool HasAnyFieldDataChanged();

        public abstract MarkType GetMarkTypeIfFlagHasAny(string flagNo);

        public abstract IDynamicFieldData GetField(FieldCache fieldDefinition);

        public abstract IDynamicFieldData CreateField(FieldCache fieldDefinition);

        public abstract bool FlagIsReadOnly(string no);

        public abstract void LoadById(int id);

        public abstract bool HasItem();

        public abstract IDynamicFieldData[] GetAsArray(string flagNo);

        public abstract IDerivedFieldData[] GetAllDerivedData();

        /// <summary>
        /// Returns the same array GetAsArray built, only typed as object[].
        /// </summary>
        public object[] GetAsArrayVulcan(string flagNo)
        {
            var result = GetAsArray(flagNo);
            return result;
        }

        public object[] GetAllDerivedDataVulcan()
        {
            var result = GetAllDerivedData();
            return result;
        }

        #endregion
    }

    public abstract class FieldDataManager<TEntity, TEntityDynGuiData> : FieldDataManager 
        where TEntity : DbParametricItem
        where TEntityDynGuiData : DynGuiData
    {
        #region Fields

        private readonly IDbItemPersister<TEntityDynGuiData> persister;

        /// <summary>
        /// Holds one record per four-part field key; SetDynGuidData replaces it as a whole.
        /// </summary>
        private Dictionary<FieldKey, TEntityDynGuiData> dynGuiData;

        #endregion

        #region Constructors and Destructors

        protected FieldDataManager(IDbItemPersister<TEntityDynGuiData> persister, ISqlExecuter sqlExecuter)
            : base(sqlExecuter)
        {
            this.persister = persister;
            this.dynGuiData = new Dictionary<FieldKey, TEntityDynGuiData>();
        }

        #endregion

        #region Public Properties

        protected TEntity Item { get; private set; }

        protected IEnumerable<KeyValuePair<FieldKey, TEntityDynGuiData>> DynGuiData
        {
            get
            {
                return this.dynGuiData;
            }
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// A tab is marked when one of its fields holds a value a user changed (read from the
        /// log); otherwise it has no mark.
        /// </summary>
        public override MarkType GetMarkTypeIfFlagHasAny(string flagNo)
        {
            // Only Changed counts, so a tab whose fields are marked Zone or Derived gets None.
            return GetAsArray(flagNo).Any(data => data.MarkType == MarkType.Changed) ? MarkType.Changed : MarkType.None;
        }

        public override bool HasAnyFieldDataChanged()
        {
            // True when at least one record is new or modified; an empty dictionary gives false.
            return this.dynGuiData.Values.Any(ad => ad.IsNew || ad.IsModified);
        }

        public override bool Save()
        {
            var result = this.persister.Save(this.dynGuiData.Values);
            // Refresh runs whether or not the save succeeded, and the persister's result is passed
            // on unchanged.
            Refresh(this.Item);

            return result;
        }

        #endregion

        #region Methods

        protected abstract void Initialize(TEntity item);
        
        protected abstract void Refresh(TEntity item);

        protected void LoadFrom(TEntity item)
        {
            // Item is assigned before Initialize, so it is already current when Initialize runs
            // and when Save later refreshes it.
            this.Item = item;
            this.Initialize(this.Item);
        }

        protected void SetDynGuidData(IEnumerable<TEntityDynGuiData> data)
        {
            // Builds a new dictionary keyed by each record's own four numbers. Two records with
            // the same key make ToDictionary throw ArgumentException, and the old dictionary is
            // kept.
            this.dynGuiData = data.ToDictionary(key => new FieldKey(key), value => value);
        }

        protected void AddData(IFieldKey fieldKey, TEntityDynGuiData data)
        {
            // Dictionary.Add throws ArgumentException if the key is already present.
            this.dynGuiData.Add(ToFieldKey(fieldKey), data);
        }

        protected FieldKey ToFieldKey(IFieldKey fieldKey)
        {
            // An existing FieldKey is reused as it is; any other IFieldKey is copied, so equality
            // compares the four strings.
            return fieldKey as FieldKey ?? new FieldKey(fieldKey);
        }

        #endregion
    }
}
