/*
 * Defines a named change list with a description, a creation time and the creating user, and maps
 * it to the change_list table. The property mapper publishes the mapped columns under the change
 * list label.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
using System;

namespace Domain
{
    public class ChangeList : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public DateTime Created {get; set;}

        public GaltenixUser CreatedBy { get; set; }
    }

    public class ChangeListMapper : DbItemMapper<ChangeList>
    {
        public ChangeListMapper() : base ("change_list")
        {
            // Id is a serial key, so the database assigns it on insert.
            SerialId("id").BindTo(x=>x.Id);
            Value("name").WithLabelConstant("LANG_CHANGE_LIST").BindTo(x => x.Name);
            Value("description").WithLabelConstant("LANG_DESCRIPTION").BindTo(x => x.Description);
            Value("created").WithLabelConstant("LANG_CREATED").BindTo(x => x.Created);
            // The creator is a standard foreign key to GaltenixUser held in created_by. It is
            // marked read-only, so this mapping does not let the creator be changed through the
            // item.
            BelongsTo<GaltenixUser>("created_by").BindTo(x=>x.CreatedBy).ForeignKeyType(AttributeStorageType.Standard).AsReadOnly();
        }
    }

	public class ChangeListPropertyMapper : ItemPropertyMapper<ChangeList>
	{
		public ChangeListPropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory) : base (mapperFactory) {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_CHANGE_LIST"));
        }
    }
}
