/*
 * Represents one folder of a Model and exposes its id, name, instance count, entity definition and
 * instance aggregate as read-only values. Assigning an id registers the folder in the server's
 * instances-by-UID table under that id. Assigning a name registers it in the model's folder
 * dictionary under that name. Either assignment throws EDMException with code 19013 if the key is
 * already present. A name can only be assigned once the model is set and connected; otherwise code
 * 19009 is thrown.
 */
namespace soltaDex
{
		public class EntityFolder : edmiClass
		{
			private Model MModel;

			internal long MFolderId;
			internal string MFolderName;
			internal long MInstancesCount;
			internal long MExtentId;
			internal long MEntityDefinition;
			internal long MInstancesAggregate;

			public EntityFolder(Model Model, long FolderId = 0)
			{
				// The model is stored before the id is set because SetFolderId reaches the server
				// table through MModel.
				MModel = Model;
				// An id of 0, the default, leaves the folder out of the server table.
				if (FolderId != 0)
					SetFolderId = FolderId;
			}

			public override string ToString()
			{
				return MFolderName;
			}

			public string Name
			{
				get
				{
					return MFolderName;
				}
			}

			public long FolderId
			{
				get
				{
					return MFolderId;
				}
			}

			internal long SetFolderId
			{
				set
				{
					MFolderId = value;
					// Test if the folder id has been assigned to any other
					if (MModel.MWorkspace.MServer.MEDMInstancesByUIDTable.Contains(value))
					{
						MLastErrorText = "The Server object allready contains a EntityFolder object for this folderId: " + value.ToString();
						MLastErrorCode = 19013;
						throw new EDMException("soltaDex::EntityFolder:FolderId. " + edmiContext.LastErrorText, MLastErrorCode, null);
					}
					MFolderId = value;
					// Populate table
					MModel.MWorkspace.MServer.MEDMInstancesByUIDTable.Add(MFolderId, this);
                }
			}
			internal string FolderName
			{
				set
				{
					if (MModel == null)
					{
						MLastErrorCode = 19009;
						MLastErrorText = "EntityFolder object is not connected to a model on a server yet. Specify Model with a workspace and server connection first.";
						throw new EDMException("soltaDex::Model:ModelName. " + MLastErrorText, MLastErrorCode, null);
					}
					if ((!MModel.MConnected))
					{
						MLastErrorCode = 19009;
						MLastErrorText = "EntityFolder object is not connected to a model on a server yet. Specify Model with a workspace and server connection first.";
						throw new EDMException("soltaDex::Model:ModelName. " + MLastErrorText, MLastErrorCode, null);
					}

					// Populate table
					if ((MModel.MFoldersDictionary.ContainsKey(value)))
					{
						MLastErrorCode = 19013;
						MLastErrorText = "This folder name does already exist in the model";
						throw new EDMException("soltaDex::Model:ModelName. " + MLastErrorText, MLastErrorCode, null);

					}
					MFolderName = value;
					MModel.MFoldersDictionary.Add(value, this);
                }
			}

			public long EntityDefinition
			{
				get
				{
					return MEntityDefinition;
				}
			}

			public long InstancesAggregateId
			{
				get
				{
					return MInstancesAggregate;
				}
			}

			public long InstancesCount
			{
				get
				{
					return MInstancesCount;
				}
			}
		}
}
