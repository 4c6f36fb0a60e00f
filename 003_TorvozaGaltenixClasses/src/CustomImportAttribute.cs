/*
 * Import attribute whose import step does nothing and always reports success. It can be registered
 * for columns that need no import logic of their own.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Vulcan;
namespace Torvoza.Galtenix.Classes {
	public class CustomImportAttribute : ImportAttribute {
		public CustomImportAttribute (string cName, Project oProject ) : base( cName, oProject ) {
			return; }

		protected override bool DoImportData (DBItem oItem, __Usual uValue, [DefaultParameterValue( null, 0 )] string cUType, [DefaultParameterValue( null, 0 )] string cUName, [DefaultParameterValue( null, 0 )] string cUPrefix  ) {
			return true; }
	} // CustomImportAttribute
} // nameSpace
