/*
 * Builds one DynamicExportAttribute for each field with IsGui false in a WindowCache, walking
 * flags, groups, group elements and fields in nested loops so the array keeps cache order. Every
 * attribute gets the same table prefix, which DynamicExportAttribute joins with the field number
 * to name its column.
 */
using Domain.DynGui;
using System;
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.VO;

namespace Torvoza.Galtenix.Classes

{
	[StructLayout(LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class DynamicExportAttributeBuilder
	{
		public static __Array Build(WindowCache oCache, string cTablePrefix)
		{
			__Array r;
			__Array aAttributes = new __Array();
            foreach(FlagCache flag in oCache.Flags)
            {
                foreach(GroupCache group in flag.Groups)
                {
                    foreach(GroupElementCache groupElement in group.GroupElements)
                    {
                        foreach(FieldCache field in groupElement.Fields)
                        {
                            // Fields flagged as GUI get no export attribute.
                            if(field.IsGui == false)
                            {
                                VulcanRTFuncs.Functions.AAdd(aAttributes, new __Usual((object)new DynamicExportAttribute(field, cTablePrefix)));
                            }
                        }
                    }
                }
            }
            r = aAttributes;
			return r;
		}
	}
}
