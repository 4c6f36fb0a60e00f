/*
 * Keeps an in-memory set of default grid columns in step with a column persister. Defaults are
 * loaded from the persister into DefaultsCollection, which is ordered by Position and keyed by
 * StringId. Adds, removes, saves and deletes are applied to both the collection and the persister.
 * The Can... checks compare the columns in use with the defaults by membership, position and
 * width, so saving or restoring is offered only when something differs. RestoreDefault reloads the
 * collection and then fires DefaultRestored.
 */
using System.Collections.Generic;
using System.Linq;
using Frontend.Controls.WPF.AttributePicker;
using Infrastructure.Extensions;
using Infrastructure.Notification;

namespace Frontend.Controls.WPF.GridListView.AddRemoveColumns
{
    public class GridListViewDefaultAttributesManager : IDefaultAttributesManager
    {
        private readonly IColumnPersisterManager persisterManager;

        public GridListViewDefaultAttributesManager( IColumnPersisterManager persisterManager )
        {
            persisterManager.ThrowIfNull( "persisterManager" );
            // The first selector orders entries by Position; the second supplies the StringId key
            // that Remove uses.
            this.DefaultsCollection = new SimpleOrderedDictionary<IAttributeDefault>( d => d.Position, d => d.StringId );
            this.persisterManager = persisterManager;
            this.DefaultRestored = new WeakEvent();
        }

        public WeakEvent DefaultRestored { get; set; }

        public SimpleOrderedDictionary<IAttributeDefault> DefaultsCollection { get; private set; }

        public void AddToDefaultCollection( IIncludedAttribute includedAttribute )
        {
            // Clamps the requested position to one past the end. With 3 defaults, lastPosition is
            // 4, so a DefaultPosition of 9 becomes 4, while 2 is kept. The passed-in attribute
            // itself is changed.
            int lastPosition = this.DefaultsCollection.Count() + 1;

            if ( includedAttribute.DefaultPosition > lastPosition )
            {
                includedAttribute.DefaultPosition = lastPosition;
            }

            IDefaultGridListViewColumnInfo defaultInfo = ConvertToColumnInfo( includedAttribute, includedAttribute.DefaultPosition );
            this.DefaultsCollection.Add( defaultInfo );
            // The same info object goes into the local collection and to the persister.
            this.persisterManager.AddExtraSystemDefaultColumn( defaultInfo );
        }

        public void RemoveFromDefaultCollection( IEnumerable<string> stringIds )
        {
            foreach ( string stringId in stringIds )
            {
                // The sequence is enumerated here and again by the persister call, so a lazy
                // stringIds sequence is evaluated twice.
                this.DefaultsCollection.Remove( stringId );
            }

            this.persisterManager.RemoveExtraSystemDefaultColumnById( stringIds );
        }

        public void PopulateFromPersister()
        {
            // Adds to whatever the collection already holds; it does not clear first.
            var persisted = this.persisterManager.LoadDbOrSystemDefault().AsList();
            this.DefaultsCollection.AddRange( persisted );
        }

        public bool CanDeleteDefault()
        {
            return this.persisterManager.CanDeleteDbDefault();
        }

        public void DeleteDefault()
        {
            // The database default is deleted before the collection is replaced with the system
            // defaults, so the in-memory set matches what remains persisted.
            this.persisterManager.DeleteDbDefault();

            var permanentSystemDefault = this.persisterManager.GetSystemDefaults();
            this.DefaultsCollection.Clear();
            this.DefaultsCollection.AddRange( permanentSystemDefault );
        }

        public bool CanSaveDefault( IEnumerable<IIncludedAttribute> currentlyUsedAttributes )
        {
            // Check if the current set of columns is actually different than the defaults we have previously saved.
            // 
            // Needed to handle cases where the user temporarily added a column, but then removed it again.
            // For us, this wouldn't be equal to the default set of columns, because the column was added manually
            // afterwards, which we treat as an override of the defaults.
            // Examples are currently: Project strategies, project properties
            bool canSaveDefault = IsDifferentFromDefault( currentlyUsedAttributes, this.DefaultsCollection.GetSortedValues() );
            // Saving needs both a real difference from the defaults and the persister's
            // permission.
            bool isSaveAvailable = this.persisterManager.CanSaveDbDefault();

            return canSaveDefault && isSaveAvailable;
        }

