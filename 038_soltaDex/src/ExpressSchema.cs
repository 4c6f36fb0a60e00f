using System;
using System.Runtime.InteropServices;

namespace soltaDex
{
	public class ExpressSchema : edmiSchema
	{

		private int MErrors;
		private int MWarnings;

		internal ExpressSchema(Server Server, string SchemaUID) : base(Server, SchemaUID)
		{
			SetSchemaType = edmiContext.SchemaType.ExpressSchemaType;
			MExpressSchema = this;
		}

		/// <summary>
		/// This overload sets neither the schema type nor MExpressSchema, so FileExtension and
		/// ExpressSchema stay unset until they are assigned.
		/// </summary>
		internal ExpressSchema(Server Server, long SchemaUID, ModelSpace ModelSpace) : base(Server, System.Convert.ToString(SchemaUID))
		{
			this.ModelSpace = ModelSpace;
			this.MainSchemaServer = ModelSpace.MMasterServer;
		}

		/// <summary>
		/// CompilerErrors and Errors return the same counter, as do CompilerWarnings and Warnings.
		/// </summary>
		public int CompilerErrors
		{
			get
			{
				return MErrors;
			}
		}

		public int Errors
		{
			get
			{
				return MErrors;
			}
		}

		public int CompilerWarnings
		{
			get
			{
				return MWarnings;
			}
		}

		public int Warnings
		{
			get
			{
				return MWarnings;
			}
		}


		/// <summary>
		/// Create an xml configuration on you exoress schema
		/// </summary>
		/// <param name="XMLConfigurationName">Identifier for the configuration identifier</param>
		/// <param name="NameSpaceName">Identifier for the name space</param>
		/// <param name="NameSpaceAlias">Identifier for the name space</param>
		/// <param name="XMLSchemaURL">URL to the XML Schema</param>
		/// <remarks>Available options for XML configuration.</remarks>
		public void CreateXMLConfiguration(string XMLConfigurationName, string NameSpaceName, string NameSpaceAlias, string XMLSchemaURL)
		{
			MainSchemaServer.CreateXMLConfiguration(Name, XMLConfigurationName, NameSpaceName, NameSpaceAlias, XMLSchemaURL);
		}

		public string GetXMLConfiguration(string XMLConfigurationName, ref long XMLConfigurationId)
		{
			return MainSchemaServer.GetXMLConfiguration(Name, XMLConfigurationName, ref XMLConfigurationId);
		}

		/// <summary>
		/// The configuration is always deleted from this schema's own Name. SchemaName only appears
		/// in the error message.
		/// </summary>
		public void DeleteXMLConfiguration(string SchemaName, string XMLConfigurationName)
		{
			MainSchemaServer.DeleteXMLConfiguration(Name, XMLConfigurationName);
			string message = "Server:DeleteXMLConfiguration. Unable to delete XML configuration: '" + XMLConfigurationName + "' on schema '" + SchemaName + "'";
			edmiErrorTest(ref message);
		}

		/// <summary>
		/// Define a query schema on a server.
		/// options:_
		///  SchemaOpt_SummarizeWarnings         = 0400 // Summarize warning message
		///  SchemaOpt_SummarizeNotes            = 1000 // Summarize note messages, also need OptionIncludeNotes
		///  SchemaOpt_SummarizeErrors           = 2000 // Summarize error messages
		///  SchemaOpt_SummarizeInfo             = 4000 // Summarize info messages
		///  SchemaOpt_SummarizeAll              = &amp;H18400 ' Summarize all
		///  SchemaOpt_ProcedureRedefine         = &amp;H40000 ' Allow procedure redefinition
		///  SchemaOpt_GenerateLineNumbers       = &amp;H400000 ' Generate Line numbers (Convert new-line characters to a space)
		///  SchemaOpt_MakeHTMListing            = &amp;H20000000 ' Make HTML
		///  SchemaOpt_MakeSourceListing         = &amp;H80000000 ' Make Listing from SOURCE node (for XML schemata)
		///  SchemaOpt_NoEXPRESSSyntax           = &amp;H200000000 ' Parse only the ST_ELEMENTS subnode
		///  SchemaOpt_ForceCreation           = * &amp;H800000000            ' Don't rename schema to uniqe name
		/// </summary>
		/// <param name="Filename">Specify the file which provides the input source text for schema compilation.</param>
		/// <param name="Options">Specife the compiler options to reformat the input file.X</param>
		/// <param name="DiagnosticMessagesFileName">Specify the file which is used to output error messages from the compilation process.
		/// By default the file input +. qer is used</param>
		/// <param name="NumberOfWarnings">Return: Number of warnings the EDM dictionary server found.</param>
		/// <param name="NumberOfErrors">Return: Number of errors the EDM dictionary server found.</param>
		/// <remarks></remarks>		
		public void DefineQuerySchema(string Filename, [Optional, DefaultParameterValue(0x24000004)] int Options, [Optional, DefaultParameterValue("")] string DiagnosticMessagesFileName, [Optional, DefaultParameterValue(0)] ref int NumberOfWarnings, [Optional, DefaultParameterValue(0)] ref int NumberOfErrors)
		{
			MainSchemaServer.DefineQuerySchema(Filename, Options, DiagnosticMessagesFileName, ref NumberOfWarnings, ref NumberOfErrors);
		}

