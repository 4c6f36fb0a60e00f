/*
 * Holds the outcome of an image import: the error messages collected and the number of images
 * imported.
 */
using System.Collections.Generic;

namespace Desktop.Common.Images.Services
{
	public class ImageImportResult
	{
		public List<string> Errors { get; set; }
		public int ImagesImported { get; set; }
	}
}
