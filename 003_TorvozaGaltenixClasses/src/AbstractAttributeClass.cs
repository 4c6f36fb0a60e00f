/*
 * Abstract record base for attributes that keeps a name under record id 0 and makes Load and Save
 * return false without reading or writing anything.
 */
using Vulcan.Internal;
using VulcanRTFuncs;
using Vulcan.VO;
using System.Windows;
using Vulcan;
namespace Torvoza.Galtenix.Classes {
	public abstract class AbstractAttributeClass : DBRecord {
		public AbstractAttributeClass( Project oProject, string cName ) : base(  0, oProject ) {
			this.cName = cName; }

		public override bool Load( Vo.Library.SQLQuery oQuery ) {
			return false; }

		public override bool Save(  ) {
			return false; }
	} // AbstractAttributeClass
} // nameSpace
