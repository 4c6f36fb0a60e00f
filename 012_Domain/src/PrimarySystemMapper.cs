/*
 * Maps PrimarySystem to the system table, giving number, run number and name display labels and
 * linking the system component through base_occurrence_id.
 */
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Languages;

namespace Domain
{
    public class PrimarySystemMapper : DbItemMapper<PrimarySystem>
    {
        public PrimarySystemMapper() : base("system")
        {
            SerialId("id")
                .BindTo(x => x.Id);
            // Of these columns only number is marked read-only and returning.
            Value("number")
                .BindTo(x => x.Number)
                .WithLabelConstant("LANG_NUMBER")
                .AsReadOnly()
                .AsReturning();
            Value("run_no")
                .BindTo(x => x.RunNo)
                .WithLabelConstant("LANG_SERIAL_NUMBER");
            Value("name")
                .BindTo(x => x.Name)
                .WithLabelConstant("LANG_NAME");
            // Uses BindAlwaysTo, while every other relation in these mappers uses BindTo.
            BelongsTo<Occurrence>("base_occurrence_id")
                .BindAlwaysTo(x => x.SystemComponent);
        }
    }
}
