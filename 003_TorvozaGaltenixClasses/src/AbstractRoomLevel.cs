using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Vulcan;
using static VulcanRTFuncs.Functions;
using static Library.Functions;
namespace Torvoza.Galtenix.Classes {
	// Class to serve as a base for Room Levels.
	// Is required because things like images, careplan and comments are the same for Rooms and Locations.
	public abstract class AbstractRoomLevel : LevelItem {
		/// <summary>
		/// Stays empty until first read, then a colour is generated from the id.
		/// </summary>
		protected string cColor = ""; // Color in the 3d spreadsheet
		protected __Array aCachedImages; // Have to cache the images due to multiple lookups e.g. for images and imagesassignedtogroupelements.
		public abstract __Array GetAllFunctionProgramElementNotes(  );
		public abstract FunctionProgramElementNote NewFunctionProgramElementNote( Domain.DynGui.GroupElementCache oNoteForGEC );
		protected abstract __Array GetImages( bool lAssignedToGroupElement, Domain.DynGui.GroupElementCache oLimitToGroupElementCache );
		public AbstractRoomLevel (int nId, string cName, Project oProject ) : base( nId, cName, oProject )  {
			return; }


		///<Summary>Variable for holding the color in the 3d spreadsheet. </Summary>
		public string Color  {
			get {
				if ( Empty( cColor ) ) {
					// Generated from nID, so one id always gets the same colour until it is set.
					cColor = Frontend.WPF.Utils.WpfUtil.GenerateRandomStringColor( nID ); }
				return cColor; }
			set {
				// Raises the change notification only when the value really changes.
				if ( cColor != value ) {
					cColor = value;
					OnPropertyChanged("Color"); } }
		} // Color



		/// <summary>
		/// Images not tied to a group element.
		/// </summary>
		public sealed override __Array Images {
			get {
				// Only show notes that are not for groups or group elements
				return GetImages( false, null ); }
		} // Images


		/// <summary>
		/// Every image tied to any group element.
		/// </summary>
		public __Array ImagesAssignedToGroupElements {
			get {
				// Only show notes that are for groups or group elements
				return GetImages( true, null ); }
		} // ImagesAssignedToGroupElements


		public __Array GetImagesForGroupElement( Domain.DynGui.GroupElementCache oGEC ) {
			return GetImages( true, oGEC ); }



		/// <summary>
		/// Name for this depth from the structure names; empty when fewer names than ClassDepth + 1
		/// exist.
		/// </summary>
		public override string TypeText {
			get {
				string cRet;
				var aNames = RoomLevel.GetRoomFunctionStructureNames( oProject );
				if ( aNames.Length < ( ClassDepth  + 1 ) ) {
					cRet = ""; }
				else {
					cRet = aNames[ ClassDepth ]; }
				return cRet; }
		} // TypeText
		/// <summary>
		/// Adds the group-element filter to cWherePart and returns the full query. Parameters for
		/// the three added placeholders are appended to aParams in the same order.
		/// </summary>
		protected string GetImagesQuery( string cImageTable, string cWherePart, __Array aParams, bool lAssignedToGroupElement, Domain.DynGui.GroupElementCache oLimitToGroupElementCache )
		{
			string cRet;
			var cQuery = "";
			if ( lAssignedToGroupElement ) {
				if ( Empty( __Usual.op_Implicit(oLimitToGroupElementCache )) ) {
					cWherePart += " AND group_element_no IS NOT NULL "; }
				else {
					cWherePart += " AND flag_no = ? AND group_no = ? AND group_element_no = ? ";
					// Order must match flag_no, group_no, group_element_no in the condition above.
					AAppend( aParams, new __Array( oLimitToGroupElementCache.Group.Flag.FlagNo, oLimitToGroupElementCache.Group.GroupNo, oLimitToGroupElementCache.GroupElementNo ) ); } }
			else {
				cWherePart += " AND group_element_no IS NULL "; }
			// Left join keeps images whose user no longer exists, with a null full_name.
			cQuery = "SELECT id, time, username, last_name ||', '|| first_name AS full_name, note, position, flag_no, group_no, group_element_no FROM " + cImageTable + " LEFT JOIN users USING (username) WHERE " + cWherePart + " ORDER BY position, time";
			cRet = cQuery;
			return cRet;
		} // GetImagesQuery



	} // AbstractRoomLevel
} // nameSpace
