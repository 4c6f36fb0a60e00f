/*
 * Maps SystemFile to the system_file relation on top of the shared file mapping, adding two
 * computed columns and two many-to-many links.
 */
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    public class SystemFileMapper : FileMapper<SystemFile>
    {
        public SystemFileMapper()
            : base("system_file")
        {
            // Both computed columns call get_system_file_user_permission with the row's fileid,
            // prefixed by the f passed in, and each reads a different field of its result:
            // max_permission here and count_hidden below.
            SelectAttribute("user_permission", f => $"(get_system_file_user_permission({f}.fileid)).max_permission").BindTo(x => x.UserPermission);
            SelectAttribute("hidden_article_count", f => $"(get_system_file_user_permission({f}.fileid)).count_hidden").BindTo(f => f.HiddenSystemCount);

            // Each link goes through a join table keyed by fileid on the file side and by
            // classification_id or system_id on the other side.
            HasMany(x => x.Classifications).Through("system_file_classification_map").ParentKey("fileid").ChildKey("classification_id");
            HasMany(x => x.Systems).Through("system_file_map").ParentKey("fileid").ChildKey("system_id");
        }
    }
}
