using Infrastructure.ORM.Attribute;
namespace Frontend.Controls.WPF.GridListView.Builders {
    using System;
    using System.Collections.Generic;

    using Frontend.Controls.WPF.GridListView.AddRemoveColumns;

    using System.Windows.Media;

    /// <summary>
    /// Untyped column builder. CreateColumnManager turns the collected default and extra columns,
    /// plus the attribute filter, into a manager for the given key.
    /// </summary>
    public interface IColumnBuilder
    {
        void SetDefaultColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions);
        void SetDefaultColumn(IGridListViewColumnDefinition defaultColumn);
        void AddExtraColumns(IEnumerable<IGridListViewColumnDefinition> columnDefinitions);
        void AddExtraColumn(IGridListViewColumnDefinition columnDefinition);

        /// <summary>
        /// Allows to filter the Atributes shown in the Attribute Picker
        /// </summary>
        /// <param name="isAvailable">A function that takes an attribute and returns true if the attribute should <b>not</b> be filtered</param>
        void RegisterIsAttributeAvailableFunc(Func<IAttributeDescriptor, bool> isAvailable);

        IColumnManager CreateColumnManager(string key);
    }

    /// <summary>
    /// Typed builder: columns can be declared through lambdas over TItem. The new
    /// CreateColumnManager returns IColumnManager&lt;TItem&gt; and hides the untyped one when
    /// called through this interface.
    /// </summary>
    public interface IColumnBuilder<TItem> : IColumnBuilder where TItem: global::Infrastructure.ORM.DbParametricItem {
        void DisableColumnFilters();
        new IColumnManager<TItem> CreateColumnManager(string key);
        ColumnFilters.IColumnFilterManager<TItem> GetColumnFilterManager();
        /// <summary>
        /// Maps column definitions to the database attribute definitions they correspond to.
        /// </summary>
        IEnumerable<DbAttributeDefinition> GetAttributesForColumnDefinitions(IEnumerable<IGridListViewColumnDefinition> columns);
        /// <summary>
        /// Icon columns derive their icon from an item value through func, returned either as a
        /// string or as an ImageSource. setAsDefault chooses whether the column joins the defaults.
        /// </summary>
        void AddIconFor<TProperty>(System.Linq.Expressions.Expression<Func<TItem, TProperty>> sourcePropertyLambda, Func<TProperty, string> func, bool setAsDefault);
        void AddIconFor<TValueType>(string attributeStringId, string label, Func<TItem, TValueType> lambdaFunction, Func<TValueType, ImageSource> func, bool setAsDefault);
        void AddIconFor<TValueType>(string attributeStringId, string label, Func<TItem, TValueType> lambdaFunction, Func<TValueType, string> func, bool setAsDefault);
        void AddIconFor<TValueType>(string attributeStringId, Func<TValueType, string> func, bool setAsDefault);
        /// <summary>
        /// An icon column for a yes/no attribute (has documents, images, a note...), among the
        /// default columns: the form the lists' SetInitialDefaultColumns call.
        /// </summary>
        void AddIconFor(string attributeStringId, Func<bool, string> func);

        /// <summary>
        /// Declares a default column reached through a related item. For example, a first lambda
        /// selecting a related entity and a second selecting one of its properties gives a column
        /// for that property.
        /// </summary>
        void SetDefaultColumn<TRelatedItem, TProperty>(System.Linq.Expressions.Expression<Func<TItem, TRelatedItem>> relatedPropertyLambda,
                                                       System.Linq.Expressions.Expression<Func<TRelatedItem, TProperty>> sourcePropertyLambda,
                                                       int? width = null, System.Windows.DataTemplate customTemplate = null)
            where TRelatedItem : global::Infrastructure.ORM.DbParametricItem;

        void SetDefaultColumn<TProperty>(System.Linq.Expressions.Expression<Func<TItem, TProperty>> sourcePropertyLambda, int width);

        void SetDefaultColumn<TProperty>(System.Linq.Expressions.Expression<Func<TItem, TProperty>> sourcePropertyLambda);

        void SetDefaultColumn<TProperty>(System.Linq.Expressions.Expression<Func<TItem, TProperty>> sourcePropertyLambda,
            int? width, System.Windows.DataTemplate customDataTemplate);

        void SetDefaultColumn<TProperty>(System.Linq.Expressions.Expression<Func<TItem, TProperty>> sourcePropertyLambda,
            int? width);

        void SetDefaultColumn(string stringId);
        void SetDefaultColumns(IEnumerable<string> stringIds);
        void SetDefaultColumn(AttributeDefinition attributeDefinition);
        void SetDefaultColumn(AttributeDefinition attribute, int? width);
        void SetDefaultColumn(AttributeDefinition attributeDefinition,
            int? width, System.Windows.DataTemplate customTemplate);

        void AddExtraColumn(AttributeDefinition attributeDefinition);
        void AddExtraColumn(string id);

        /// <summary>
        /// Typed counterpart of IColumnManager.RegisterColumnHeaderOverrides, keyed by the property
        /// the lambda selects.
        /// </summary>
        void OverrideColumnHeader<TProperty>(System.Linq.Expressions.Expression<Func<TItem, TProperty>> sourcePropertyLambda, string header);

        /// <summary>
        /// Special Mode to use without the Attribute Picker for a virtualized ItemSource that does not know his columns upfront.
        /// </summary>
        /// <param name="objectPath">The object path to apply to the columns of this manager</param>
        void RegisterObjectPathForNewColumns(string objectPath);
    }

    /// <summary>
    /// The setter replaces the whole collection reference; it does not merge with the previous one.
    /// </summary>
    public interface INeedDbAttributeDefinitions {
        ICollection<AttributeDefinition> AttributeDefinitions { get; set; }
    }
}
