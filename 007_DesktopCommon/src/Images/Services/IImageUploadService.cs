/*
 * Uploads a new image for an ISupportImage entity through an ISqlExecuter, from either bytes or a
 * file name. Two overloads report the Image through a callback, and the third returns it as a
 * Maybe.
 */
using Domain;
namespace Desktop.Common.Images.Services
{
	using Domain.Services.Images;
	using Infrastructure.Data;
	using Infrastructure.Syntax;

	public interface IImageUploadService
	{
		IImageService Service { get; }

	    void UploadNewImage(byte[] data, ISupportImage entity, System.Action<Image> callback, ISqlExecuter sqlExecuter);
		void UploadNewImage(string filename, ISupportImage entity, System.Action<Image> callback, ISqlExecuter sqlExecuter);
        Maybe<Image> UploadNewImage(string filename, ISupportImage entity, ISqlExecuter sqlExecuter);
	}
}
