/*
 * Viewpoint stored entirely as attributes on a native parametric object. Bind and Unbind are sent
 * as messages with an empty parameter. Each property getter and setter looks up its attribute by
 * name on every access and reads or writes through it, so no values are held on the managed side.
 * Text maps to Description, Position and CenterOfRotation to float vectors, Orientation to a float
 * rotation, and FieldOfView to a float.
 */
using Evrevel.Enterprise.Parametric;
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseViewpoint : EnterpriseParametricObject, Viewpoint
    {
        public EnterpriseViewpoint(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }

        #region Viewpoint Messages
        public void Bind()
        {
            DispatchMessage("Bind");
        }
        public void Unbind()
        {
            DispatchMessage("Unbind");
        }
        #endregion

        #region Viewpoint Properties
        public string Text
        {
            get
            {
                // Unlike the plant item tag, there is no null check here: the object must carry a
                // Description string attribute, or reading or writing Text throws.
                StringAttribute attr = (StringAttribute)GetAttribute("Description");
                return attr.GetValue();
            }
            set
            {
                StringAttribute attr = (StringAttribute)GetAttribute("Description");
                attr.SetValue(value);
            }
        }
        public Vec3 Position
        {
            get
            {
                // The cast requires Position to be a FloatVectorAttribute, and each property below
                // likewise requires its attribute to have the cast type.
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("Position");
                return attr.GetValue();
            }
            set
            {
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("Position");
                attr.SetValue(value);
            }
        }
        public Rotation4 Orientation
        {
            get
            {
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("Orientation");
                return attr.GetValue();
            }
            set
            {
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("Orientation");
                attr.SetValue(value);
            }
        }
        public Vec3 CenterOfRotation
        {
            get
            {
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("CenterOfRotation");
                return attr.GetValue();
            }
            set
            {
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("CenterOfRotation");
                attr.SetValue(value);
            }
        }
        public float FieldOfView
        {
            get
            {
                FloatAttribute attr = (FloatAttribute)GetAttribute("FieldOfView");
                return attr.GetValue();
            }
            set
            {
                FloatAttribute attr = (FloatAttribute)GetAttribute("FieldOfView");
                attr.SetValue(value);
            }
        }
        #endregion

    }
}
