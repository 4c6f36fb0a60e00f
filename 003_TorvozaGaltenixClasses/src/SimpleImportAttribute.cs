/*
 * Writes an imported value into the item property named by symAssign via IVarPut, after
 * ValidateData has checked it against the data type code and the optional option list. Both
 * constructors store the same fields, and the shorter one leaves the options null.
 */
using System;
using Vulcan;
using Vulcan.Internal;

namespace Torvoza.Galtenix.Classes
{
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class SimpleImportAttribute : ImportAttribute
	
	{
	
		
		
		
		protected string cDataType = "";
		
		
		protected __Symbol symAssign;
		
		
		protected __Array aOptionsForSelect;
		
		
		public virtual __Symbol AssignSymbol
		{
			get
			{
				return symAssign;
			}
		}
		public override string AttributeStringId
		{
			get
			{
				return VulcanRTFuncs.Functions.Symbol2String(AssignSymbol);
			}
		}
		public SimpleImportAttribute(string cName, __Symbol symAssign, string cDataType, Project oProject) :
				base(cName, oProject)
		{
			this.symAssign = symAssign;
			this.cDataType = cDataType;
			aOptionsForSelect = null;
		}
		public SimpleImportAttribute(string cName, __Symbol symAssign, string cDataType, Project oProject, __Array aOptions) :
				base(cName, oProject)
		{
			this.symAssign = symAssign;
			this.cDataType = cDataType;
			aOptionsForSelect = aOptions;
		}
		protected override bool DoImportData(DBItem oItem, __Usual uValue, string cUType = null, string cUName = null, string cUPrefix = null)
		{
			bool lReturn;
			__Usual uOurVal;
			string cPropertyName = "";
			uOurVal = uValue;
			// For a Nil value it first looks for a property whose upper-cased name equals the
			// symbol string. If that property has a value type, its default (for example 0 or
			// false) is written and true is returned. Otherwise Nil becomes "" and validation goes
			// on.
			if (VulcanRTFuncs.Functions.IsNil(uOurVal))
			{
				cPropertyName = VulcanRTFuncs.Functions.Symbol2String(symAssign);
				foreach (System.Reflection.PropertyInfo oPropInfo in oItem.GetType().GetProperties())
				{
					if (oPropInfo.Name.ToUpper().Equals(cPropertyName) && oPropInfo.PropertyType.IsValueType)
					{
						VulcanRTFuncs.Functions.IVarPut(oItem, (string) symAssign, __Usual.op_Implicit(global::System.Activator.CreateInstance(oPropInfo.PropertyType)));
						return true;
					}
				}
				uOurVal = "";
			}
			// A value rejected by validation writes nothing and still returns true.
			if (!ValidateData(ref uOurVal, cDataType, aOptionsForSelect))
			{
				lReturn = true;
			}
			else
			{
				// A FormatException raised during assignment is caught and ignored, so the method
				// returns true either way.
				try
				{
					VulcanRTFuncs.Functions.IVarPut(oItem, (string) symAssign, uOurVal);
				}
				catch (global::System.FormatException)
				{
				}
				lReturn = true;
			}
			return lReturn;
		}
	
	}
}
