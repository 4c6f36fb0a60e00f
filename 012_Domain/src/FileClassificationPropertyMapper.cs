/*
 * Exposes every attribute of the file classification database mapper as a property under the file
 * classification group.
 */
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.ORM;
using Languages;

namespace Domain
{
	public class FileClassificationPropertyMapper : ItemPropertyMapper<FileClassification>
	{
		public FileClassificationPropertyMapper(IItemPropertyMapperFactory mapperFactory) : base(mapperFactory)
		{
			AddAllPropertiesFromDbMapper(Language.Get("LANG_FILE_CLASSIFICATION"));
			
		}
	}
}
