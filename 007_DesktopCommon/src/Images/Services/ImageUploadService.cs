/*
 * Uploads an image for an entity in two steps. First the file is shrunk to the user's preferred
 * export size and read into memory, and any shrunk copy is deleted. Then image metadata is
 * inserted through the entity's image service, and the bytes are stored under the id that comes
 * back. The byte-array overload writes a temporary png and runs the same path. The callback
 * overload hands a successful result to the caller through the returned Maybe.
 */
using System;
using System.IO;
using Domain;
using File = System.IO.File;
using Domain.Services.Images;
using Frontend.Infrastructure.Images;
using Infrastructure.Preferences;
using Infrastructure;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.Syntax;
using Desktop.Common.Registry;

namespace Desktop.Common.Images.Services
{
	public sealed class ImageUploadService : IImageUploadService
	{
		private readonly IUserPreferenceService userPreferences;

		public ImageUploadService(Type entity, IDbItemBuilderFactory itemMapperBuilderFactory, IUserPreferenceService userPreferences)
		{
			this.userPreferences = userPreferences;
			// The image service is chosen once per instance from the entity type and is reused for
			// every upload.
			Service = ImageServiceResolver.Instance.GetServiceFor(entity, itemMapperBuilderFactory);
		}

		public IImageService Service { get; }

		public Maybe<Image> UploadNewImage(string filename, ISupportImage entity, ISqlExecuter sqlExecuter)
		{
			// If DownSizeAndSave throws, newFilename stays null and delete stays false, so the
			// finally block deletes nothing.
			byte[] data;
			var delete = false;
			string newFilename = null;

			try
			{
				// The size preference falls back to 800 when none is stored. The bool result says
				// whether a separate shrunk file was written, and only that file is deleted
				// afterwards.
				delete = ImageDownsizer.DownSizeAndSave(filename, Convert.ToInt32(userPreferences.GetPreference(Registry.Registry.Key.ExportImageSize.RegistryKey, 800)), out newFilename, true);
				// The bytes are read before the finally block runs, so the data is already in
				// memory when the shrunk copy is deleted.
				data = File.ReadAllBytes(newFilename);
			}
			catch (IOException)
			{
				// File, memory, argument and format errors while shrinking or reading all end in
				// Nothing, and no database row is written in those cases.
				return Maybe<Image>.Nothing;
			}
			catch (OutOfMemoryException)
			{
				return Maybe<Image>.Nothing;
			}
			catch (ArgumentException)
			{
				return Maybe<Image>.Nothing;
			}
			catch (NotSupportedException)
			{
				return Maybe<Image>.Nothing;
			}
			finally
			{
				if (delete)
					FileSystemHelper.TryDelete(newFilename);
			}

			// Metadata is inserted first because that step supplies the id that the data update
			// needs. Errors from these database calls are not caught here and reach the caller.
			var newImage = Service.InsertImageMetadata(entity, sqlExecuter);

			newImage.Data = data;

			Service.UpdateImageData(newImage.Id, data, sqlExecuter);

			return Maybe.AThing(newImage);
		}

		public void UploadNewImage(byte[] data, ISupportImage entity, Action<Image> callback, ISqlExecuter sqlExecuter)
		{
			// The temporary file is deleted in finally whether or not the upload succeeds.
			var tempfileName = FileSystemHelper.GetTempFileName("png");
			try
			{
				File.WriteAllBytes(tempfileName, data);

				UploadNewImage(tempfileName, entity, callback, sqlExecuter);
			}
			finally
			{
				FileSystemHelper.TryDelete(tempfileName);
			}
		}

		public void UploadNewImage(string filename, ISupportImage entity, Action<Image> callback, ISqlExecuter sqlExecuter)
		{
			// Passes the image to the callback through Take on the returned Maybe.
			UploadNewImage(filename, entity, sqlExecuter)
				.Take(x =>
				{
					callback(x);
					return true;
				});
		}
	}
}
