/*
 * Describes how system table columns map onto System. The id comes from a serial column, and
 * number and run_no are marked returning, with number also read-only. The guid column gets a
 * fixed, untranslated label, and dynamic GUI attributes come through a separately registered
 * handler.
 */
using Domain.DynGui;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;

namespace Domain
{
    public class SystemMapper : DbItemMapper<System>
    {
        public SystemMapper() : base("system")
        {
            SerialId("id").BindTo(x => x.Id).WithLabelConstant("LANG_ID");
            Value("number").BindTo(x => x.Number).WithLabelConstant("LANG_NUMBER").AsReadOnly().AsReturning();
            Value("run_no").BindTo(x => x.RunNo).WithLabelConstant("LANG_SERIAL_NUMBER").AsReturning();
            Value("name").BindTo(x => x.Name).WithLabelConstant("LANG_NAME");
            Value("description").BindTo(x => x.Description).WithLabelConstant("LANG_DESCRIPTION")
                .WithAttributeType(Infrastructure.AttributeDataType.Text);
            Value("guid").BindTo(x => x.Guid).WithLabel($"GUID");
            Value("project_id").BindTo(x => x.ProjectId);
            // Counted per row from the membership table, so a system with three mapped occurrences
            // gets 3.
            SelectAttribute("members_count", alias => $"(SELECT count(*) from system_occurrence_map m WHERE m.system_id = {alias}.id)").BindTo(x => x.MembersCount);
            // The base occurrence becomes SystemComponent, which System.IsReadOnly checks for a
            // related-data lock.
            BelongsTo<Occurrence>("base_occurrence_id").BindAlwaysTo(x => x.SystemComponent);

            AddCustomAttributeHandler<SystemDynamicGuiAttributesItemLoader>();
        }
    }
}
