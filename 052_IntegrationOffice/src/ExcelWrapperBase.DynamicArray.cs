/*
 * Wraps one value in a one-by-one object array indexed from one, first removing any null
 * characters if the value is a string.
 */
using System;
using System.Drawing;
using Integration.Concepts;
using Microsoft.Win32;
using System.Windows;
using Size = System.Drawing.Size;

namespace Integration.Office
{
	public partial class ExcelWrapperBase : ISpreadSheet, IDisposable, IExcelImport, IWrapperForExcel, ISpreadSheetWriter
	{
		private object[,] CreateDynamicArrayOfValue( object value )
		{
			if( value is string )
			{
				value = ( (string) value ).Replace( "\0", string.Empty );
			}
			// Array.CreateInstance is used because plain C# array syntax cannot set lower bounds,
			// so the only valid index is [1, 1] and [0, 0] would throw.
			object[,] a = (object[,]) Array.CreateInstance( typeof ( object ),
				new[] {1, 1}, new[] {1, 1} );
			a[ 1, 1 ] = value;

			return a;
		}
	}
}