		/// <summary>
		/// Define a rule schema on a server.
		/// options:_
		///  SchemaOpt_SummarizeWarnings         = 0400 // Summarize warning message
		///  SchemaOpt_SummarizeNotes            = 1000 // Summarize note messages, also need OptionIncludeNotes
		///  SchemaOpt_SummarizeErrors           = 2000 // Summarize error messages
		///  SchemaOpt_SummarizeInfo             = 4000 // Summarize info messages
		///  SchemaOpt_SummarizeAll              = &amp;H18400 ' Summarize all
		///  SchemaOpt_ProcedureRedefine         = &amp;H40000 ' Allow procedure redefinition
		///  SchemaOpt_GenerateLineNumbers       = &amp;H400000 ' Generate Line numbers (Convert new-line characters to a space)
		///  SchemaOpt_MakeHTMListing            = &amp;H20000000 ' Make HTML
		///  SchemaOpt_MakeSourceListing         = &amp;H80000000 ' Make Listing from SOURCE node (for XML schemata)
		///  SchemaOpt_NoEXPRESSSyntax           = &amp;H200000000 ' Parse only the ST_ELEMENTS subnode
		///  SchemaOpt_ForceCreation           = * &amp;H800000000            ' Don't rename schema to uniqe name
		/// </summary>
		/// <param name="Filename">Specify the file which provides the input source text for schema compilation.</param>
		/// <param name="Options">Specife the compiler options to reformat the input file.X</param>
		/// <param name="DiagnosticMessagesFileName">Specify the file which is used to output error messages from the compilation process.
		/// By default the file input +. qer is used</param>
		/// <param name="NumberOfWarnings">Return: Number of warnings the EDM dictionary server found.</param>
		/// <param name="NumberOfErrors">Return: Number of errors the EDM dictionary server found.</param>
		/// <remarks></remarks>	
		public void DefineRuleSchema(string Filename, [Optional, DefaultParameterValue(0x24000004)] int Options, [Optional, DefaultParameterValue("")] string DiagnosticMessagesFileName, [Optional, DefaultParameterValue(0)] ref int NumberOfWarnings, [Optional, DefaultParameterValue(0)] ref int NumberOfErrors)
		{
			MainSchemaServer.DefineRuleSchema(Filename, Options, DiagnosticMessagesFileName, ref NumberOfWarnings, ref NumberOfErrors);
			string message = "Server:DefineRuleSchema failed";
			edmiErrorTest(ref message);

		}

		/// <summary>
		/// Delete a schema using the <paramref name="SchemaName"/> argument to identify 
		/// the schema and <paramref name="SchemaType"/> to specify the object class.
		/// </summary>
		/// <param name="SchemaType"></param>
		/// <param name="SchemaName"></param>
		/// <returns>0: Schema was succesfully retieved 19000: Error</returns>
		/// <remarks></remarks>
		public int DeleteSchema(EDMIVBLib.tagEdmiSchemaType SchemaType, string SchemaName)
		{
			MLastErrorCode = edmiDeleteSchema(MainSchemaServer.ServerConnection.Handle, (int)SchemaType, Name, SchemaName, 0);
			string message = "ExpressSchema:DeleteExpressSchema failed";
			edmiErrorTest(ref message);

			MServer.LoadScemata();

			return MLastErrorCode;
		}

		/// <summary>
		/// Delete an express schema on a server
		/// </summary>
		/// <remarks></remarks>
		public int DeleteExpressSchema(string SchemaName)
		{

			MLastErrorCode = edmiDeleteSchema(MainSchemaServer.ServerConnection.Handle, (int)EDMIVBLib.tagEdmiSchemaType.ExpressSchemaType, SchemaName, "", 0);
			string message = "ExpressSchema:DeleteExpressSchema failed";
			edmiErrorTest(ref message);

			MServer.LoadScemata();

			return MLastErrorCode;
		}

