/*
 * Base for room and zone structure imports that stores the allowed zone options for subclasses and
 * leaves the actual import step to them. Its override of _OptionsAsString renders an options array
 * as a parenthesised, quoted list.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Library;
using Vulcan;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	// Base class for most room and zone structure imports.
	public abstract class AbstractRoomZoneImportAttribute : ImportAttribute {
		protected __Array aZoneOptions;
		protected abstract override bool DoImportData( DBItem oItem, __Usual uValue, [DefaultParameterValue( null, 0 )] string cUType, [DefaultParameterValue( null, 0 )] string cUName, [DefaultParameterValue( null, 0 )] string cUPrefix );
		public AbstractRoomZoneImportAttribute( string cName, Project oProject, __Array aZoneOptions ) : base( cName, oProject ) {
			this.aZoneOptions = aZoneOptions; }

		/// <summary>
		/// Plain elements become one quoted item; array elements contribute their first two entries
		/// as two quoted items. For example, {"a", {"b","c"}} yields ('a', 'b', 'c'). An empty
		/// array yields ().
		/// </summary>
		protected override string _OptionsAsString( __Array aOptions ) {
			string oReturn;
			var cOptionsString = "";
			cOptionsString = "(";
			for (var i = 1; i <= ALen( aOptions ); i += 1) {
				if ( IsArray( aOptions.__GetElement( i - 1 ) ) ) {
					cOptionsString = (string) ( cOptionsString + ( ( i == 1 ? "" : ", " ) + "'" ) + aOptions.__GetElement( new int[] { i - 1, 0 } ) + "', '" + aOptions.__GetElement( new int[] { i - 1, 1 } ) + "'" ); }
				else {
					cOptionsString = (string) ( cOptionsString + ( ( i == 1 ? "" : ", " ) + "'" ) + aOptions.__GetElement( i - 1 ) + "'" ); } }
			cOptionsString += ")";
			oReturn = cOptionsString;
			return oReturn; }
	} // AbstractRoomZoneImportAttribute
} // nameSpace
