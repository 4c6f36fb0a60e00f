/*
 * Gives elementary surfaces a 3D placement held as a cached reference. LoadValues fills it from
 * the row's Position id, or the setter assigns it after recording the value in the store.
 */
namespace Ifc.Base.IfcClasses
{
    using System.Data;
    public abstract class IfcElementarySurface : IfcSurface
    {
        private IfcAxis2Placement3D refPosition;

        public IfcAxis2Placement3D Position
        {
            get
            {
                if ((this.refPosition == null))
                {
                    return null;
                }
                else
                {
                    return ObjectStore.Get<IfcAxis2Placement3D>(((IInstance)(this.refPosition)));
                }
            }
            set
            {
                ObjectStore.SetInstanceAttribute(this, "Position", value);
                this.refPosition = value;
            }
        }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            long? tempPosition = row.Field<long?>("Position");
            if (tempPosition.HasValue)
            {
                // Without a Position id the reference stays null, and the getter returns null
                // without consulting the store.
                this.refPosition = ObjectStore.Get<IfcAxis2Placement3D>(((long)(((int)(tempPosition.Value)))), false, null);
            }
        }
    }
}
