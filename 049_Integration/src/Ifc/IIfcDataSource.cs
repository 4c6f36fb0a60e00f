/*
 * External data source backed by an IFC object store, offering file open, new, close and save
 * operations and a connection-change notification.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;
using Integration.Concepts.ExternalDataSources;

namespace Integration.Ifc
{
    public interface IIfcDataSource : IExternalDataSource
    {
        IIfcObjectStore ObjectStore { get; }
        void OpenIfcFile(string filePath);
        void NewIfcFile();
        void Close();
        bool Save(string filePath);
        bool SaveConfirm();
        void FireConnectionChanged();
    }
}
