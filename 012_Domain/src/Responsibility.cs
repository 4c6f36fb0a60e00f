using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;
using System;

namespace Domain {
    public class Responsibility : DbParametricItem, ISupportFile<ResponsibilityFile> {
        public string Code { get; set; }

        public string Name { get; set; }

        public string CodeAndName {
            get {
                // Returns empty only when both parts are missing; with just one present the result
                // still has the " - " separator.
                if (string.IsNullOrEmpty(Code) && string.IsNullOrEmpty(Name)) {
                    return String.Empty;
                }
                return Code + " - " + Name;
            }
        }
    }

    public class ResponsibilityMapper : DbItemMapper<Responsibility> {
        public ResponsibilityMapper() : base("article_responsibility") {
            // The database column is "responsibility" but it holds the code; the long label names
            // the concept, the short label calls it a code. The code is the key.
            Value("responsibility").WithLongLabelConstant("LANG_RESPONSIBILITY").WithLabelConstant("LANG_CODE").BindTo(x => x.Code).WithAttributeType(new AttributeType(AttributeStorageType.Text, AttributeDataType.Id)).NotNullable();
            Value("name").WithLabelConstant("LANG_NAME").BindTo(x => x.Name);
        }
    }

    public class ResponsibilityPropertyMapper : ItemPropertyMapper<Responsibility> {
        public ResponsibilityPropertyMapper(Infrastructure.ORM.Property.Mapper.IItemPropertyMapperFactory mapperFactory) : base(mapperFactory) {
            AddAllPropertiesFromDbMapper(Language.Get("LANG_RESPONSIBILITY"));
        }
    }
}
