using System.Collections.ObjectModel;
using Desktop.Common.ExistingEquipments;
using Domain;
using Frontend.WPF.Property;
using Infrastructure;
using Infrastructure.ORM.Attribute;
using Infrastructure.Property.Model;
using Xunit;

namespace Galtenix.Tests.DesktopCommon
{
    /// <summary>
    /// In the existing equipment dialog the room is picked among the occurrences of the chosen
    /// article; ExistingEquipmentDisplayablePropertiesProvider ties the room field to the article
    /// field through UpdateRoomFieldOnArticleChange, which the panel's change handler runs.
    /// </summary>
    public class ExistingEquipmentTests
    {
        private readonly DbValueAttributeDefinition articleDefinition = Attribute("article");
        private readonly DbValueAttributeDefinition roomDefinition = Attribute("room");

        [Fact]
        public void AnotherArticleClearsTheRoomChosenForTheOldOneAndWithoutArticleTheRoomIsLocked()
        {
            var equipment = new ExistingEquipment { Article = new Article() };
            var action = new UpdateRoomFieldOnArticleChange(articleDefinition, roomDefinition, equipment) { PropertyShouldNowBeReadOnly = false };
            var room = new Field(roomDefinition) { Value = new Room() };

            var other = new Article();
            action.SourceChanged(new Field(articleDefinition) { Value = other }, room, new IProperty[0], false, true);
            Assert.Null(room.Value);
            Assert.Same(other, action.SourceArticle);
            Assert.False(action.PropertyShouldNowBeReadOnly);
            Assert.Equal(1, room.ReadOnlyRefreshed);

            // No article: nothing to pick the room from.
            room.Value = new Room();
            action.SourceChanged(new Field(articleDefinition), room, new IProperty[0], false, true);
            Assert.Null(room.Value);
            Assert.Null(action.SourceArticle);
            Assert.True(action.PropertyShouldNowBeReadOnly);

            // While saving, or when the value was set but not changed, the room stays.
            var kept = new Room();
            room.Value = kept;
            action.SourceChanged(new Field(articleDefinition) { Value = other }, room, new IProperty[0], true, true);
            action.SourceChanged(new Field(articleDefinition) { Value = other }, room, new IProperty[0], false, false);
            Assert.Same(kept, room.Value);
            Assert.True(action.PropertyShouldNowBeReadOnly);
        }

        [Fact]
        public void ARoomFieldLockedForRightsOrMultiEditStaysLockedWhateverArticleIsChosen()
        {
            var locked = new UpdateRoomFieldOnArticleChange(articleDefinition, roomDefinition, new ExistingEquipment()) { PropertyShouldNowBeReadOnly = true, LockedRegardlessOfArticle = true };
            locked.SourceChanged(new Field(articleDefinition) { Value = new Article() }, new Field(roomDefinition), new IProperty[0], false, true);
            Assert.True(locked.PropertyShouldNowBeReadOnly);

            // Locked only because no article was chosen yet: choosing one opens it.
            var noArticle = new UpdateRoomFieldOnArticleChange(articleDefinition, roomDefinition, new ExistingEquipment()) { PropertyShouldNowBeReadOnly = true };
            noArticle.SourceChanged(new Field(articleDefinition) { Value = new Article() }, new Field(roomDefinition), new IProperty[0], false, true);
            Assert.False(noArticle.PropertyShouldNowBeReadOnly);
        }

        private static DbValueAttributeDefinition Attribute(string column)
        {
            return new DbValueAttributeDefinition($"{column}", column, false, false, new AttributeType(AttributeDataType.Text));
        }

        /// <summary>A panel field: its value and how often it was told to re-read its read-only state.</summary>
        private sealed class Field : IProperty
        {
            public Field(IDisplayablePropertyDefinition definition)
            {
                Definition = definition;
            }

            public int ReadOnlyRefreshed { get; private set; }

            public IDisplayablePropertyDefinition Definition { get; }
            public bool HasChanged => false;
            public bool IsReadOnly => false;
            public object Value { get; set; }
            public ObservableCollection<object> DataEnumCollection { get; } = new ObservableCollection<object>();
            public void RefreshReadOnly() => ReadOnlyRefreshed++;
            public void Reset() { }
            public void MultiEditStateChanged() { }
            public void LostFocus() { }
        }
    }
}
