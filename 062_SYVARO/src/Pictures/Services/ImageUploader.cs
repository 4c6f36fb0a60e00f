/*
 * Turns raw image bytes into a stored picture of an article. The bytes go through a temporary PNG
 * file and ImageResizer, and the resized file's bytes are wrapped in PictureData. Only after that
 * does PictureCreator insert a new row and PictureDataSaver write the image into it.
 */
using System;
using System.IO;
using Domain;
using Frontend.Infrastructure.FileSystem;
using Frontend.Infrastructure.Images;
using Infrastructure.Syntax;
using SYVARO.Pictures.Models;

namespace SYVARO.Pictures.Services
{
    public class ImageUploader
    {
        public void UploadImage(byte[] data, Article article, Action<PictureInfo> callback)
        {
            // Take receives a lambda that calls callback and returns true; this overload returns
            // nothing.
            UploadImage(data, article).Take(
                x =>
                {
                    callback(x);
                    return true;
                });
        }

        public Maybe<PictureInfo> UploadImage(byte[] data, Article article)
        {
            byte[] imageToUploadBuffer;

            try
            {
                string sampleFile = FileSystemHelper.TempFile("png");
                File.WriteAllBytes(sampleFile, data);

                string resizeResult;
                new ImageResizer().Resize(sampleFile, 800d, out resizeResult);
                imageToUploadBuffer = File.ReadAllBytes(resizeResult);
            }
            catch (IOException)
            {
                return Maybe<PictureInfo>.Nothing;
            }

            var imageData = new PictureData();
            imageData.SetData(imageToUploadBuffer);
            // Null Data also yields Nothing before insertion, so no row is created for it.
            if (imageData.Data == null) return Maybe<PictureInfo>.Nothing;

            var creator = new PictureCreator(article.Id);
            var info = creator.Create();
            info.SetPicture(imageData);

            new PictureDataSaver(info).Save();
            return Maybe.AThing(info);
        }
    }
}
