/*
 * A fixed field descriptor for report forms. It takes its identity, label and type from the
 * FieldCache, is never read-only, is always marked Standard and has no tooltip. Only ValueAsObject
 * can change later, and it is a plain property with no backing record.
 */
using System;
namespace Domain.Services.DynGUI
{
    using Domain.DynGui;
    using Infrastructure;
    using Infrastructure.DynGUI;

    public class ReportFieldData : IDynamicFieldData
    {
        #region Constructors and Destructor

        public ReportFieldData(FieldCache fieldCache)
        {
            FlagNo = fieldCache.FlagNo;
            GroupNo = fieldCache.GroupNo;
            GroupElementNo = fieldCache.GroupElementNo;
            FieldNo = fieldCache.FieldNo;
            ReadOnly = false;
            Label = fieldCache.Label;
            MarkType = MarkType.Standard;
            ToolTipText = string.Empty;
            FieldDataType = fieldCache.Type;
            FieldType = FieldDataTypeHelper.GetFieldDatabaseValue(this.FieldDataType);

            ValueAsObject = null;
            // OverwrittenValueAsObject is get-only, so it stays null.
            OverwrittenValueAsObject = null;
        }

        #endregion

        #region Properties
        public string FlagNo { get; }

        public string GroupNo { get; }

        public string GroupElementNo { get; }

        public string FieldNo { get; }

        public bool ReadOnly { get; }

        public string Label { get; }

        public MarkType MarkType { get; }

        public string ToolTipText { get; }

        public string FieldType { get; }

        public object ValueAsObject { get; set; }

        public object OverwrittenValueAsObject { get; }

        protected FieldDataType FieldDataType { get; set; }
        #endregion

        public void Revert()
        {
        }
    }
}
