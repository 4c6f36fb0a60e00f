/*
 * Loads a named virtual model space from a master server's enterprise model and caches the servers
 * and models that belong to it. The constructor opens an enterprise query on the master server.
 * ReadModelSpace then fetches the space row and resolves each listed server to an existing or new
 * Server object. It ends by calling ReadModelCache, which hands every model row to
 * MakeModelSpaceModel. Models are keyed by a UID made from model id and created date, and that key
 * is shared by the Models dictionary, the metadata rows and each server's instance table.
 * RefreshModelVersions, SetModelVersion and RefreshModels push further rows through the same
 * MakeModelSpaceModel path.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections.Generic;
using Microsoft.VisualBasic.CompilerServices;
using System.Linq;
using Microsoft.VisualBasic;
using System.Runtime.CompilerServices;
using soltaDex.edmiCOM;

namespace soltaDex
{

	public class ModelSpace : edmiClass
	{

		private string MName;
		private string MVirtualModelSpaceName;
		/// <summary>
		/// Becomes true only after exactly one space row was found and its servers and models were
		/// read.
		/// </summary>
		private bool MValidModelSpace;
        /// <summary>
        /// Both flags come from the columns of the last model table read, and MakeModelSpaceModel
        /// copies ModelKey and DesignModelId onto models only when they are true.
        /// </summary>
        private bool MContainsModelKey;
		private bool MContainsDesignModelId;

		private Dictionary<string, Service> MServices;
		private Dictionary<string, Model> MModels;
		private Dictionary<string, DataRow> MModelMetaData;
		private Model MEnterpriseModel;
		private Query MEnterpriseQuery;
		internal Server MMasterServer;
		private Server[] MEnterpriseServers;
		/// <summary>
		/// Keyed by the server instance id from GetServers; MakeModelSpaceModel indexes it
		/// directly, so a model row naming an unknown server id throws KeyNotFoundException.
		/// </summary>
		private Dictionary<long, Server> MDataServers;
		private ExpressSchema[] MSchemata;
		private ExpressSchema MCurrentSchema;

		private DataTable MModelSpace;
		private long MModelSpaceId;
		private DataTable MModelSpaceServerTable;
        private DataTable _MModelSpaceModelTable;
        private DataTable MModelSpaceModelTable
        {
            get { return _MModelSpaceModelTable; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _MModelSpaceModelTable = value; }
        }

        private DataTable MModelSpaceSchemata;
		private DataTable MModelSpaceModels;

		/// <summary>
		/// Construction already calls the server, so it can throw EDMException; the default empty
		/// name is passed to GetVirtualModelSpace unchanged.
		/// </summary>
		public ModelSpace(Server MasterServer, string VirtualModelSpaceName = "")
		{

			MValidModelSpace = false;
            MContainsModelKey = false;
            MContainsDesignModelId = false;

            MServices = new Dictionary<string, Service>();
			MModels = new Dictionary<string, Model>();
			MModelMetaData = new Dictionary<string, DataRow>();
			MDataServers = new Dictionary<long, Server>();
			MMasterServer = MasterServer;
			MEnterpriseQuery = new Query(MasterServer, "ModelServer", "EnterpriseModel");


			MEnterpriseModel = MEnterpriseQuery.Model;

			// The first query only serves to reach the enterprise model; this query, built from
			// that model, is the one all later Execute calls use.
			MEnterpriseQuery = MEnterpriseModel.NewQuery();

			MVirtualModelSpaceName = VirtualModelSpaceName;

			ReadModelSpace();

		}

		public object ValidModelSpace
		{
			get
			{

				object result = MValidModelSpace;

				return result;

			}
		}

		public Query EnterpriseQuery
		{
			get
			{

				Query result = MEnterpriseQuery;

				return result;

			}
		}

		public long ModelSpaceId
		{
			get
			{

				long result = MModelSpaceId;

				return result;

			}
		}

		private void ReadModelSpace()
		{
			// Find the servers and models that belong to this model

			try
			{

				// Get the VirtualModelSpace
				this.MModelSpace = MEnterpriseQuery.Execute("MasterServices", "GetVirtualModelSpace", new object[] { MVirtualModelSpaceName });
				// With zero or several matching rows nothing is loaded and no exception is raised,
				// so ValidModelSpace stays false.
				if ((MModelSpace.Rows.Count == 1))
				{
					MModelSpaceId = Conversions.ToLong(MModelSpace.Rows[0]["_InstanceId_"]);

					// Get the related servers

					this.MModelSpaceServerTable = MEnterpriseQuery.Execute("MasterServices", "GetServers", new object[] { new Instance(MModelSpaceId) });
					foreach (DataRow mmslr in MModelSpaceServerTable.Rows)
					{
						long srv_id = Conversions.ToLong(mmslr["_InstanceId_"]);
						Server srv;

						if (MDataServers.ContainsKey(srv_id))
						{
							srv = MDataServers[srv_id];
						}
						else
						{
							string srv_host = Conversions.ToString(mmslr["Host"]);
							// The text "<MasterServer>" in Host or Port, matched
							// case-insensitively, stands for the master server's own host or port.
							if ((string.Compare(srv_host, "<MasterServer>", true) == 0))
							{
								srv_host = MMasterServer.Hostname;
							}
							string srv_port = Conversions.ToString(mmslr["Port"]);
							if ((string.Compare(srv_port, "<MasterServer>", true) == 0))
							{
								srv_port = MMasterServer.Portnumber.ToString();
							}

							// The host must match case-sensitively and the port numerically, so
							// Host and Port both "<MasterServer>" make the master Server object
							// itself serve as this data server.
							if (Operators.CompareString(srv_host, MMasterServer.Hostname, false) == 0 & Conversions.ToDouble(srv_port.ToString()) == MMasterServer.Portnumber)
							{
								srv = MMasterServer;
							}
							else
							{
								// Under single sign-on only host and port are given; otherwise the
								// master's user, group and password are reused. The port text goes
								// through Val and rounding, so "4567" becomes 4567.
								if (MMasterServer.UseSSO)
								{
									srv = new Server(srv_host, Convert.ToInt32(Math.Round(Conversion.Val(srv_port))));
								}
								else
								{
									srv = new Server(srv_host, Convert.ToInt32(Math.Round(Conversion.Val(srv_port))), MMasterServer.User, MMasterServer.Group, MMasterServer.Password);
								}
							}

							MDataServers.Add(srv_id, srv);

						}
					}


					// Get all the models

					ReadModelCache();

					MValidModelSpace = true;
				}
			}
			catch (EDMException ex)
			{
				ProjectData.SetProjectError(ex);
				EDMException lileEx = ex;
				// Only EDMException is wrapped here, keeping its error code and adding the server
				// name; other exception types pass through unchanged.
				throw new EDMException("soltaDex::ModelSpace: Unable to load VirtualModelSpace for server \"" + MEnterpriseQuery.Server.ServerName + "\"" + "\r\n" + lileEx.Message, Convert.ToInt32(lileEx.ErrorCode));
			}
		}

		private void ReadModelCache()
		{

			// The table is replaced but MModels is not cleared, so a refresh adds or updates
			// models and never removes them.
			MModelSpaceModelTable = MEnterpriseQuery.Execute("MasterServices", "GetUserModels", new object[] { new Instance(MModelSpaceId) });
            MContainsDesignModelId = MModelSpaceModelTable.Columns.Contains("DesignModelId");
            MContainsModelKey = MModelSpaceModelTable.Columns.Contains("ModelKey");
            // Making ModelKey the primary key throws if that column holds duplicate or null
            // values.
            if (MContainsModelKey)MModelSpaceModelTable.PrimaryKey = new DataColumn[] { MModelSpaceModelTable.Columns["ModelKey"] };

            foreach (DataRow mmslr in MModelSpaceModelTable.Rows)
			{
				MakeModelSpaceModel(mmslr);
			}

		}
		/// <summary>
		/// CreatedDate may arrive as a packed integer or as a date value, so the packed form is
		/// tried first and the column is read as a date only if that conversion fails. Model UIDs
		/// are built from this date and looked up with it, so both must read it here.
		/// </summary>
		private static DateTime ReadCreatedDate(DataRow row)
		{
			try
			{
				return edmiContext.UnpackEDMDate(Conversions.ToInteger(row["CreatedDate"]));
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				DateTime createdDate = Conversions.ToDate(row["CreatedDate"]);
				ProjectData.ClearProjectError();
				return createdDate;
			}
		}

		/// <summary>
		/// Builds or reuses the Model for one row and registers it under its UID. A server id of 0
		/// falls back to the only data server when exactly one exists; with two or more, id 0 must
		/// itself be a key.
		/// </summary>
		private void MakeModelSpaceModel(DataRow lModelRow)
		{
			DateTime modelCreatedDate;
			Model mdl;
			long mdlid;
			string mdluid;
			string mdlname;
			Server srv;
			long srv_id = Conversions.ToLong(lModelRow["Server"]);
			if ((srv_id == 0L) && (MDataServers.Count == 1))
			{
				srv_id = MDataServers.Keys.ElementAtOrDefault(0);
			}

			srv = MDataServers[srv_id];


			modelCreatedDate = ReadCreatedDate(lModelRow);
			mdlid = Conversions.ToLong(lModelRow["ModelId"]);
			// For model 42 the UID is "42_" followed by the created date in current-culture text,
			// which GetModelByModelRow reproduces the same way.
			mdluid = mdlid.ToString() + "_" + modelCreatedDate.ToString();
			mdlname = Conversions.ToString(lModelRow["ModelName"]);

			// A model already known to the server under this UID is reused rather than created
			// again.
			mdl = (Model)srv.MEDMInstancesByUIDTable[mdluid];
			if (mdl == null)
			{
				Workspace ws;
				string ws_name = Conversions.ToString(lModelRow["Repository"]);
				// Workspaces are shared by name per server, so models in the same repository share
				// one Workspace.
				if (srv.WorkspacesDictionary.ContainsKey(ws_name))
				{
					ws = srv.WorkspacesDictionary[ws_name];
				}
				else
				{
					ws = new Workspace(srv, ws_name);
				}

				mdl = new Model(ws, mdlname);
				mdl.SetModelUID = mdluid;
				mdl.SetModelId = Conversions.ToString(mdlid);

                // SchemaId is optional and is checked against the model table's columns, while
                // SchemaName must be present in the row.
                if (MModelSpaceModelTable.Columns.Contains("SchemaId"))
                {
                    mdl.MSchemaId = Conversions.ToString(lModelRow["SchemaId"]);
                }
                
                mdl.MSchemaName = Conversions.ToString(lModelRow["SchemaName"]);

				MModels.Add(mdluid, mdl);
				MModelMetaData.Add(mdluid, lModelRow);
			}
			else if ((Operators.CompareString(mdl.ModelUID, mdluid, false) != 0))
			{
				mdl.SetModelUID = mdluid;
				mdl.SetModelId = Conversions.ToString(mdlid);
			}

			if (!MModels.ContainsKey(mdluid))
			{
				MModels.Add(mdluid, mdl);
			}

			// An existing metadata entry is kept, so a later row with the same UID does not
			// replace the first one.
			if (!MModelMetaData.ContainsKey(mdluid))
			{
				MModelMetaData.Add(mdluid, lModelRow);
			}


            // These values are written on every pass, so a refreshed row overwrites what an
            // earlier row set.
            if (MContainsModelKey)
            {
                mdl.MModelKey = Conversions.ToLong(lModelRow["ModelKey"]);
			}
            if (MContainsDesignModelId)
            {
                mdl.MDesignModelId = Conversions.ToLong(lModelRow["DesignModelId"]);
			}
		}

			/// <summary>
			/// Version rows go through MakeModelSpaceModel, but the column flags and the SchemaId
			/// check still come from the model table last read by ReadModelCache, not from this
			/// result.
			/// </summary>
			public void RefreshModelVersions(long DesignModelId)
		{
			try
			{

				DataTable tbl = EnterpriseQuery.Execute("MasterServices", "GetDesignModelVersions", new object[] { new Instance(DesignModelId) });
                foreach (DataRow mmslr in tbl.Rows)
				{
					MakeModelSpaceModel(mmslr);
				}
			}
			catch (EDMException ex)
			{
				ProjectData.SetProjectError(ex);
				EDMException lileEx = ex;
				throw new EDMException("soltaDex::ModelSpace: Unable to load movel versions for design model id: \"" + DesignModelId.ToString() + "\"\r\n on server \"" + MEnterpriseQuery.Server.ServerName + "\"\r\n" + lileEx.Message, Convert.ToInt32(lileEx.ErrorCode));
			}
		}

		/// <summary>
		/// Version is expected as "V" plus a number: the first V, of either case, is removed and
		/// the rest truncated, so "V3" gives 3, while "V" or "" is rejected.
		/// </summary>
		public void SetModelVersion(DataRow Row, string Version)
		{

			if ((Version.Length <= 1))
			{
				throw new EDMException("soltaDex::ModelSpace: Invalid version number. Should be a number with \"V\" as prefix", 0);
			}
			DataTable dt;

			int versionId = Conversions.ToInteger(Conversion.Int(Microsoft.VisualBasic.Strings.Replace(Version, "V", "", 1, 1, CompareMethod.Text)));

			dt = EnterpriseQuery.Execute("MasterServices", "GetUserModelByVersion", new object[] { RuntimeHelpers.GetObjectValue(Row["ModelKey"]), versionId });
			if ((dt.Rows.Count > 0))
			{
				// The columns are taken from ModelsDataTable and copied by name from the first
				// result row. Any copy that fails, such as a column missing from the result, is
				// skipped without notice.
				foreach (DataColumn dc in MModelSpaceModelTable.Columns)
				{
					try
					{
						Row[dc] = RuntimeHelpers.GetObjectValue(dt.Rows[0][dc.ColumnName]);
					}
					catch (Exception ex)
					{
						ProjectData.SetProjectError(ex);
						Exception er = ex;
						string message = er.Message;
						ProjectData.ClearProjectError();
					}

				}
				// The updated row is then registered under the new version's UID.
				MakeModelSpaceModel(Row);
			}
			else
			{
				throw new EDMException("soltaDex::ModelSpace: This is not a valid DataRow coming from the ModelsDataTable", 0);
			}
		}

		/// <summary>
		/// Re-reads the model table for the same space id; the server list is not read again.
		/// </summary>
		public void RefreshModels()
		{
			this.ReadModelCache();
		}

		public ExpressSchema[] Schemata
		{
			get
			{

				ExpressSchema[] result = MSchemata;

				return result;

			}
		}

		private object CreateModel(string ModelName, string SchemaName)
		{
			object result = null;

			return result;

		}

		public Dictionary<string, Model> Models
		{
			get
			{

				Dictionary<string, Model> result = MModels;

				return result;

			}
		}

		public DataTable ModelsDataTable
		{
			get
			{

				DataTable result = MModelSpaceModelTable;

				return result;

			}
		}

		public Model GetModelByModelRow(DataRow Row)
		{
			// Both columns are needed to rebuild the UID; without either the call throws rather
			// than returning null.
			if (Row.Table.Columns.Contains("ModelId") & Row.Table.Columns.Contains("CreatedDate"))
			{
				// The date is converted the same way as when the UID was built, so the key text
				// matches; a row that is not in the cache still throws.
				string CreatedDate = ReadCreatedDate(Row).ToString();
				long ModelId = Conversions.ToLong(Row["ModelId"]);
				if (Models.ContainsKey(ModelId.ToString() + "_" + CreatedDate))
				{
					return Models[ModelId.ToString() + "_" + CreatedDate];
				}

				throw new EDMException("soltaDex::ModelSpace: This is not a valid DataRow from the ModelsDataTable", 0);
			}

			throw new EDMException("soltaDex::ModelSpace: This is not a valid DataRow from the ModelsDataTable", 0);

		}

		/// <summary>
		/// Returns null for an unknown UID, unlike GetModelByModelRow, which throws.
		/// </summary>
		public DataRow GetModelMetadata(string ModelUID)
		{

			if (MModelMetaData.ContainsKey(ModelUID))
			{
				return MModelMetaData[ModelUID];
			}
			return null;
		}
		public RemoteQuery GetRemoteQueryByModelUID(string ModelUID)
		{
			RemoteQuery result = null;
			// Yields null when the UID is not cached, so callers must check before use.
			if ((Models.ContainsKey(ModelUID)))
			{
				result = new RemoteQuery();
				result.ModelObject = Models[ModelUID];
			}
			return result;

		}

		public soltaDex.Query NewQuery()
		{
			// The query is bound to this model space instance.
			Query result = new ModelSpaceQuery(this);
			return result;
		}

	}

}
