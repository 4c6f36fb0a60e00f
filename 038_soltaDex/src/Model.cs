/*
 * Represents one named model inside a workspace on an EDM server and keeps a local copy of the ids
 * the server reports for it. Constructors attach a workspace and set the connection flag.
 * Assigning ModelName then calls Refresh, which calls RefreshModelData. That method looks up the
 * model by name in the workspace's models aggregate and either fills the cached ids or clears them
 * and throws. Entity folders are read lazily by LoadFolders on first access and stay cached until
 * the name changes. Rename, move, delete and create call native edmi functions on the server
 * connection handle, then check for errors, and failures are recorded in MLastErrorCode and
 * MLastErrorText before an EDMException is thrown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace soltaDex
{
	public class Model : edmiClass
	{

		internal Workspace MWorkspace;
		internal string MModelName;
		internal long MModelId;
		internal long MModelKey;
		internal string MModelUID;
		internal long MDesignModelId;
		internal long MPopulatedFoldersId;
		internal string MSchemaName;
		internal string MSchemaId;
		internal long MEDMModelId;
		internal long MEDMDictionaryModelId;
		internal string MEDMDictionaryModelName;
		internal long MEDMContainersId;
		internal long MEDMContentsId;
		internal long MEDMCheckdOutContainersId;
		internal long MEDMPopulatedFoldersId;
		internal long MEDMFoldersId;
		internal long MEDMContainersAggregateId;
		internal long MEDMLockedContainersAggregateId;
		internal DateTime MCreatedDate;
		internal bool MConnected;
		internal bool MExistsOnServer;

		private Hashtable MInstancesById;

		private Hashtable MInstancesByGuid;

		bool MNoEvents;
		internal bool MFoldersLoaded;

		private EntityFolder[] MFolders;

		private EntityFolder[] MPopulatedFolders;

		/// <summary>
		/// Maps each folder's Name to its EntityFolder. LoadFolders clears and refills it together
		/// with MFolders and MPopulatedFolders.
		/// </summary>
		internal Dictionary<string, EntityFolder> MFoldersDictionary = new Dictionary<string, EntityFolder>();

		/// <summary>
		/// Handlers receive Cancel by reference, so any handler can set it to true and SetWorkspace
		/// will see it after the call.
		/// </summary>
		public delegate void WorkspaceChangedEventHandler(Model ModelObject, Workspace OldWorkspace, ref bool Cancel);

		WorkspaceChangedEventHandler WorkspaceChangedEvent;
		public event WorkspaceChangedEventHandler WorkspaceChanged
		{
			add
			{
				WorkspaceChangedEvent += value;
			}
			remove
			{
				WorkspaceChangedEvent -= value;
			}
		}

		public delegate void ModelChangedEventHandler(Model ModelObject, string OldModel, ref bool Cancel);

		ModelChangedEventHandler ModelChangedEvent;

		public event ModelChangedEventHandler ModelChanged
		{
			add
			{
				ModelChangedEvent += value;
			}
			remove
			{
				ModelChangedEvent -= value;
			}
		}

		/// <summary>A Server object for the model.</summary>
		public Server Server
		{
			get
			{
				// Goes through Workspace, so reading this with no workspace attached raises
				// NullReferenceException.
				Server Result = Workspace.Server; return Result;
			}
		}

		/// <summary>A Workspace object for the model.</summary>
		public Workspace Workspace
		{
			get
			{
				Workspace Result = MWorkspace; return Result;
			}
		}

		/// <summary>Returns the name of the workspace of the model.</summary>
		public string WorkspaceName
		{
			get
			{
				string Result;
				if (MWorkspace != null)
				{
					Result = MWorkspace.Text;
				}
				else
				{
					Result = null;
				}
				return Result;
			}
		}

		/// <summary>Sets a new model name.</summary>
		/// <remarks>Invokes refresh on the model object to read the new model.</remarks>
		public string ModelName
		{
			get
			{
				string Result = MModelName; return Result;
			}
			set
			{
				// Both checks must pass before the name is stored, because Refresh below needs a
				// connected server and a workspace to run its query.
				if (!this.MConnected)
				{
					MLastErrorCode = 19009;
					MLastErrorText = "Model object is not connected to a server.";
					throw new EDMException("soltaDex::Model:ModelName. " + MLastErrorText, MLastErrorCode);
				}

				if (this.Workspace == null)
				{
					MLastErrorCode = 19009;
					MLastErrorText = "Model object is not connected to a workspace.";
					throw new EDMException("soltaDex::Model:ModelName. " + MLastErrorText, MLastErrorCode);
				}

				// Operators.CompareString with false compares binary, so a change in letter case
				// alone, such as "Plant" to "PLANT", counts as a change and triggers a refresh. A
				// null name and "" compare as equal.
				if (Operators.CompareString(value, MModelName, false) != 0)
				{
					MModelName = value;
					// Clearing the flag makes the next EntityFolders or PopulatedEntityFolders
					// access reload the folders for the new name.
					MFoldersLoaded = false;
					Refresh();
				}
			}
		}



		/// <summary>Refreshes all model properties from the server.</summary>
		public void Refresh()
		{
			RefreshModelData();
		}

		public override string ToString()
		{
			string Result = MModelName; return Result;
		}

		/// <summary>Returns the name of the model.</summary>
		public string Text
		{
			get
			{
				string Result = MModelName; return Result;
			}
			set
			{
				// Unlike ModelName, this setter stores the name without a refresh and leaves the
				// folder cache as it is. The same holds for Name below.
				MModelName = value;
			}
		}

		/// <summary>Returns the name of the model.</summary>
		public string Name
		{
			get
			{
				string Result = MModelName; return Result;
			}
			set
			{
				MModelName = value;
			}
		}

		/// <summary>Returns the internal id of the model (read only).</summary>
		public long ModelId
		{
			get
			{
				long Result = MModelId; return Result;
			}
		}

		/// <summary>Returns the internal key of the design model version (read only).</summary>
		public long ModelKey
		{
			get
			{
				long Result = MModelKey; return Result;
			}
		}

		/// <summary>Returns the internal key of the design model version (read only).</summary>
		public long DesignModelVersionId
		{
			// Returns MModelKey, the same field as ModelKey.
			get
			{
				long Result = MModelKey; return Result;
			}
		}

		/// <summary>Returns the instance representing the model aggregate.</summary>
		public Instance ModelInstance
		{
			get
			{
				Instance Result;
				// Builds a new Instance from MModelId on each call, so two reads return separate
				// objects.
				Result = new Instance(MModelId); return Result;
			}
		}

		/// <summary>Returns the internal key of the design model (read only).</summary>
		public long DesignModelId
		{
			get
			{
				long Result = MDesignModelId; return Result;
			}
		}

		/// <summary>Returns the internal id of the Populated_Folders aggregates (read ony).</summary>
		public long PopulatedFoldersId
		{
			get
			{
				long Result = MPopulatedFoldersId; return Result;
			}
		}

		/// <summary>Gets or sets the schema name.</summary>
		/// <remarks>
						/// The schema need to exist before a refresh is done in the workspace.
						/// </remarks>
		public string SchemaName
		{
			get
			{
				string Result = MSchemaName; return Result;
			}
			set
			{
				MSchemaName = value;
			}
		}



		/// <summary>Returns schema id for the model (read only).</summary>
		public long SchemaId
		{
			get
			{
				// MSchemaId is held as a string. After a failed refresh it is "0", so this returns
				// 0.
				long Result = Conversions.ToLong(MSchemaId); return Result;
			}
		}



		/// <summary>Returns the created date of the model (read only).</summary>
		public DateTime CreatedDate
		{
			get
			{
				DateTime Result = MCreatedDate; return Result;
			}
		}

		/// <summary>Checks if the model exists in the edm server.</summary>
		public bool ExistsOnServer
		{
			get
			{
				bool Result = MExistsOnServer; return Result;
			}
		}

		/// <summary>Retruns populated entity folders in an array.</summary>
		/// <remarks>An empty array is returned if folders are not populated.</remarks>
		public EntityFolder[] PopulatedEntityFolders
		{
			get
			{
				// The first access queries the server. Later accesses return the cached array
				// until the model name changes.
				LoadFolders();
				EntityFolder[] Result = MPopulatedFolders; return Result;
			}
		}

		/// <summary>Gets all entity folders as an array.</summary>
		public EntityFolder[] EntityFolders
		{
			get
			{
				LoadFolders();
				EntityFolder[] Result = MFolders; return Result;
			}
		}

		/// <summary>Renames the model.</summary>
		/// <param name="NewModelName">New model name.</param>
		public void RenameModel(string NewModelName)
		{
			// The checked cast throws OverflowException when MModelId is outside the int range.
			// MModelName is not updated here, so ToString and Name keep the old name.
			edmiRenameModel(MWorkspace.MServer.ServerConnection.Handle, checked((int)MModelId), NewModelName);
			string TestExprErrorText = "Model:RenameModel. Failed to rename model '" + MModelName + "'(" + Conversion.Str(this.MModelId) + ") to " + NewModelName;
			edmiErrorTest(ref TestExprErrorText);
		}

		/// <summary>Moves a model to a new workspace. Both at the server.</summary>
		/// <param name="NewWorkspaceId">The id of the new workspace.</param>
		/// <remarks>The ids can be taken from Workspace.WorkspaceId.</remarks>
		public void MoveModel(long NewWorkspaceId)
		{
			IntPtr Handle = MWorkspace.MServer.ServerConnection.Handle;
			// Both ids are narrowed with checked casts and throw OverflowException when out of int
			// range. MWorkspace is left pointing at the old workspace.
			int ModelId = checked((int)MModelId);
			int NewWorkspaceIdInteger = checked((int)NewWorkspaceId);

			edmiMoveModel(Handle, ModelId, NewWorkspaceIdInteger);
			string TestExprErrorText = "Model:MoveModel. Failed to move model to workspace id " + Conversion.Str(NewWorkspaceId);
			edmiErrorTest(ref TestExprErrorText);
		}

		/// <summary>Delete a model at the server. </summary>
		/// <remarks>The model will be deleted at the server.</remarks>
		public void DeleteModel()
		{
			edmiDeleteModel(MWorkspace.MServer.ServerConnection.Handle, MWorkspace.MWorkspaceName, MModelName);
			string TestExprErrorText = "Model:DeleteModel. Failed to delete model '" + MModelName + "' in workspace '" + MWorkspace.MWorkspaceName + "'";
			edmiErrorTest(ref TestExprErrorText);
			// Runs only after the error check, removing the model's UID from the server's lookup
			// table and then reloading the workspace's model list.
			Server.MEDMInstancesByUIDTable.Remove(MModelUID);
			MWorkspace.LoadModelData();
		}

		/// <summary>Deletes all content in the model aggregates.</summary>
		/// <remarks>The model will remain and all contents will be deleted.</remarks>
		public void DeleteModelContents()
		{
			edmiDeleteModelContents(MWorkspace.MServer.ServerConnection.Handle, checked((int)MModelId));
			string TestExprErrorText = "Model:DeleteModelContents. Failed to delete model content for model '" + MModelName + "' in workspace '" + MWorkspace.MWorkspaceName + "'";
			edmiErrorTest(ref TestExprErrorText);
		}

		/// <summary>A Query object for accessing instances.</summary>
		public Query NewQuery()
		{
			Query Result;
			Result = new Query(this);
			return Result;
		}
		/// <remarks>
		/// Open a model with the specified name.
		/// If a model object, workspace or server is not specified, default values are taken
		/// Model and Server object default to nothing. Workspace defaults to the default workspace.
		/// model may be specified with Model(), Model(workspace, "modelname"), Model(server, "workspace", "modelname")
		/// </remarks>

		internal Model(Workspace Workspace = null, string ModelName = null)
		{
			if (Workspace != null)
			{
				MWorkspace = Workspace;
				if (Workspace.Server != null)
				{
					if (Workspace.Server.Connected)
					{
						MConnected = true;
						if (ModelName == null)
						{
							return;
						}

						// A null name returns early and leaves MModelName unset. An empty string
						// is rejected with code 19008. If the server is missing or not connected,
						// the name is dropped and MConnected stays false.
						if (string.Compare(ModelName, "", false) != 0)
						{
							MModelName = ModelName;
						}
						else
						{
							MLastErrorText = "Modelname name cannot be empty";
							MLastErrorCode = 19008;
							throw new EDMException("soltaDex::Model:New. " + edmiContext.LastErrorText, MLastErrorCode);
						}
					}
				}
			}
		}

		/// <summary>Creates instance of a model that already extists.</summary>
		/// <param name="Server">Specifies the server.</param>
		/// <param name="WorkspaceName">Specifies the workspace name. If not specifed the default workspace is set.</param>
		/// <param name="ModelName">Specifies the model name.</param>
		/// <remarks>Creates instance of a model that already extists.</remarks>
		internal Model(Server Server, string WorkspaceName = null, string ModelName = null)
		{
			if (WorkspaceName != null)
			{
				// On a newly constructed object MWorkspace is still null, so this path always
				// builds a new Workspace through SetWorkspace.
				if (this.Workspace == null)
				{
					SetWorkspace(new Workspace(Server, WorkspaceName));
				}
				else
				{
					this.Workspace.WorkspaceName = WorkspaceName;
				}

				if (this.Workspace.Server.Connected)
				{
					MConnected = true;
				}
			}

			// Without a WorkspaceName, MConnected stays false, so a non-null ModelName makes the
			// ModelName setter throw code 19009.
			if (ModelName != null)
			{
				this.ModelName = ModelName;
			}
		}

		internal void CreateModel(string NewModelName = "", string Schema = "", int Options = 0)
		{
			string Name;
			object SchemaIdNmb;

			// Empty arguments fall back to the stored name and schema name. CompareString treats
			// null as "", so null arguments fall back as well.
			if (Operators.CompareString(NewModelName, "", false) == 0)
			{
				Name = MModelName;
			}
			else
			{
				Name = NewModelName;
			}

			if (Operators.CompareString(Schema, "", false) == 0)
			{
				SchemaIdNmb = MSchemaName;
			}
			else
			{
				SchemaIdNmb = Schema;
			}

			edmiCreateModel(MWorkspace.MServer.ServerConnection.Handle, MWorkspace.MWorkspaceName, Name, Conversions.ToString(SchemaIdNmb), Options);
			string TestExprErrorText = "Model:CreateModel. Failed to create new model '" + Name + "' in workspace '" + MWorkspace.MWorkspaceName + "'(" + Conversion.Str(MWorkspace.MWorkspaceId) + ")  for schema " + Conversions.ToString(SchemaIdNmb);
			edmiErrorTest(ref TestExprErrorText);
			// RefreshModelData looks the model up by MModelName, not by the Name passed to the
			// server.
			RefreshModelData();

		}

		private void SetWorkspace(Workspace Workspace)
		{
			bool Cancel;

			// WorkspaceRef holds the workspace passed in. If a handler sets Cancel, MWorkspace is
			// set from it again and MConnected is recomputed.
			var WorkspaceRef = Workspace;
			Cancel = false;
			MWorkspace = Workspace;
			MConnected = MWorkspace.Server.Connected;
			if (WorkspaceChangedEvent != null)
			{
				WorkspaceChangedEvent(this, WorkspaceRef, ref Cancel);
			}

			if (Cancel)
			{
				MWorkspace = WorkspaceRef;
				MConnected = MWorkspace.Server.Connected;
			}

		}

		/// <summary>Refershes the model.</summary>
		internal void RefreshModelData()
		{
			if (!Server.Connected)
			{
				MLastErrorCode = 19009;
				MLastErrorText = "The server for model " + ModelName + " in not connected.";
				throw new EDMException("soltaDex::Model:RefreshModelData. " + MLastErrorText, MLastErrorCode);
			}

			ResultHandle tempResultHandle;
			IntPtr Handle;
			long CursorAggrId;
			string PropertyList;
			string WhereClause;
			bool ModelDataOK;
			int InstanceCount;
			int CurrentRecord;
			bool NewSelect;

			Handle = Server.ServerConnection.Handle;
			CursorAggrId = (long)Workspace.MModelsAggrId;
			// Both sides are uppercased, so the lookup ignores case, and single quotes are doubled
			// for the query literal. For example, the name "o'brien" gives the clause
			// xpfStringToUppercase(Name) = 'O''BRIEN'.
			WhereClause = "xpfStringToUppercase(Name) = '" + Strings.Replace(Strings.UCase(MModelName), "'", "''") + "'";
			// The thirteen properties map to the result columns read below in order: 1 model, 2
			// schema, 3 schema name, 4 edm model, 5 dictionary model, 6 its name, 7 containers, 8
			// checked-out containers, 9 populated folders, 10 folders, 11 and 12 the containers
			// pair again, and 13 created.
			PropertyList = "sdai_Model,schema,schema.name,sdai_model.edm_model,schema.dictionary_model,schema.dictionary_model.name,sdai_model.containers,sdai_model.checkedOut_Containers,sdai_model.contents.Populated_Folders,sdai_model.contents.Folders,sdai_model.containers,sdai_model.checkedOut_Containers,created";
			CurrentRecord = 1;
			InstanceCount = 0;
			NewSelect = true;
			// CurrentRecord starts at 1 and InstanceCount at 0. Both are passed by reference to
			// the select call.
			tempResultHandle = new ResultHandle(Server.ServerConnection, edmiSelectAggrInstances(Handle, checked((int)CursorAggrId), WhereClause, PropertyList, "", ref CurrentRecord, ref InstanceCount));

			MLastErrorCode = edmiErrorQuery();
			ModelDataOK = false;

			if (MLastErrorCode != 0)
			{
				// Error 11466 is reported with the same code 19007 and text as a query that
				// returns no rows.
				if (MLastErrorCode == 11466)
				{
					MLastErrorText = "Model '" + Workspace.WorkspaceName + "." + ModelName + "' does not exist. ";
					MLastErrorCode = 19007;
				}
				else
				{
					MLastErrorText = "Failed to query data from model '" + Workspace.WorkspaceName + "." + ModelName + "'. " + Marshal.PtrToStringAnsi(edmiErrorText((int)MLastErrorCode));
				}
			}
			else if (edmiRowCount(tempResultHandle.Handle) == 0)
			{
				MLastErrorText = "Model '" + Workspace.WorkspaceName + "." + ModelName + "' does not exist. ";
				MLastErrorCode = 19007;
			}
			else
			{
				ModelDataOK = true;
			}

			if (!ModelDataOK)
			{
				// Every cached server id is reset to zero or empty before throwing, so
				// ExistsOnServer reads false afterwards. MModelName and MModelUID keep their
				// values.
				MExistsOnServer = false;
				MModelId = 0L;
				MSchemaId = Conversions.ToString((object)0);
				MSchemaName = "";
				MEDMModelId = 0L;
				MEDMDictionaryModelId = 0L;
				MEDMDictionaryModelName = "";
				MEDMContainersId = 0L;
				MEDMCheckdOutContainersId = 0L;
				MEDMPopulatedFoldersId = 0L;
				MEDMFoldersId = 0L;
				MEDMContainersAggregateId = 0L;
				MEDMLockedContainersAggregateId = 0L;
				MCreatedDate = default;
				throw new EDMException("soltaDex::Model:ModelName. " + MLastErrorText, MLastErrorCode);
			}

			MLastErrorText = "";
			MExistsOnServer = true;
			// Only the first row is read, even if the name matches more than one model.
			MModelId = (long)edmiCellInt(tempResultHandle.Handle, 1, 1);
			MCreatedDate = edmiContext.UnpackEDMDate(edmiCellInt(tempResultHandle.Handle, 1, 13));
			// The UID joins the id and the created date as text. For example, id 42 gives "42_"
			// followed by the date string, which depends on the current culture.
			MModelUID = MModelId + "_" + MCreatedDate.ToString();
			MSchemaId = Conversions.ToString(edmiCellInt(tempResultHandle.Handle, 1, 2));
			MSchemaName = Marshal.PtrToStringAnsi(edmiCellString(tempResultHandle.Handle, 1, 3));
			MEDMModelId = (long)edmiCellInt(tempResultHandle.Handle, 1, 4);
			MEDMDictionaryModelId = (long)edmiCellInt(tempResultHandle.Handle, 1, 5);
			MEDMDictionaryModelName = Marshal.PtrToStringAnsi(edmiCellString(tempResultHandle.Handle, 1, 6));
			MEDMContainersId = (long)edmiCellInt(tempResultHandle.Handle, 1, 7);
			MEDMCheckdOutContainersId = (long)edmiCellInt(tempResultHandle.Handle, 1, 8);
			MEDMPopulatedFoldersId = (long)edmiCellInt(tempResultHandle.Handle, 1, 9);
			MEDMFoldersId = (long)edmiCellInt(tempResultHandle.Handle, 1, 10);
			MEDMContainersAggregateId = (long)edmiCellInt(tempResultHandle.Handle, 1, 11);
			MEDMLockedContainersAggregateId = (long)edmiCellInt(tempResultHandle.Handle, 1, 12);

		}

		internal void Connect()
		{
			try
			{
				// The server's MNoEvents flag is set while it connects and is cleared again on
				// both success and failure before the exception is rethrown.
				Workspace.MServer.MNoEvents = true;
				Workspace.MServer.Connect();
				Workspace.MServer.MNoEvents = false;
			}
			catch (Exception ex)
			{
				Workspace.MServer.MNoEvents = false;
				throw ex;
			}

			try
			{
				Workspace.WorkspaceName = WorkspaceName;
				if (Workspace.MServer.Connected)
				{
					// MNoEvents is raised around the ModelName assignment and lowered again if
					// that assignment throws.
					MNoEvents = true;
					ModelName = MModelName;
					MNoEvents = false;
				}
			}
			catch (Exception ex)
			{
				MNoEvents = false;
				throw ex;
			}
		}
		private EntityFolder[] Folders
		{
			get
			{
				return _Folders;
			}
			set
			{
				_Folders = value;
			}
		}
		private EntityFolder[] _Folders;

		///<summary>
		/// Gets the model UID.
		/// </summary>
		public string ModelUID
		{
			get
			{
				string Result = MModelUID; return Result;
			}
		}

		internal string SetModelUID
		{
			set
			{
				// A UID that is already in the server table is ignored without an error, and
				// MModelUID keeps its previous value.
				if (!this.MWorkspace.MServer.MEDMInstancesByUIDTable.Contains(value))
				{
					this.MWorkspace.MServer.MEDMInstancesByUIDTable.Add(value, this);
					MModelUID = value;
				}
			}
		}

		internal string SetModelId
		{
			set
			{
				// Conversions.ToLong parses the string and throws InvalidCastException when the
				// text is not numeric.
				MModelId = Conversions.ToLong(value);
			}
		}
		private void LoadFolders()
		{

			int ContentsRowCount;
			int FolderAggregateRowCount;
			int FolderNumber;
			int FolderCount;
			int PopulatedFolders = 0;
			EntityFolder Item;
			long FolderId;

			// MFoldersLoaded is set only at the end of a successful load. If either query throws,
			// the next access tries again.
			if (MFoldersLoaded)
			{
				return;
			}

			// Reads the contents instance identified by MEDMContentsId. When it returns a row, the
			// Folders and Populated_Folders aggregate ids are replaced by name. Otherwise the ids
			// stored by RefreshModelData are kept.
			ResultHandle instancesResultHandle = new ResultHandle(Server.ServerConnection, edmiGetInstance(MWorkspace.MServer.ServerConnection.Handle, checked((int)MEDMContentsId), 0, "", ""));
			MLastErrorCode = edmiErrorQuery();
			if (MLastErrorCode != 0)
			{
				MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText((int)MLastErrorCode));
				throw new EDMException("soltaDex::Model:Entities. Failed to query model data from contents aggregate " + Conversion.Str(MEDMContentsId) + " of workspace '" + MModelName + "'. " + MLastErrorText, MLastErrorCode);
			}
			ContentsRowCount = edmiRowCount(instancesResultHandle.Handle);
			if (ContentsRowCount > 0)
			{
				MEDMFoldersId = (long)edmiCellIntBN(instancesResultHandle.Handle, 1, "Folders");
				MEDMPopulatedFoldersId = (long)edmiCellIntBN(instancesResultHandle.Handle, 1, "Populated_Folders");
			}

			FolderAggregateRowCount = 1;
			FolderCount = 0;
			// Selects every folder with four columns: the entity's original name, the instances
			// aggregate, the definition and the instance count.
			instancesResultHandle = new ResultHandle(Server.ServerConnection, edmiSelectAggrInstances(MWorkspace.MServer.ServerConnection.Handle, checked((int)MEDMFoldersId), "", "Definition.Original_Name,Instances,Definition,SizeOf(Instances)", "", ref FolderAggregateRowCount, ref FolderCount));
			MLastErrorCode = edmiErrorQuery();
			if (MLastErrorCode != 0)
			{
				MLastErrorText = Marshal.PtrToStringAnsi(edmiErrorText((int)MLastErrorCode));
				throw new EDMException("soltaDex::Model:Entities. Failed to query model data from folders aggregate " + Conversion.Str(MEDMFoldersId) + " of workspace '" + MModelName + "'. " + MLastErrorText, MLastErrorCode);
			}
			MLastErrorText = "";
			ContentsRowCount = edmiRowCount(instancesResultHandle.Handle);
			PopulatedFolders = 0;
			// Both arrays are sized to the full row count. The populated array is trimmed at the
			// end.
			MFolders = new EntityFolder[ContentsRowCount - 1 + 1];
			MPopulatedFolders = new EntityFolder[ContentsRowCount - 1 + 1];
			MFoldersDictionary.Clear();
			int loopTo = ContentsRowCount;
			for (FolderNumber = 1; FolderNumber <= loopTo; FolderNumber++)
			{
				try
				{
					FolderId = (long)edmiRowInstanceId(instancesResultHandle.Handle, FolderNumber);
					// Folders already present in the server table are reused. Only name, id and
					// instances aggregate are filled for new ones, and the extent, definition and
					// count are refreshed for both.
					Item = (EntityFolder)Workspace.MServer.MEDMInstancesByUIDTable[FolderId];
					if (Item == null)
					{
						Item = new EntityFolder(this, 0L);
						Item.FolderName = Marshal.PtrToStringAnsi(edmiCellString(instancesResultHandle.Handle, FolderNumber, 1));
						Item.SetFolderId = FolderId;
						Item.MInstancesAggregate = (long)edmiCellInt(instancesResultHandle.Handle, FolderNumber, 2);
					}

					Item.MExtentId = FolderId;
					Item.MEntityDefinition = edmiCellInt(instancesResultHandle.Handle, FolderNumber, 3);
					Item.MInstancesCount = edmiCellInt(instancesResultHandle.Handle, FolderNumber, 4);
					if (Item.MInstancesCount > 0L)
					{
						MPopulatedFolders[PopulatedFolders] = Item;
						PopulatedFolders++;
					}

					// The slot and the populated entry are written before the dictionary Add. A
					// repeated folder name throws there and the exception is swallowed, so that
					// folder stays in the arrays but not in the dictionary. A row that fails
					// earlier leaves a null slot in MFolders.
					MFolders[FolderNumber - 1] = Item;
					MFoldersDictionary.Add(Item.Name, Item);
				}
				catch (Exception)
				{
					ProjectData.ClearProjectError();
				}
			}

			// Trims the populated array to the number filled. For example, 5 folders with 2
			// holding instances give a 2-element array, and none give an empty array.
			MPopulatedFolders = (EntityFolder[])Utils.CopyArray((Array)MPopulatedFolders, new EntityFolder[PopulatedFolders - 1 + 1]);
			MFoldersLoaded = true;
		}
	}

}
