/*
 * Immutable description of a named docking layout: its serialized XML, the perspective it belongs
 * to, and a settable flag marking it as that perspective's default.
 */
using Desktop.Common.Perspective;

namespace SYVARO.MainWindow.Layout {
	public class Layout {
		public Layout(string name, PerspectiveTypes forPerspective, string xml, bool isDefaultForType) {
			this.Name = name;
			this.ForPerspective = forPerspective;
			this.Xml = xml;
			this.IsDefaultForType = isDefaultForType;
		}

		public string Name { get; }
		public PerspectiveTypes ForPerspective { get; }
		public string Xml { get; }
		public bool IsDefaultForType { get; set; }
	}
}
