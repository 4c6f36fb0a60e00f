/*
 * Wraps an error reported by an edmiCOMapi or edmiTable object in an ApplicationException. Every
 * constructor copies the last error code and text of the source into EdmErrorCode and
 * EdmErrorMessage. The single-argument forms also use that text as the exception Message, while
 * the two-argument forms use the caller's legibleMessage instead. In that case the raw error text
 * is still available through EdmErrorMessage.
 */
namespace Torvoza.Galtenix.Library
{
	using System;
	
	using soltaDex;
    using soltaDex.edmiCOM;
	
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors")]
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1058:TypesShouldNotExtendCertainBaseTypes")]
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	public class EdmException : System.ApplicationException
	{
		private int edmErrorCode;
		private string edmErrorMessage;
		
		public EdmException(edmiCOMapi source) : 
				base(source.GetLastErrorText)
		{
			this.EdmErrorMessage = source.GetLastErrorText;
			this.EdmErrorCode = source.GetLastError;
		}
		
		public EdmException(edmiTable source) : 
				base(source.GetLastErrorText)
		{
			this.EdmErrorMessage = source.GetLastErrorText;
			this.EdmErrorCode = source.GetLastError;
		}
		
		public EdmException(edmiCOMapi source, string legibleMessage) : 
				base((legibleMessage))
		{
			this.EdmErrorMessage = source.GetLastErrorText;
			this.EdmErrorCode = source.GetLastError;
		}
		
		public EdmException(edmiTable source, string legibleMessage) : 
				base((legibleMessage))
		{
			this.EdmErrorMessage = source.GetLastErrorText;
			this.EdmErrorCode = source.GetLastError;
		}
		
		/// <summary>
		/// Both properties are virtual and have public setters, so the values captured by the
		/// constructors can be replaced after construction.
		/// </summary>
		public virtual int EdmErrorCode
		{
			get
			{
				return edmErrorCode;
			}
			set
			{
				edmErrorCode = value;
			}
		}
		
		public virtual string EdmErrorMessage
		{
			get
			{
				return edmErrorMessage;
			}
			set
			{
				edmErrorMessage = value;
			}
		}
	}
}
