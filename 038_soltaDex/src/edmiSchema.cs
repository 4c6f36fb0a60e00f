/*
 * Holds the shared state of a schema known to a Server, such as its UID, name, type, owning
 * express schema, model space and the server its schema operations go through. Construction
 * registers the object in the server's instances-by-UID table unless that UID is already there, in
 * which case the table keeps its existing entry. Setting the schema type chooses the extension
 * that FileExtension reports.
 */
namespace soltaDex
{
	public class edmiSchema : edmiClass
	{
		private edmiContext.SchemaType MSchemaType;
		internal ModelSpace MModelSpace; // Needed inside ExpressSchema
		internal Server MMainSchemaServer;
		internal Server MServer;

		internal ExpressSchema MExpressSchema;

		internal string MExpressSchemaName;
		internal long MSchemaId;
		internal string MSchemaUID;
		internal string MName;
		internal string MOriginalName;
		internal bool MSourceStored;
		internal int MLineNumberOffset;
		internal System.DateTime MCreatedDate;
		internal System.DateTime MLastModifiedDate;

		private string MFileExtension; // *.exp, *.rul, *.qex ... 

		internal edmiSchema(Server Server, string SchemaUID)
		{
			MServer = Server;
			MSchemaUID = SchemaUID;
			if (!MServer.MEDMInstancesByUIDTable.Contains(SchemaUID))
			{
				MServer.MEDMInstancesByUIDTable.Add(SchemaUID, this);
			}
		}

		public long SchemaId
		{
			get
			{
				return MSchemaId;
			}
		}

		internal string SchemaUID
		{
			get
			{
				return MSchemaUID;
			}
			set
			{
				// A UID already in the table is ignored entirely: neither the table nor MSchemaUID
				// changes, so the getter keeps returning the old UID.
				if (!MServer.MEDMInstancesByUIDTable.Contains(value))
				{
					MServer.MEDMInstancesByUIDTable.Add(value, this);
					MSchemaUID = value;
				}
			}
		}

		/// <summary>
		/// The property is typed as object, but the setter casts to ModelSpace, so assigning a
		/// non-null value of another type throws InvalidCastException.
		/// </summary>
		internal object ModelSpace
		{
			get
			{
				return MModelSpace;
			}
			set
			{
				MModelSpace = (ModelSpace)value;
			}
		}

		internal Server MainSchemaServer
		{
			get
			{
				return MMainSchemaServer;
			}
			set
			{
				MMainSchemaServer = value;
			}
		}

		public Server Server
		{
			get
			{
				return MServer;
			}
		}

		public ExpressSchema ExpressSchema
		{
			get
			{
				return MExpressSchema;
			}
		}


		internal ExpressSchema SetExpressSchema
		{
			set
			{
				MExpressSchema = value;
				// This reads back through the ExpressSchema getter, so the assigned value must be
				// non-null before its Server and MainSchemaServer are copied.
				MServer = ExpressSchema.Server;
				MMainSchemaServer = ExpressSchema.MainSchemaServer;
			}
		}

		public edmiContext.SchemaType SchemaType
		{
			get
			{
				return MSchemaType;
			}
		}

		internal edmiContext.SchemaType SetSchemaType
		{
			set
			{
				MSchemaType = value;
				// A type other than these five leaves MFileExtension at its previous value, which
				// is null if it was never set.
				if (MSchemaType == edmiContext.SchemaType.ExpressSchemaType)
				{
					MFileExtension = ".exp";
				}
				else if (MSchemaType == edmiContext.SchemaType.MapSchemaType)
				{
					MFileExtension = ".map";
				}
				else if (MSchemaType == edmiContext.SchemaType.QuerySchemaType)
				{
					MFileExtension = ".qex";
				}
				else if (MSchemaType == edmiContext.SchemaType.RuleSchemaType)
				{
					MFileExtension = ".rul";
				}
				else if (MSchemaType == edmiContext.SchemaType.XMLConfigurationSchemaType)
				{
					MFileExtension = ".xml";
				}
			}
		}

		public string FileExtension
		{
			get
			{
				return MFileExtension;
			}
		}

		public string Name
		{
			get
			{
				return MName;
			}
		}

		public string OriginalName
		{
			get
			{
				return MOriginalName;
			}
		}

		public string ExpressSchemaName
		{
			get
			{
				return MExpressSchemaName;
			}
		}

		public int LineNumberOffset
		{
			get
			{
				return MLineNumberOffset;
			}
		}

		public bool SourceStored
		{
			get
			{
				return MSourceStored;
			}
		}
	}

}
