/*
 * Walks a WindowCache's flags, groups, group elements and fields in nested loops and turns every
 * field whose IsGui is false into a list column, keeping cache order. Without a method symbol each
 * field becomes a DynamicDBRecordColumn; with one, it becomes a DynamicDBRecordColumnByMethod that
 * carries that symbol. The prefix and join string go unchanged to every column.
 */
using Domain.DynGui;
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes

{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class DynamicDBRecordColumnBuilder
	{
		/// <summary>
		/// Short form: no method symbol and the prefix "f", so every field becomes a plain
		/// DynamicDBRecordColumn.
		/// </summary>
		public static __Array Build(WindowCache oCache, string cJoin)
		{
			return Build(oCache, cJoin, new __Symbol((string)null), "f");
		}

		public static __Array Build(WindowCache oCache, string cJoin, __Symbol sMethodName, string cPrefix)
		{
			__Array r;
			__Array colAttributes = new __Array();
            foreach(FlagCache flag in oCache.Flags)
            {
                foreach(GroupCache group in flag.Groups)
                {
                    foreach(GroupElementCache groupElement in group.GroupElements)
                    {
                        foreach(FieldCache field in groupElement.Fields)
                        {
                            if(field.IsGui == false)
                            {
                                // Compared with a freshly made null symbol; passing a null symbol
                                // selects the plain column class.
                                if(sMethodName == new __Symbol((string)null))
                                {
                                    VulcanRTFuncs.Functions.AAdd(colAttributes, new __Usual((object)new DynamicDBRecordColumn(field, cPrefix, cJoin)));
                                }
                                else
                                {
                                    VulcanRTFuncs.Functions.AAdd(colAttributes, new __Usual((object)new DynamicDBRecordColumnByMethod(field, cPrefix, cJoin, sMethodName)));
                                }
                            }
                        }
                    }
                }
            }
            r = colAttributes;
			return r;
		}
	}
}
