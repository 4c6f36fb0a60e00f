/*
 * Manages the images of one entity type: metadata rows, raw image bytes, ordering and rotation.
 * Most operations take an ISqlExecuter, so the caller supplies the database access. EntityType and
 * ImageEntityType name the owner type and image type an implementation handles.
 */
using System;
using System.Collections.Generic;
using Infrastructure.Data;
using Infrastructure.Syntax;

namespace Domain.Services.Image
{
	public interface IImageService
	{
		Type EntityType{ get; }
		Type ImageEntityType { get; }

		IList<Domain.Image> SelectImagesMetadata(int entityId, ISqlExecuter sqlExecuter, bool canEdit);
		Domain.Image InsertImageMetadata(int entityId, ISqlExecuter sqlExecuter);
		void UpdateImageMetadata(Domain.Image image, ISqlExecuter sqlExecuter);
		void DeleteEntityImageMetadata(Domain.Image image, ISqlExecuter sqlExecuter);

		byte[] SelectImageData(int imageId, ISqlExecuter sqlExecuter);
		void UpdateImageData(int imageId, byte[] data, ISqlExecuter sqlExecuter);

		void MoveDown(Domain.Image image, ISqlExecuter sqlExecuter);

		void MoveUp(Domain.Image image, ISqlExecuter sqlExecuter);

		/// <summary>
		/// Uploading comes in three forms: from bytes or from a filename with a callback that gets
		/// the new image, or from a filename returning a Maybe.
		/// </summary>
		void UploadNewImage(byte[] data, int entityId, Action<Domain.Image> callback, ISqlExecuter sqlExecuter);
		void UploadNewImage(string filename, int entityId, Action<Domain.Image> callback, ISqlExecuter sqlExecuter);
		Maybe<Domain.Image> UploadNewImage(string filename, int entityId, ISqlExecuter sqlExecuter);
		
		List<Domain.Image> EnsurePositionIntegrity(List<Domain.Image> images, ISqlExecuter sqlExecuter);

		/// <summary>
		/// ForcePosition and SwapPosition take no executer, unlike MoveUp and MoveDown.
		/// </summary>
		void ForcePosition(Domain.Image image, int newPosition);
		void SwapPosition(Domain.Image image, Domain.Image nextImage);

		void Rotate(Domain.Image image);
	}
}
