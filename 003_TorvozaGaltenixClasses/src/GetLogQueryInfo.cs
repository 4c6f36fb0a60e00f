using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
	/// <summary>
	/// Holds the pieces of one log query.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		public class GetLogQueryInfo	{
			private string cSelectPart;
			private string cFromPart;
			private string cWherePart;
			/// <summary>
			/// Holds the values for FROM and WHERE in placeholder order, kept separate from the
			/// SELECT values so that the caller can place them around the SELECT text when building
			/// the final statement.
			/// </summary>
			private Vulcan.__Array aFromWhereParams;
			private Vulcan.__Array aSelectParams;
			
			public virtual string FromPart {
				get {
					string result = cFromPart;
					return result;
				}
				set {
					cFromPart = value;
				}
			}
			public virtual string SelectPart {
				get {
					string result = cSelectPart;
					return result;
				}
				set {
					cSelectPart = value;
				}
			}
			public virtual string WherePart {
				get {
					string result = cWherePart;
					return result;
				}
				set {
					cWherePart = value;
				}
			}
			public virtual Vulcan.__Array FromWhereParams {
				get {
					Vulcan.__Array result = aFromWhereParams;
					return result;
				}
				set {
					aFromWhereParams = value;
				}
			}

			public virtual Vulcan.__Array SelectParams {
				get {
					Vulcan.__Array result = aSelectParams;
					return result;
				}
				set {
					aSelectParams = value;
				}
			}
		}
}
