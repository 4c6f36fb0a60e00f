/*
 * Holds the formatting settings for an export's header rows: bold, italic, wrapped text, an auto
 * filter, border and interior colour indexes, and a row height. It is a plain property bag with no
 * logic. The constructor sets nothing, so every value starts at its type default, false or 0,
 * until a caller assigns it.
 */
namespace Torvoza.Galtenix.Classes.Excel
{
	using Frontend.Controls.WPF.GridListView;
	using System.Runtime.InteropServices;
	using Vulcan;
	using Vulcan.Internal;
	using VulcanRTFuncs;
	
	// *******************************************************
	//                     
	//                      Class: ExportHeaderConfiguration
	//                     
	// *******************************************************
	[StructLayout(LayoutKind.Auto,CharSet = CharSet.Auto)]
	public class ExportHeaderConfiguration
	{
		// Instance attributes
		
		private bool lAddAutoFilter;
		private bool lBold;
		private bool lItalic;
		private bool lWrapText;
		private int nBorderColorIndex;
		private int nInteriorColorIndex;
		/// <summary>
		/// Stored as given, with no check here for zero or negative heights.
		/// </summary>
		private int nRowHeight;
		// Methods
		[ClipperCallingConvention(new string[] { })]
		public ExportHeaderConfiguration(params __Usual[] args)
		{
		}
	
		
		// Properties
		virtual public bool Italic
		{
			get
			{
				return this.lItalic;
			}
			set
			{
				this.lItalic = value;
			}
		}
		
		virtual public bool AddAutoFilter
		{
			get
			{
				return this.lAddAutoFilter;
			}
			set
			{
				this.lAddAutoFilter = value;
			}
		}
		
		virtual public bool Bold
		{
			get
			{
				return this.lBold;
			}
			set
			{
				this.lBold = value;
			}
		}
		
		virtual public bool WrapText
		{
			get
			{
				return this.lWrapText;
			}
			set
			{
				this.lWrapText = value;
			}
		}
		
		virtual public int BorderColorIndex
		{
			get
			{
				return this.nBorderColorIndex;
			}
			set
			{
				this.nBorderColorIndex = value;
			}
		}
		
		virtual public int InteriorColorIndex
		{
			get
			{
				return this.nInteriorColorIndex;
			}
			set
			{
				this.nInteriorColorIndex = value;
			}
		}
		
		virtual public int RowHeight
		{
			get
			{
				return this.nRowHeight;
			}
			set
			{
				this.nRowHeight = value;
			}
		}

	}
}
