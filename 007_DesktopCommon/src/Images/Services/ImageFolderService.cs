using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Desktop.Common.Images.Services
{
	public class ImageFolderService
	{
		/// <summary>
		/// Kept lower case because extensions are lower-cased before the lookup.
		/// </summary>
		private readonly List<string> imageExtensions = new List<string> { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tiff", ".tif" };

		// Returns a list of paths for images in the selected folder and, if recursive, its subfolders.
		public List<string> ReadFolder(string path, bool recursive = false)
		{
			// SearchOption.AllDirectories fails the whole read if any subfolder cannot be
			// accessed.
			var files = recursive ? Directory.GetFiles(path, "*", SearchOption.AllDirectories) : Directory.GetFiles(path);
			var result = new List<string>();
			foreach (var file in files)
			{
				// Lower-casing makes the match ignore case, so "photo.JPG" is still found.
				var extension = Path.GetExtension(file)?.ToLower();
				if (imageExtensions.Contains(extension))
					result.Add(file);
			}

			return result;
		}
	}
}
