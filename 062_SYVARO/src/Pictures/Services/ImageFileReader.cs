/*
 * Reads an image file's bytes and hands them to a callback. Files larger than 30 MB are refused
 * with a localized error box, and the callback is not called.
 */
using System;
using System.IO;
using System.Windows;
using Frontend.Infrastructure.FileSystem;
using Infrastructure.Extensions;

namespace SYVARO.Pictures.Services
{
    public class ImageFileReader
    {
        /// <summary>
        /// 30 * 1024 * 1024 = 31,457,280 bytes; a file of exactly that size is still read.
        /// </summary>
        private const int FilesizeThreshold = 30*1024*1024; // 30 MB
        public void Read(string fileName, Action<byte[]> onFileRead)
        {
            var fileInfo = new FileInfo(fileName);
            if (fileInfo.Length > FilesizeThreshold)
            {
                MessageBox.Show(
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_MAX_FILE_SIZE_LIMIT_EXCEEDED").FormatWith(FilesizeThreshold.BytesToMegaBytes()),
                    Torvoza.Galtenix.Language.Language.GetLang("LANG_ERROR"),
                    MessageBoxButton.OK);
                return;
            }

            // If reading or the callback throws, the exception is caught and the method returns
            // without further action.
            try
            {
                var data = File.ReadAllBytes(fileName);
                onFileRead(data);
            }
            catch (Exception)
            {

            }
        }
    }
}
