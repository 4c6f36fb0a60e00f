/*
 * Base for the managed wrappers of native objects. It holds the owning instance and the native id,
 * and destroys the native object once, whether Dispose is called or the finalizer runs.
 */
using System;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.Parametric
{
    class BaseObject : IDisposable
    {
        protected EnterpriseInstance enterpriseInstance;
        /// <summary>
        /// -1 marks that no native object is held, and Dispose resets id to it.
        /// </summary>
        protected int id = -1;
        bool disposed = false;
        #region Properties
        public EnterpriseInstance EnterpriseInstance
        {
            get { return enterpriseInstance; }
        }
        public int Id
        {
            get { return id; }
        }
        #endregion

        public BaseObject(EnterpriseInstance enterpriseInstance, int id)
        {
            this.enterpriseInstance = enterpriseInstance;
            this.id = id;
        }

        #region IDisposable Members
        public void Dispose()
        {
            Dispose(true);
            // Stops the finalizer from running, so the native object is not destroyed a second
            // time after explicit disposal.
            GC.SuppressFinalize(this);
        }
        #endregion

        void Dispose(bool disposing)
        {
            if (!disposed)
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