        public void SaveDefault( IEnumerable<IIncludedAttribute> attributes )
        {
            // Columns are sorted by CurrentPosition and renumbered from 1 by ConvertToColumnInfos.
            // For example, current positions 2, 5 and 7 are saved as 1, 2 and 3. The list is
            // persisted before the collection is replaced.
            List<DefaultGridListViewColumnInfo> attributesAsList = ConvertToColumnInfos( attributes.OrderBy( ua => ua.CurrentPosition ).AsList() );
            this.persisterManager.SaveToDb( attributesAsList );

            this.DefaultsCollection.Clear();
            this.DefaultsCollection.AddRange( attributesAsList );
        }

        public bool CanRestoreDefault( IEnumerable<IIncludedAttribute> currentlyUsedAttributes )
        {
            return IsDifferentFromDefault( currentlyUsedAttributes, this.DefaultsCollection.GetSortedValues() );
        }

        public void RestoreDefault()
        {
            this.DefaultsCollection.Clear();
            // Reloads from the persister instead of reusing the collection; the event fires only
            // after the collection is refilled, so handlers see the new defaults.
            this.DefaultsCollection.AddRange( this.persisterManager.LoadDbOrSystemDefault() );
            this.DefaultRestored.Fire();
        }

        private static List<DefaultGridListViewColumnInfo> ConvertToColumnInfos( List<IIncludedAttribute> attributesAsList )
        {
            return attributesAsList.Select( ( attribute, i ) => ConvertToColumnInfo( attribute, i + 1 ) ).ToList();
        }

        private static DefaultGridListViewColumnInfo ConvertToColumnInfo( IIncludedAttribute includedAttribute, int position )
        {
            // The cast throws InvalidCastException if the attribute is not a grid attribute. Every
            // converted entry is stored as Mandatory with a null fourth argument.
            return new DefaultGridListViewColumnInfo( includedAttribute.StringId, position, ( (IIncludedGridAttribute)includedAttribute ).Width, null, InclusionState.Mandatory );
        }

        private static bool IsDifferentFromDefault( IEnumerable<IIncludedAttribute> currentlyUsedAttributes, IEnumerable<IAttributeDefault> defaultsAsEnumerable )
        {
            List<IAttributeDefault> defaults = defaultsAsEnumerable.ToList();
            // Cast throws during ToList if any current attribute is not an IIncludedGridAttribute.
            List<IIncludedGridAttribute> current = currentlyUsedAttributes.Cast< IIncludedGridAttribute >().ToList();

            bool columnsAddedOrRemoved = AnyColumnsAddedOrRemoved( current, defaults );
            bool columnsNotInCorrectOrder = AnyNotInDefaultPosition( current, defaults );
            bool columnsHaveDifferentWidths = AnyNotWithDifferentWidth( current, defaults );

            // All three checks have already run, so each helper's casts and lookups happen even
            // when an earlier check is true.
            return columnsAddedOrRemoved || columnsNotInCorrectOrder || columnsHaveDifferentWidths;
        }

        private static bool AnyNotWithDifferentWidth( IEnumerable<IIncludedGridAttribute> current, IEnumerable<IAttributeDefault> defaults )
        {
            bool anyNotWithDifferentWidth = false;
            foreach ( var c in current )
            {
                // Columns with no matching default are skipped here; the added/removed check
                // covers them.
                var def = defaults.GetByStringId( c.StringId ) as IDefaultGridListViewColumnInfo;
                if ( def != null && !anyNotWithDifferentWidth )
                {
                    // Once a mismatch is found, the guard stops further comparisons. For example,
                    // a default width of 120 against a current width of 150 sets the result to
                    // true.
                    anyNotWithDifferentWidth = def.Width != c.Width;
                }
            }

            return anyNotWithDifferentWidth;
        }

        private static bool AnyNotInDefaultPosition( IEnumerable<IIncludedAttribute> current, IEnumerable<IAttributeDefault> defaults )
        {
            bool anyNotInDefaultPosition = false;
            foreach ( IIncludedAttribute c in current )
            {
                var def = defaults.GetByStringId( c.StringId );
                if ( def != null && !anyNotInDefaultPosition )
                {
                    // Compares the saved Position with the column's CurrentPosition. For example,
                    // a default at 3 now shown at 1 makes the result true. Later columns are not
                    // checked once a mismatch is found.
                    anyNotInDefaultPosition = def.Position != c.CurrentPosition;
                }
            }

            return anyNotInDefaultPosition;
        }

        private static bool AnyColumnsAddedOrRemoved( IEnumerable<IIncludedAttribute> current, IEnumerable<IAttributeDefault> defaults )
        {
            List<string> def = defaults.Select( ( info ) => info.StringId ).ToList();
            List<string> cur = current.Select( ( attribute ) => attribute.StringId ).ToList();

            // The default and current id lists are compared with ContainsOnlySame; a false result
            // counts as columns added or removed.
            return ! def.ContainsOnlySame( cur );
        }
    }
}
