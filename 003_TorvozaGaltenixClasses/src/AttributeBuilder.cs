/*
 * Turns one list of AllAttribInfo objects, built by a subclass in _BuildAttribs, into the forms
 * the program needs: import attributes, simple search attributes, export attributes and list
 * columns. Each public method calls _BuildAttribs again and converts each element with the
 * matching As method and the subclass's prefix. It keeps only non-empty results, so an attribute
 * without such a form is left out.
 */
using Vulcan;
using VulcanRTFuncs;
using static VulcanRTFuncs.Functions;
namespace Torvoza.Galtenix.Classes {
	/// <summary>Base Class for building an "AllAttribInfo" array</summary>
	public abstract class AttributeBuilder {
		protected Project oProject;
		/// <summary>
		/// Every element must be an AllAttribInfo, because the loops cast it without checking.
		/// </summary>
		internal abstract Vulcan.__Array _BuildAttribs();
		public virtual Vulcan.__Array ImportAttribs() {
			var retVal = new Vulcan.__Array();
			var aAttribs = _BuildAttribs();
			var len = ALen(aAttribs);
			for (var i = 1; i <= len; i++) {
				var oAttrib = (AllAttribInfo) __Usual.ToObject(aAttribs.__GetElement(i - 1));
				var oImport = oAttrib.AsImportAttribute(oProject);
				if (!Empty(__Usual.op_Implicit(oImport))) AAdd(retVal, __Usual.op_Implicit(oImport));
			}
			return retVal;
		}
		internal abstract string SearchPrefix {get;}
		internal abstract string ColumnPrefix{get;}
		/// <summary>
		/// Set from outside, and read only inside the assembly when export attributes are built.
		/// </summary>
		public abstract string ExportPrefix { internal get; set; }
		public AttributeBuilder(Project oProject) : base(){
			this.oProject = oProject;
		}
		public virtual Vulcan.__Array SearchAttribs() {
			var retVal = new Vulcan.__Array();
			var aAttribs = _BuildAttribs();
			var len = ALen(aAttribs);
			for (var i = 1; i <= len; i++) {
				var oAttrib = (AllAttribInfo) __Usual.ToObject(aAttribs.__GetElement(i - 1));
				var oImport = oAttrib.AsAbstractSimpleSearchAttribute(oProject, SearchPrefix);
				if (!Empty(__Usual.op_Implicit(oImport))) AAdd(retVal, __Usual.op_Implicit(oImport));
			}
			return retVal;
		}
		public virtual Vulcan.__Array ExportAttributes(){
			var retVal = new Vulcan.__Array();
			var aAttribs = _BuildAttribs();
			var len = ALen(aAttribs);
			for (var i = 1; i <= len; i++) {
				var oAttrib = (AllAttribInfo) __Usual.ToObject(aAttribs.__GetElement(i - 1));
				var oExport = oAttrib.AsExportAttribute(ExportPrefix);
				if (!Empty(__Usual.op_Implicit(oExport))) AAdd(retVal, __Usual.op_Implicit(oExport));
			}
			return retVal;
		}
		public virtual Vulcan.__Array DbRecordColumns(Vulcan.__Array aDontIncludeSyms) {
			var retVal = new Vulcan.__Array();
			var aAttribs = _BuildAttribs();
			var len = ALen(aAttribs);
			for (var i = 1; i <= len; i++) {
				var oAttrib = (AllAttribInfo) __Usual.ToObject(aAttribs.__GetElement(i - 1));
				var oColumn = oAttrib.AsDBRecordListColumn(ColumnPrefix);
				// A column is dropped when its NameSym is found in aDontIncludeSyms; an empty
				// exclusion array keeps all non-empty columns.
				if (!Empty(__Usual.op_Implicit(oColumn)) && !(AScan(aDontIncludeSyms, oColumn.NameSym) > 0)) AAdd(retVal, __Usual.op_Implicit(oColumn));
			}
			return retVal;
		}
		public virtual Vulcan.__Array DbRecordColumnsVAR(Vulcan.__Array aDontIncludeSyms, Vulcan.__Array aDefaultOnSyms) {
			var retVal = new Vulcan.__Array();
			var aAttribs = _BuildAttribs();
			var len = ALen(aAttribs);
			for (var i = 1; i <= len; i++) {
				var oAttrib = (AllAttribInfo) __Usual.ToObject(aAttribs.__GetElement(i - 1));
				var oColumn = oAttrib.AsDBRecordListColumn(ColumnPrefix);
				// Only attributes with nSymVarType 0 are taken, besides the exclusion by NameSym.
				if (!Empty(__Usual.op_Implicit(oColumn)) && oAttrib.nSymVarType == 0 && !(AScan(aDontIncludeSyms, oColumn.NameSym) > 0)) {
					// Columns named in aDefaultOnSyms get include option 3 and all others get 4;
					// e.g. with aDefaultOnSyms empty, every returned column gets 4.
					if (AScan(aDefaultOnSyms, oColumn.NameSym) > 0) {
						oColumn.IncludeOption = 3;
					} else {
						oColumn.IncludeOption = 4;
					}
					AAdd(retVal, __Usual.op_Implicit(oColumn));
				}
			}
			return retVal;
		}
	}
}
