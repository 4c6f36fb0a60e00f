/*
 * Holds connection and model settings as plain read-write properties with no validation, and
 * builds database sources. CreateSource passes this object itself into the new DatabaseSource, so
 * later property changes show through that source's Configuration.
 */
namespace Evrevel.Enterprise.Manager
{
	public class EdmiDatabaseConfiguration : DatabaseConfiguration 
	{
		private string username;
		private string password;
		private string databaseName;
		private string databaseRepository;
		private string databaseModel;
		private bool databaseIsOpen;
		private int modelId;
		private int replId;
		private int collectionId;

		public string Username { get { return this.username;} set { this.username = value; } }
		public string Password { get { return this.password;} set { this.password = value; } }
		public string DatabaseName { get { return this.databaseName;} set { this.databaseName = value; } }
		public string DatabaseRepository { get { return this.databaseRepository;} set { this.databaseRepository = value; } }
		public string DatabaseModel { get { return this.databaseModel;} set { this.databaseModel = value; } }
		/// <summary>
		/// Only a stored flag; nothing here opens or closes a database.
		/// </summary>
		public bool DatabaseIsOpen { get { return this.databaseIsOpen;} set { this.databaseIsOpen = value; } }
		public int ModelId { get { return this.modelId;} set { this.modelId = value; } }
		/// <summary>
		/// RepositoryId is backed by the replId field.
		/// </summary>
		public int RepositoryId { get { return this.replId;} set { this.replId = value; } }
		public int CollectionId { get { return this.collectionId;} set { this.collectionId = value; } }

		public EdmiDatabaseConfiguration()
		{
		}

		public Source CreateSource(string sourcePath)
		{
			return new DatabaseSource(sourcePath, this);
		}
	}
}
