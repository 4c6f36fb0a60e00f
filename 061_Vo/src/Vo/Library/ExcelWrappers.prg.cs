/*
 * Defines the start, generated-info and show steps every writer must provide. lGeneratedInfoFilled
 * is shared so implementations can write their generated info only once.
 */
using System.Runtime.InteropServices;
using Vulcan;
using Vulcan.Internal;

namespace Vo.Library
{
	/// <summary>
	/// Base class for constructing excel views/documents from listviews, listview structs, listwindow objects and forms.<br/>
	/// Use derived classes (at the moment; ExcelListWriter)
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	public abstract class OfficeWriter
	{

		protected bool lGeneratedInfoFilled = false;


		public abstract void FillGeneratedInfo(string cName, string cConstructorName);

		public abstract bool Start();

		public abstract void Show();

	}
}
