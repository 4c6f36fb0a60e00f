/*
 * Adds the actor side to an assignment relationship. The relating actor is kept only as an
 * EdmUnknown wrapping its row id, so the IfcActor type is first applied when the getter calls
 * ObjectStore.Get. The acting role, by contrast, is fetched as an IfcActorRole during loading, and
 * each getter returns null when its column was DBNull.
 */
using System.Data;

namespace Torvoza.Edm.IfcClasses
{
    public class IfcRelAssignsToActor : IfcRelAssigns
    {
        private EdmUnknown refRelatingActor;
        public IfcActor RelatingActor
        {
            get
            {
                if (refRelatingActor == null) return null;
                return ObjectStore.Get<IfcActor>(refRelatingActor);
            }
        }
        private IfcActorRole refActingRole;
        public IfcActorRole ActingRole
        {
            get
            {
                if (refActingRole == null) return null;
                return ObjectStore.Get<IfcActorRole>(refActingRole);
            }
        }

        protected override void LoadValues(System.Data.DataRow row) {
            base.LoadValues(row);
            var _RelatingActor = row.Field<int?>("RelatingActor");
            if (_RelatingActor.HasValue) refRelatingActor = new EdmUnknown(_RelatingActor.Value);
            var _ActingRole = row.Field<int?>("ActingRole");
            if (_ActingRole.HasValue) refActingRole = ObjectStore.Get<IfcActorRole>(_ActingRole.Value, false);
        }
    }
}
