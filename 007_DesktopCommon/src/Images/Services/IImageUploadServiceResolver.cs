/*
 * Extends the image service resolver with a lookup of an upload service for an entity type, given
 * an item builder factory and a user preference service.
 */
namespace Desktop.Common.Images.Services
{
	using Domain.Services.Images;
    using global::Infrastructure.Preferences;
    using Infrastructure.ORM;

    public interface IImageUploadServiceResolver : IImageServiceResolver
	{
		IImageUploadService GetUploadServiceFor(System.Type dbParametricItem, IDbItemBuilderFactory dbItemMapperBuilderFactory, IUserPreferenceService userPreferenceService);
	}
}
