/*
 * Accumulates the pieces of a SQL query built from dynamic GUI fields. Each AddQueryPart call
 * appends the field cache and its alias to two parallel arrays, and concatenates its select and
 * join text onto running strings. This keeps the arrays aligned by index and the text in call
 * order. JoinParams starts empty, and nothing in this class adds to it.
 */
namespace Torvoza.Galtenix.Classes
{
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.Internal;
	using VulcanRTFuncs;
	
	[StructLayout(LayoutKind.Auto,CharSet = CharSet.Auto)]
	public class FieldQueryParts
	{
		private __Array aFieldCaches;
		private string cSelect = "";
		private __Array aSelectAs;
		private string cJoin = "";
		private __Array aJoinParams;
		
		[ClipperCallingConvention(new string[] { })]
		public FieldQueryParts(params __Usual[] args)
		{
			this.aFieldCaches = new __Array(new __Usual[0]);
			this.cSelect = "";
			this.aSelectAs = new __Array(new __Usual[0]);
			this.cJoin = "";
			this.aJoinParams = new __Array(new __Usual[0]);
		}
		
		virtual public __Array FieldCaches
		{
			get
			{
				return this.aFieldCaches;
			}
		}
		
		virtual public void AddQueryPart(Domain.DynGui.FieldCache oFieldCache, string cSelect, string cSelectAs, string cJoin)
		{
			VulcanRTFuncs.Functions.AAdd(this.aFieldCaches, __Usual.op_Implicit((object) oFieldCache));
			VulcanRTFuncs.Functions.AAdd(this.aSelectAs, cSelectAs);
			// Parts are joined with no separator, so any comma or space between select items has
			// to be part of the text passed in. The same applies to cJoin.
			this.cSelect = this.cSelect + cSelect;
			this.cJoin = this.cJoin + cJoin;
		}
		
		virtual public string Join
		{
			get
			{
				return this.cJoin;
			}
		}
		
		virtual public __Array JoinParams
		{
			get
			{
				return this.aJoinParams;
			}
		}
		
		virtual public string Select
		{
			get
			{
				return this.cSelect;
			}
		}
		
		virtual public __Array SelectAs
		{
			get
			{
				return this.aSelectAs;
			}
		}
	}
}
