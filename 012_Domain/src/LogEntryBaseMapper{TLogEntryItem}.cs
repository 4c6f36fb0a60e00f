/*
 * Declares the columns that every log entry table shares, with each subclass passing in the table
 * or view name. All of them are read-only, so these mappers only read log rows.
 */
using Infrastructure;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public abstract class LogEntryBaseMapper<TLogEntryItem> : DbItemMapper<TLogEntryItem> where TLogEntryItem : LogEntryBase, new()
    {
        protected LogEntryBaseMapper(string relation) : base(relation)
        {
            Value("id")
                .BindTo(x => x.Id)
                .WithAttributeType(AttributeDataType.DbNumeric)
                .AsReadOnly();

            // Source, field and action are stored as text but given a numeric data type.
            Value("source")
                .BindTo(x => x.Source)
                .WithAttributeType(new AttributeType(AttributeStorageType.DbText, AttributeDataType.DbNumeric))
                .AsReadOnly();

            Value("field")
                .BindTo(x => x.Field)
                .WithAttributeType(new AttributeType(AttributeStorageType.DbText, AttributeDataType.DbNumeric))
                .WithLabelConstant("LANG_FIELD")
                .AsReadOnly();

            Value("action")
                .BindTo(x => x.Action)
                .WithAttributeType(new AttributeType(AttributeStorageType.DbText, AttributeDataType.DbNumeric))
                .WithLabelConstant("LANG_ACTION")
                .AsReadOnly();

            Value("time")
                .BindTo(x => x.Time)
                .WithLabelConstant("LANG_TIME")
                .AsReadOnly();

            Value("old_value")
                .BindTo(x => x.OldValue)
                .WithLabelConstant("LANG_OLD_VALUE")
                .AsReadOnly();

            Value("new_value")
                .BindTo(x => x.NewValue)
                .WithLabelConstant("LANG_NEW_VALUE")
                .AsReadOnly();

            Value("note")
                .BindTo(x => x.Note)
                .WithLabelConstant("LANG_LOG_NOTE")
                .AsReadOnly();

            // Computed column built in SQL. NULLIF turns empty strings into NULL and CONCAT_WS
            // skips NULLs. So action 'update' with field 'price' gives 'update - price', action
            // 'update' with an empty field gives just 'update', and both empty give an empty
            // string. The id matches LogEntryBaseMapper.ActionFieldStringId.
            SelectAttribute("action_field", alias =>
                    $"CONCAT_WS(' - ', NULLIF({alias}.action, ''), NULLIF({alias}.field, ''))")
                .WithAttributeType(AttributeDataType.DbText)
                .WithLabel($"{Language.Get("LANG_FIELD")} - {Language.Get("LANG_ACTION")}");

            BelongsTo<ChangeList>("change_list")
                .BindTo(x => x.ChangeList)
                .AsReadOnly();

            // The username column links to the user record, so its key is declared as text rather
            // than a number.
            BelongsTo<GaltenixUser>("username")
                .ForeignKeyType(new AttributeType(AttributeDataType.DbText))
                .BindTo(x => x.User)
                .AsReadOnly();
        }
    }
}
