/*
 * Declares image storage for one entity type and reports both that entity type and its image
 * entity type. Every member except GetEntityId and the two type properties takes an ISqlExecuter
 * from the caller. Metadata is handled through Image objects and entities, while raw bytes are
 * read and written by integer image id, so the two can be updated separately.
 */
namespace Domain.Services.Images
{
    using global::System;
    using global::System.Collections.Generic;
    using Infrastructure.Data;

    public interface IImageService
    {
        Type EntityType { get; }

        Type ImageEntityType { get; }

        /// <summary>
        /// The entity id is typed object, the same type GetEntityId returns for an entity.
        /// </summary>
        IList<Image> GetImagesMetadataById(object entityId, ISqlExecuter sqlExecuter, bool canEdit);
        IList<Image> GetImagesMetadataByEntity(ISupportImage entity, ISqlExecuter sqlExecuter, bool canEdit);

        byte[] SelectImageData(int imageId, ISqlExecuter sqlExecuter);
        void UpdateImageData(int imageId, byte[] data, ISqlExecuter sqlExecuter);

        object GetEntityId(ISupportImage entity);

        void UpdateImageMetadata(Image image, ISqlExecuter sqlExecuter);

        /// <summary>
        /// Takes the raw bytes together with the owning entity and returns the resulting Image.
        /// </summary>
        Image UploadNewImageRaw(byte[] data, ISupportImage entity, ISqlExecuter sqlExecuter);

        Image InsertImageMetadata(ISupportImage entity, ISqlExecuter sqlExecuter);

        bool SwapPositions(Image image1, Image image2, ISqlExecuter sqlExecuter);

        bool DeleteImages(IEnumerable<DeleteImageInput> entityImageNames, ISqlExecuter sqlExecuter);

        /// <summary>
        /// Works on integer entity ids, while the metadata lookup above takes the id as object.
        /// </summary>
        bool DeleteAllImages(IEnumerable<int> entityIds, ISqlExecuter sqlExecuter);

        void DeleteEntityImageMetadata(Image image, ISqlExecuter sqlExecuter);
    }
}
