/*
 * Defines the plain data structs passed between the ArchiCAD side and the managed code: element
 * and zone headers, classification trees, favorites, parameter headers, IFC attribute and property
 * headers, and error details. All are mutable structs with public fields, so a copy shares edits
 * with the source only through the lists it holds.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Torvoza.Galtenix.ArchiCAD
{
    #region <Common structures>
    public struct ACElementInfo
    {
        public string Guid;
        public string Name;
        public string TypeName;
        public string KeyParamValue;
        public bool IsKeyParamDefined;
        public bool IsEditable;
        public bool IsVisible;
    }

    public struct ZoneHeader
    {
        public string Guid;
        public string Name;
        public string Number;
    }
    #endregion

    #region <Classifications>
    /// <summary>
    /// Recursive: Children holds nested classifications and forms a tree; a default-constructed
    /// value leaves Children null.
    /// </summary>
    public struct ACClassification
    {
        public string Name;
        public List<ACClassification> Children;
    }
    #endregion

    #region <Favorites>
    public struct ACFavorite{
        public string Name;
        public string ElemTypeName;
        public bool HasLibPart;
        public string LibPartName;
        public bool HasThumbnail;
        public IList<string> Folder;
    }
    #endregion

    #region <Attributes>

    public struct ExternalParameter
    {
        public string Id;
        public string Description;
        public string Group;
        public bool ReadOnly;
    }

    #endregion

    #region <IFC attributes>
    
    public struct IFCAttributeHeader
    {
        public string Name;
        public string IFCType;
        public string Value;
        /// <summary>
        /// Only the attribute header has HasValue; IFCPropertyHeader carries a Value without such a
        /// flag.
        /// </summary>
        public bool HasValue;
        public bool ReadOnly;
    }

    public struct IFCPropertyHeader
    {
        public string Name;
        public string PSetName;
        public string IFCType;
        public string Value;
        public bool ReadOnly;
        public string Description;
    }

    #endregion
    #region <Exceptions>

    public enum ErrorCode
    {
        AddOnException,
        GaltenixException,
        SystemException
    }

    /// <summary>
    /// Returned through the out ErrorDescription parameters of the native method delegates, with
    /// ErrCode choosing among the three ErrorCode kinds.
    /// </summary>
    public struct ErrorDescription
    {
        public ErrorCode ErrCode;
        public string Message;
        public string CallStack;
    }
    #endregion
}
