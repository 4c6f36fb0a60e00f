/*
 * File operations on IFC object stores: opening and creating return an IfcFileOpenResult, and
 * saving returns a success flag, with one variant that asks for confirmation.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;

namespace Integration.Ifc
{
    public interface IIfcFileOperations
    {
        IfcFileOpenResult OpenFile(string filePath);
        void Close(IIfcObjectStore store);
        bool SaveFile(IIfcObjectStore store, string filePath);
        bool SaveFileConfirm(IIfcObjectStore store, string initialDirectory, string initialFileName);
        IfcFileOpenResult New();
    }
}
