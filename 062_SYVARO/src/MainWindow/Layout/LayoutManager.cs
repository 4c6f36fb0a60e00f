/*
 * Builds the list of built-in layouts at construction by reading each embedded resource of the
 * executing assembly whose name ends in ".xml". Each resource is parsed for a localized display
 * name and a perspective type, and its raw text is kept as the layout's Xml, marked as default.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Desktop.Common.Perspective;
using Infrastructure;
using Infrastructure.Framework.Configuration;
using Language = Torvoza.Galtenix.Language.Language;

namespace SYVARO.MainWindow.Layout {
	public class LayoutManager {
		public LayoutManager() {
			this.Layouts = new ObservableCollection<Layout>();
			var assembly = Assembly.GetExecutingAssembly();

			foreach (var resourceName in assembly.GetManifestResourceNames().Where(r => r.EndsWith(".xml"))) {
				var layoutXml = ReadXmlLayout(assembly, resourceName);

				var document = XDocument.Parse(layoutXml);
				var name = Language.GetLang(document.Root.Element("Name").Value);
				// Enum.Parse without ignoreCase compares names case-sensitively; text that matches
				// no member throws and stops the constructor.
				var forPerspectiveType = (PerspectiveTypes) global::System.Enum.Parse(typeof(PerspectiveTypes),
					document.Root.Element("PerspectiveTypeName").Value);

				this.Layouts.Add(new Layout(name, forPerspectiveType, layoutXml, true));
			}
		}

		public ObservableCollection<Layout> Layouts { get; }

		private static string ReadXmlLayout(Assembly assembly, string resourceName) {
			using (var stream = assembly.GetManifestResourceStream(resourceName)) {
				if (stream == null) {
					return string.Empty;
				}

				using (var reader = new StreamReader(stream)) {
					return reader.ReadToEnd();
				}
			}
		}
	}
}
