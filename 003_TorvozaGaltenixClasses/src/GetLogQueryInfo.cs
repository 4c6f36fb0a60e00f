/*
 * Holds the pieces of one log query: select text, from text and where text, plus two parameter
 * arrays. LogRecordManagerSimpleLogs.GetLogQuery fills one instance of it. That method keeps the
 * select parameters apart from the from and where parameters.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;
using VulcanRTFuncs;
using System.Windows;
using System.Windows.Controls;

namespace Torvoza.Galtenix.Classes {
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		public class GetLogQueryInfo	{
			private string cSelectPart;
			private string cFromPart;
			private string cWherePart;
			/// <summary>
			/// Values for the ? placeholders of FromPart followed by WherePart, in the order those
			/// placeholders appear.
			/// </summary>
			private Vulcan.__Array aFromWhereParams;
			private Vulcan.__Array aSelectParams;
			
			public virtual string FromPart {
				get {
					return cFromPart;
				}
				set {
					cFromPart = value;
				}
			}
			public virtual string SelectPart {
				get {
					return cSelectPart;
				}
				set {
					cSelectPart = value;
				}
			}
			public virtual string WherePart {
				get {
					return cWherePart;
				}
				set {
					cWherePart = value;
				}
			}
			public virtual Vulcan.__Array FromWhereParams {
				get {
					return aFromWhereParams;
				}
				set {
					aFromWhereParams = value;
				}
			}

			public virtual Vulcan.__Array SelectParams {
				get {
					return aSelectParams;
				}
				set {
					aSelectParams = value;
				}
			}
		}
}
