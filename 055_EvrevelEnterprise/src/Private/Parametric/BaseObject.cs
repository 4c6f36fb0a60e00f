/*
 * Holds the native instance and object id that every wrapper shares, and destroys the native
 * object on Dispose or finalization.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
	class BaseObject : System.IDisposable
	{
		protected EnterpriseInstance enterpriseInstance;

		private bool disposed = false;

		public EnterpriseInstance EnterpriseInstance
		{
			get { return enterpriseInstance; }
		}

		public int Id
		{
			get { return id; }
		}
		protected int id = -1;

		public BaseObject(EnterpriseInstance enterpriseInstance, int id)
		{
			this.enterpriseInstance = enterpriseInstance;
			this.id = id;
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		/// <summary>
		/// The disposed flag makes the destroy step run only once. Afterwards EnterpriseInstance is
		/// null and Id is -1.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				Native.Enterprise_Object_Destroy(enterpriseInstance.Ptr, id);
				enterpriseInstance = null;
				id = -1;
			}
			disposed = true;
		}
		~BaseObject()
		{
			Dispose(false);
		}
	}
}
