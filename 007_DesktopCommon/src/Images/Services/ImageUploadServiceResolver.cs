/*
 * Extends the image service resolver with a shared singleton that builds a new upload service on
 * each call, passing the entity type, builder factory and preferences straight to the
 * ImageUploadService constructor.
 */
using System;
using Infrastructure.Preferences;
using Infrastructure.ORM;

namespace Desktop.Common.Images.Services
{
	public class ImageUploadServiceResolver : Domain.Services.Images.ImageServiceResolver, IImageUploadServiceResolver
	{
		public static ImageUploadServiceResolver Instance { get; } = new ImageUploadServiceResolver();

		public IImageUploadService GetUploadServiceFor(Type dbParametricItem, IDbItemBuilderFactory dbItemMapperBuilderFactory, IUserPreferenceService userPreferenceService)
		{
			return new ImageUploadService(dbParametricItem, dbItemMapperBuilderFactory, userPreferenceService);
		}
	}
}
