/*
 * Splits an image file's name, without its extension, into an identifier and an optional run
 * number. With no separator the whole name is the identifier. With a separator the name must split
 * into exactly two parts, otherwise only a localised error is set. Example: "ABC_2.jpg" with "_"
 * gives ABC and 2. "ABC_2_3.jpg" gives an error, and Identifier stays null.
 */
using Languages;

namespace Desktop.Common.Images.Services
{
	public class ImageFileNameResult
	{
		public string Identifier { get; set; }
		public string RunNo { get; set; }
		public string Error { get; set; }
		public string FilePath { get; set; }

		public ImageFileNameResult()
		{
		}
	}


	public class ImageFileNamesService
	{
		public ImageFileNameResult GetIdFromFilename(string path, string splitOn = "")
		{
			var result = new ImageFileNameResult{FilePath = path};
			var fileName = System.IO.Path.GetFileNameWithoutExtension(path);

			if (string.IsNullOrEmpty(splitOn))
			{
				result.Identifier = fileName;
				return result;
			}

			var fileNameParts = fileName?.Split(new[] { splitOn }, System.StringSplitOptions.None);
			if (fileNameParts == null || fileNameParts.Length != 2)
			{
				result.Error = Language.GetLang("LANG_COULD_NOT_EXTRACT_ID_FROM_FILENAME");
				return result;
			}

			result.Identifier = fileNameParts[0];
			result.RunNo = fileNameParts[1];
			return result;
		}
	}
}
