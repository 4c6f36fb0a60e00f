/*
 * Base class for column providers of one occurrence type. It holds the column builder and
 * registers the subclass's default columns the first time the ColumnBuilder property is read, so a
 * subclass that builds its manager through that property gets the defaults first. It also exposes
 * the current columns as attribute definitions and offers a default sort column.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Domain;
using Frontend.Controls.WPF.GridListView;
using Frontend.Controls.WPF.GridListView.AddRemoveColumns;
using Frontend.Controls.WPF.GridListView.Builders;
using Frontend.Infrastructure;
using Infrastructure.Extensions;
using Infrastructure.ORM.Attribute;

namespace Desktop.Rooms.EquipmentList.Shared
{
    public abstract class ColumnProviderBase<TOccurrenceType> : IColumnProvider where TOccurrenceType : AbstractOccurrence, new()
    {
        private readonly IColumnBuilder<TOccurrenceType> columnBuilder;
        /// <summary>
        /// Set only after registration returns, so OnRegisterDefaultColumns runs once per instance.
        /// If registration throws, the flag stays false and the next read tries again.
        /// </summary>
        private bool hasRegisteredDefaultColumns;

        public abstract IColumnManager ColumnDefinitionsManager { get; }

        public IEnumerable<AttributeDefinition> CurrentColumnAttributeDefinitions
        {
            get { return ColumnDefinitionsManager.ColumnCollection.ToAttributeDefinitions().AsList(); }
        }

        public IColumnBuilder<TOccurrenceType> ColumnBuilder
        {
            get
            {
                if (hasRegisteredDefaultColumns)
                {
                    return columnBuilder;
                }

                OnRegisterDefaultColumns(columnBuilder);

                hasRegisteredDefaultColumns = true;

                return columnBuilder;
            }
        }

        /// <summary>
        /// Null when no column has the string id "article_id_article_func_no"; subclasses may
        /// override this choice.
        /// </summary>
        public virtual IGridListViewColumnDefinition DefaultSortColumn => ColumnDefinitionsManager.ColumnCollection.FirstOrDefault(c => c.StringId.OrdinalEquals("article_id_article_func_no"));

        protected ColumnProviderBase(IColumnBuilder<TOccurrenceType> columnBuilder)
        {
            this.columnBuilder = columnBuilder;
        }

        protected abstract void OnRegisterDefaultColumns(IColumnBuilder<TOccurrenceType> builder);

        protected static DataTemplate GetTemplateWithName(string name)
        {
            // The cast throws if the resource found under that name is not a DataTemplate.
            return (DataTemplate) GaltenixClient.Current.FindResource(name);
        }
    }
}