		/// <summary>
		/// Delete a query schema on a server
		/// </summary>
		/// <remarks></remarks>
		public int DeleteQuerySchema(string QuerySchemaName)
		{
			return DeleteSchema(EDMIVBLib.tagEdmiSchemaType.QuerySchemaType, QuerySchemaName);
		}

		/// <summary>
		/// Delete a rule schema on a server
		/// </summary>
		/// <remarks></remarks>
		public int DeleteRuleSchema(string RuleSchemaName)
		{
			return DeleteSchema(EDMIVBLib.tagEdmiSchemaType.RuleSchemaType, RuleSchemaName);
		}

		/// <summary>
		/// Delete a map schema on a server
		/// </summary>
		/// <remarks></remarks>
		public int DeleteMapSchema(string MapSchemaName)
		{
			MLastErrorCode = edmiDeleteSchema(MainSchemaServer.ServerConnection.Handle, (int)EDMIVBLib.tagEdmiSchemaType.MapSchemaType, Name, MapSchemaName, 0);
			string message = "ExpressSchema:DeleteExpressSchema failed";
			edmiErrorTest(ref message);

			MServer.LoadScemata();
			return MLastErrorCode;
		}

		/// <summary>
		/// Copies source code of schema
		/// </summary>
		/// <param name="Filename">Specify the file name for the schema code to be stored to.</param>
		/// <param name="MakeLineNumbers">Generates line numbers in the source code listing.</param>
		/// <param name="HTMLListing">Creates an html listing of the schema.</param>
		/// <returns>Filename with source code of the schema given</returns>
		public string GetSchema(string Filename, [System.Runtime.InteropServices.Optional, DefaultParameterValue(false)] bool MakeLineNumbers, [System.Runtime.InteropServices.Optional, DefaultParameterValue(false)] bool HTMLListing)
		{
			return GetSchema(Name, edmiContext.SchemaType.ExpressSchemaType, Filename, MakeLineNumbers, HTMLListing);
		}

		/// <summary>
		/// Copies source code of schema
		/// </summary>
		/// <param name="SchemaName">Note: If SchemaType is ExpressSchemaType then SchemaName is ignored 
		/// because it is not supported by feature set for reading express schemas.</param>
		/// <param name="SchemaType">Specify the schema type.
		/// schemaExpressSchemaType|schemaQuerySchemaType|schemaRuleSchemaType</param>
		/// <param name="Filename">Specify the file name for the schema code to be stored to.</param>
		/// <param name="MakeLineNumbers">Generates line numbers in the source code listing.</param>
		/// <param name="HTMLListing">Creates an html listing of the schema.</param>
		/// <returns>Filename with source code of the schema given</returns>
		public string GetSchema([System.Runtime.InteropServices.Optional, DefaultParameterValue("")] string SchemaName, [System.Runtime.InteropServices.Optional, DefaultParameterValue(edmiContext.SchemaType.ExpressSchemaType)] edmiContext.SchemaType SchemaType, [System.Runtime.InteropServices.Optional, DefaultParameterValue("")] string Filename, [System.Runtime.InteropServices.Optional, DefaultParameterValue(false)] bool MakeLineNumbers, [System.Runtime.InteropServices.Optional, DefaultParameterValue(false)] bool HTMLListing)
		{
			long options;
			string schemaname;
			// Always use name under ExpressSchemaName
			if ((SchemaType == edmiContext.SchemaType.MapSchemaType) | (SchemaType == edmiContext.SchemaType.ExpressSchemaType))
			{
				schemaname = "";
			}
			else
			{
				schemaname = SchemaName;
			}
			if (string.IsNullOrEmpty(Filename))
			{
				// With no file name a temporary file is created, so a file path is always passed
				// to the native call.
				Filename = System.IO.Path.GetTempFileName();
			}
			if (MakeLineNumbers)
			{
				options = 0x10000000L;
			}
			else
			{
				options = 0;
			}

			if (HTMLListing)
			{
				options = options | 0x20000000L;
			}
			MLastErrorCode = edmiGetSchemaSource(MainSchemaServer.ServerConnection.Handle, (int)SchemaType, Name, schemaname, (int)options, Filename);
			if (MLastErrorCode == 0)
			{
				// Filename is never empty at this point, so a successful call always returns the
				// path and never the file contents.
				if (string.Compare(Filename, "") != 0)
				{
					return Filename;
				}
				else
				{
					return System.IO.File.ReadAllText(Filename);
				}
			}
			else
			{
				// Any native error returns an empty string; the error code stays in
				// MLastErrorCode.
				return "";
			}
		}
	}
}
