/*
 * Immutable holder that pairs a FieldCache with an old and a new string value. All three are set
 * once in the constructor and are only exposed through read-only virtual properties.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;
using Torvoza.Galtenix.Library;
namespace Torvoza.Galtenix.Classes
{
	[StructLayout(LayoutKind.Auto, CharSet=CharSet.Auto)] 
	public class DependantObject
	{
		private FieldCache oFieldCache;
		private string cOldValue = "";
		private string cNewValue = "";
		/// <summary>
		/// Arguments are stored exactly as given, with no null checks.
		/// </summary>
		public DependantObject ( FieldCache oFieldCache, string cOldValue, string cNewValue )
		{
			this.oFieldCache = oFieldCache;
			this.cOldValue = cOldValue;
			this.cNewValue = cNewValue;
		}
		public virtual string OldValue
		{
			get { return cOldValue; }
		}
		public virtual FieldCache FieldCache
		{
			get { return oFieldCache; }
		}
		public virtual string NewValue
		{
			get { return cNewValue; }
		}
	}
}
