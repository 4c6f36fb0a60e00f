using System;
using Ifc.Base;
namespace Ifc.Base.IfcClasses
{
	/// <summary>
	/// IfcDocumentElectronicFormat allows to specify information about a document that is included in IfcDocumentInformation to describe the electronic form of a document. It indicates the electronic format in which a particular document is encoded, described either in the form of a MIME code, or by the file extension and the version of the software that has to be used to open the document. Note that one has to specify at least one of the three attributes.<br />&nbsp;<blockquote><br />NOTE&nbsp; Document formats are originally defined in MIME code, see Network Working Group (Nov 1996). If a general description of the file format is provided, then the format name can also be provided by the FileExtension and the VersionEncoder attribute.</blockquote>
	/// </summary>
	public class IfcDocumentElectronicFormat : Instance
	{
		/// <summary>
		/// Instance attribute: FileExtension
		/// The standardized file extension (e.g. DOC, UGO, etc.) that has been used to store the document in an electronic file system.
		/// </summary>
		public IfcLabel FileExtension
		{
			get
			{
				// None of the three attributes is checked here; a format with all three unset can
				// be stored and read back without error.
				return ((IfcLabel)(System.String)(Attributes["FileExtension"]));
			}
			set
			{
				SetAttribute<System.String>("FileExtension",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: MimeContentType
		/// The MIME content type for the document as standardized in ISO/IEC 10918-3 Appendix A.2 (e.g. text, image, etc.).
		/// </summary>
		public IfcLabel MimeContentType
		{
			get
			{
				// Values are kept as plain strings cast to IfcLabel; nothing checks them against
				// MIME naming.
				return ((IfcLabel)(System.String)(Attributes["MimeContentType"]));
			}
			set
			{
				SetAttribute<System.String>("MimeContentType",(System.String)value);
			}
		}
		
		/// <summary>
		/// Instance attribute: MimeSubtype
		/// The particular MIME document subtype within one of the content type. This is provided by the MIME subtype (e.g. plain, CGM, jpeg, etc.).
		/// </summary>
		public IfcLabel MimeSubtype
		{
			get
			{
				return ((IfcLabel)(System.String)(Attributes["MimeSubtype"]));
			}
			set
			{
				SetAttribute<System.String>("MimeSubtype",(System.String)value);
			}
		}
	}
}
