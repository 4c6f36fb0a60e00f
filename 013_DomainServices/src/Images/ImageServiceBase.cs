/*
 * Generic storage of images for one entity type, where each image type maps to its own table. The
 * constructor picks the table, the entity id column and the SQL filter from TEntityImage. Metadata
 * rows are read through the item builder and written or deleted through DbItemPersisterBase, while
 * the binary image column is read and written with raw SQL. Reading marks foreign or non-editable
 * images read-only and renumbers positions of editable lists. Uploading first saves a metadata row
 * at the next position, then writes the bytes under that row's Id. Subclasses supply only
 * GetEntityId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Domain.Services.Images
{
    using Infrastructure.Data;
    using Infrastructure.Extensions;
    using Infrastructure.ORM;
    using Infrastructure.ORM.Persistence;
    using Infrastructure.ORM.Read;

    public abstract class ImageServiceBase<TEntityImage, TEntity> : IImageService
        where TEntityImage : Image, new()
        where TEntity : DbParametricItem, ISupportImage
    {
        public Type EntityType { get; } = typeof(TEntity);

        public Type ImageEntityType { get; } = typeof(TEntityImage);

        protected ImageServiceBase(IDbItemBuilderFactory itemMapperBuilderFactory)
        {
            ItemMapperBuilderFactory = itemMapperBuilderFactory;
            // The mapper comes from the shared DbItemMapperFactory and is reused by every
            // persister created in this class.
            dbItemMapper = DbItemMapperFactory.Instance.Get<TEntityImage>();
            entityImageNoteColumn = "note";

            // An image type not listed below leaves the table name, id column and filter null, so
            // the SQL built from them would have no table or condition.
            if (typeof(TEntityImage) == typeof(ArticleImage))
            {
                entityImageTableName = "article_image";
                entityImageEntityIdColumn = "article_id";
                // Article images also include those of any article listed as a parent of entityId
                // in article_children. Those rows carry the parent's id, so GetImagesMetadataById
                // marks them read-only.
                filterCondition = "article_id = :entityId OR article_id IN (SELECT parent_id FROM article_children WHERE child_id = :entityId)";
            }
            else if (typeof(TEntityImage) == typeof(OccurrenceImage))
            {
                entityImageTableName = "occurrence_image";
                entityImageEntityIdColumn = "occurrence_id";
                filterCondition = "occurrence_id = :entityId";
            }
            else if (typeof(TEntityImage) == typeof(ProductImage))
            {
                entityImageTableName = "offered_article_image";
                entityImageEntityIdColumn = "offered_article_id";
                filterCondition = "offered_article_id = :entityId";
            }
            else if (typeof(TEntityImage) == typeof(RoomImage))
            {
                entityImageTableName = "room_image";
                entityImageEntityIdColumn = "room_id";
                filterCondition = "room_id = :entityId";
            }
            else if (typeof(TEntityImage) == typeof(RoomTemplateImage))
            {
                // Template and room images use the same column name, room_id, but live in
                // different tables.
                entityImageTableName = "standard_room_image";
                entityImageEntityIdColumn = "room_id";
                filterCondition = "room_id = :entityId";
            }
            else if (typeof(TEntityImage) == typeof(RoomLevelImage))
            {
                entityImageTableName = "function_program_function_structure_image";
                entityImageEntityIdColumn = "level_id";
                filterCondition = "level_id = :entityId";
            }
            else if (typeof(TEntityImage) == typeof(ProjectImage))
            {
                entityImageTableName = "function_program_project_image";
                entityImageEntityIdColumn = "project_no";
                filterCondition = "project_no = :entityId";
            }
        }

        public abstract object GetEntityId(ISupportImage entity);

        /// <summary>
        /// The result is sorted by position and then by id, so images with equal positions still
        /// come back in a stable order.
        /// </summary>
        public virtual IList<Image> GetImagesMetadataById(object entityId, ISqlExecuter sqlExecuter, bool canEdit)
        {
            var builder = ItemMapperBuilderFactory.Get<TEntityImage>();

            var paramDictionary = new ParamDictionary { { "entityId", entityId } };
            var result = builder
                .Filter(new DbFilter(filterCondition, paramDictionary))
                .SortBy(new OrderByCollection
                {
                    new OrderByDescription { Expression = "position" },
                    new OrderByDescription { Expression = "id" },
                })
                .Get().AsList<Image>();

            // Set readonly on images which do not belong to this entity or all images if user has no edit rights
            foreach (var image in result)
            {
                // Ids are compared as strings, so an int 5 and a long 5 count as equal. An
                // inherited parent-article image keeps a different id and stays read-only.
                image.IsReadOnly = !canEdit || image.EntityId.ToString() != entityId.ToString();
            }

            // An empty list also passes, and renumbering it returns an empty list. Any read-only
            // image skips renumbering for the whole list.
            if (result.All(i => !i.IsReadOnly))
            {
                // Only do integrity check on editable lists
                result = EnsurePositionIntegrity(result, sqlExecuter);
            }

            return result;
        }

        public IList<Image> GetImagesMetadataByEntity(ISupportImage entity, ISqlExecuter sqlExecuter, bool canEdit)
        {
            return GetImagesMetadataById(GetEntityId(entity), sqlExecuter, canEdit);
        }

        public byte[] SelectImageData(int imageId, ISqlExecuter sqlExecuter)
        {
            // Returns only the binary column of the row whose id matches. The table name comes
            // from the constructor.
            var sqlQuery = "SELECT image FROM " + this.entityImageTableName + " WHERE id = :imageId LIMIT 1";
            var paramDictionary = new ParamDictionary { { "imageId", imageId } };
            return sqlExecuter.ExecuteScalar<byte[]>(sqlQuery, paramDictionary);
        }

        public void UpdateImageMetadata(Image image, ISqlExecuter sqlExecuter)
        {
            var imageMapper = new DbItemPersisterBase<TEntityImage>(dbItemMapper, sqlExecuter);
            imageMapper.Save((TEntityImage)image);
        }

        /// <summary>
        /// The next position is one more than the highest among rows matching filterCondition. For
        /// example, positions 1, 2 and 5 give 6, and no rows give 1. For articles this count
        /// includes parent-article images.
        /// </summary>
        public Image InsertImageMetadata(ISupportImage entity, ISqlExecuter sqlExecuter)
        {
            // Find position
            var item = new TEntityImage { EntityId = GetEntityId(entity) };
            var paramDictionary = new ParamDictionary { { "entityId", item.EntityId } };

            var entityImages = ItemMapperBuilderFactory
                .Get<TEntityImage>()
                .Filter(new DbFilter(filterCondition, paramDictionary))
                .Get().AsList();

            var nextPosition = entityImages.Any() ? entityImages.Max(x => x.Position) + 1 : 1;

            item.Position = nextPosition;
            UpdateImageMetadata(item, sqlExecuter);
            return item;
        }

        public void UpdateImageData(int imageId, byte[] data, ISqlExecuter sqlExecuter)
        {
            var sql = "UPDATE " + this.entityImageTableName + " SET image = :image WHERE id = :imageId";
            var paramDictionary = new ParamDictionary { { "image", data }, { "imageId", imageId } };
            sqlExecuter.ExecuteNonQuery(sql, paramDictionary);
        }

        /// <summary>
        /// The metadata row is saved first because the bytes are written by its Id.
        /// </summary>
        public Image UploadNewImageRaw(byte[] data, ISupportImage entity, ISqlExecuter sqlExecuter)
        {
            var metadata = InsertImageMetadata(entity, sqlExecuter);
            metadata.Data = data;
            UpdateImageData(metadata.Id, data, sqlExecuter);
            return metadata;
        }

        public bool SwapPositions(Image image1, Image image2, ISqlExecuter sqlExecuter)
        {
            // Read-only images or images of different concrete types are refused with false, and
            // nothing is saved.
            if (image1.IsReadOnly || image2.IsReadOnly || image1.GetType() != image2.GetType())
            {
                return false;
            }

            int position1 = image1.Position;
            image1.Position = image2.Position;
            image2.Position = position1;
            UpdateImageMetadata(image1, sqlExecuter);
            UpdateImageMetadata(image2, sqlExecuter);
            return true;
        }

        public void DeleteEntityImageMetadata(Image image, ISqlExecuter sqlExecuter)
        {
            new DbItemPersisterBase<TEntityImage>(dbItemMapper, sqlExecuter).Delete((TEntityImage)image);
        }

        /// <summary>
        /// Each input becomes one DELETE of rows for its entity whose note matches any of the given
        /// LIKE patterns. Aggregate with &amp;&amp; stops running statements after the first false.
        /// Empty input returns true.
        /// </summary>
        public bool DeleteImages(IEnumerable<DeleteImageInput> entityImageNames, ISqlExecuter sqlExecuter)
        {
            return entityImageNames
                .Select(x => (
                    Command: "DELETE FROM " + entityImageTableName + " WHERE " + entityImageEntityIdColumn + " = :entity_id AND " + entityImageNoteColumn + " LIKE ANY(:entity_image_names);",
                    Parameters: new ParamDictionary
                    {
                        { "entity_id", x.EntityId },
                        { "entity_image_names", x.ImageNames.AsList() }
                    }))
                .ToList()
                .Aggregate(
                    true,
                    (success, next) =>
                    success &&
                    sqlExecuter.ExecuteNonQuery(next.Command, next.Parameters));
        }

        /// <summary>
        /// Removes every image row of all the given entities in one statement, whatever the note.
        /// </summary>
        public bool DeleteAllImages(IEnumerable<int> entityIds, ISqlExecuter sqlExecuter)
        {
            var sql = "DELETE FROM " + entityImageTableName + " WHERE " + entityImageEntityIdColumn + " = ANY(:entity_ids);";

            return sqlExecuter.ExecuteNonQuery(sql, new ParamDictionary { { "entity_ids", entityIds } });
        }

        private void ForcePosition(Image image, int newPosition)
        {
            image.Position = newPosition;
        }

        protected IDbItemBuilderFactory ItemMapperBuilderFactory { get; }
        protected IDbItemMapper<TEntityImage> dbItemMapper { get; }
        protected string entityImageTableName { get; }
        protected string filterCondition { get; }
        protected string entityImageEntityIdColumn { get; }
        protected string entityImageNoteColumn { get; }

        /// <summary>
        /// Sorts by position and renumbers the images 1 to n, saving only those whose position
        /// changed. For example, positions [2, 3, 3] become [1, 2, 3]: the first two are saved and
        /// the third is left as is.
        /// </summary>
        private List<Image> EnsurePositionIntegrity(IEnumerable<Image> images, ISqlExecuter sqlExecuter)
        {
            images.ThrowIfAnyNulls(nameof(images));

            var orderedImages = images.OrderBy(i => i.Position).ToList();

            var imagesWithCorrectPosition = new List<Image>();
            for (int arrayIndex = 0, position = 1; position < orderedImages.Count + 1; position++, arrayIndex++)
            {
                var image = orderedImages[arrayIndex];
                if (image.Position == position)
                {
                    imagesWithCorrectPosition.Add(image);
                    continue;
                }

                ForcePosition(image, position);
                UpdateImageMetadata(image, sqlExecuter);
                imagesWithCorrectPosition.Add(image);
            }

            return imagesWithCorrectPosition;
        }
    }
}
