using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Languages;
using Infrastructure.ORM.Relations;

namespace Infrastructure.ORM.Attribute
{
    /// <summary>
    ///     Used when the possible value of an attribute is a selected set of options.
    ///     Typically used when binding an attribute to an enum property.
    ///     May also be used with select options coming from a relation back to a related item.
    ///     The value options are either set directly as a list of possible values.
    ///     or populated on first use using a assigned lambda extracting the Options from a set of TDbItem.
    /// </summary>
    public class DbRelationOptionsAttributeDefinition<TDbItemSource, TDbItem>
        : DbRelationAttributeDefinition<TDbItem>, IRefreshValueOptions
        where TDbItem : DbParametricItem
        where TDbItemSource : DbParametricItem
    {
        /// <summary>
        ///     When OptionsFunc is assigned, it is invoked on first use to determine the populate Options.
        /// </summary>
        public Func<IEnumerable<TDbItemSource>, IList<TDbItem>> OptionsFunc { get; set; }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DbRelationOptionsAttributeDefinition" /> class.
        /// </summary>
        /// <param name="relation">The relation.</param>
        public DbRelationOptionsAttributeDefinition(IRelatedItemDefinition relation)
            : this(relation, Language.Empty, Language.Empty)
        {
        }

        public DbRelationOptionsAttributeDefinition(IRelatedItemDefinition relation, FormattableString labelFormat,
                                                    FormattableString attributeGroupFormat)
            : base(relation, labelFormat, attributeGroupFormat)
        {
            // Repeats the base type setup, so an options attribute also gets a ForeignKeyId type
            // with the foreign key's storage, defaulting to Integer.
            var indicativeFk = relation.ForeignKeyDefinitions.FirstOrDefault();
            var storageType = indicativeFk?.AttributeType?.StorageType;

            AttributeType = new AttributeType(storageType ?? AttributeStorageType.Integer,
                                              AttributeDataType.ForeignKeyId);
        }

        IList<TDbItem> options;
        /// <summary>
        ///     Gets or sets the options.
        /// </summary>
        /// <value>
        ///     The options.
        /// </value>
        public IList<TDbItem> Options
        {
            get => options;
            // Setting Options also rebuilds ValueChoices, so both lists always change together.
            set
            {
                options = value;

                // Null options give an empty choice list instead of a null one.
                var valueOptions = options?.Cast<object>().ToList() ?? new List<object>();
                // The empty string is put first as the blank choice, and only if neither null nor
                // an empty string is already an option, so it never appears twice.
                if (IncludeEmptyValueChoice && !valueOptions.Contains(null) && !valueOptions.Contains(string.Empty))
                    valueOptions.Insert(0, string.Empty);

                ValueChoices = valueOptions;
            }
        }



        /// <summary>
        ///     Refreshes the value options, by executing the lambda if present and populating the options with the result.
        ///     This invoked when the attribute is used to access data.
        /// </summary>
        public void RefreshValueOptions(IEnumerable<IParametricItem> forItems)
        {
            // Without OptionsFunc the options stay as they were assigned.
            if (OptionsFunc == null) return;

            // The source items are copied into a list before the function runs, so it works on a
            // snapshot.
            Options = OptionsFunc(forItems.Cast<TDbItemSource>().CopyList());
        }

        public override bool CanAssignData(object valueToAssign, out string errorMessage)
        {
            // Check order matters: the type check runs first so the casts below cannot throw.
            if (valueToAssign != null && !(valueToAssign is TDbItem))
            {
                errorMessage = $"Can not assign {valueToAssign.GetType()} to options of {typeof(TDbItem)}";
                return false;
            }

            // Options not yet assigned are treated as an empty list.
            var currentOptions = Options ?? new List<TDbItem>();

            // Null is accepted only when the options list itself contains null.
            if (valueToAssign == null && currentOptions.Contains((TDbItem) valueToAssign) == false)
            {
                errorMessage = "Empty value is not a valid option. Choose one of: '" + string.Join("', '", currentOptions) +
                               "'";
                return false;
            }

            if (valueToAssign != null && !currentOptions.Contains((TDbItem) valueToAssign))
            {
                errorMessage = $"'{valueToAssign}' is not a valid option. Choose one of: '{string.Join("', '", currentOptions)}'";
                return false;
            }

            errorMessage = string.Empty;
            return true;
        }
    }
}
