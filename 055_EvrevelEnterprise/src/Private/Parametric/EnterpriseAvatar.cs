/*
 * Implements Avatar over the attribute lookup inherited from EnterpriseParametricObject. Each
 * property finds its attribute by name on every access, casts it to the typed accessor interface
 * and forwards the get or set, so this class keeps no values of its own and each read reflects the
 * attribute as it is then.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    using Evrevel.Enterprise;
    using Evrevel.Enterprise.Math;

    internal class EnterpriseAvatar : EnterpriseParametricObject, Avatar
    {
        public EnterpriseAvatar(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id) { }

        /// <summary>
        /// Size is exchanged as one whole float array through a FloatTableAttribute.
        /// </summary>
        public float[] Size
        {
            get
            {
                // The explicit cast throws InvalidCastException if the "Size" attribute is another
                // accessor type; if GetAttribute returns null, the cast yields null and the next
                // call throws NullReferenceException. The same holds for every property below.
                FloatTableAttribute attribute = (FloatTableAttribute)GetAttribute("Size");
                return attribute.GetValue();
            }
            set
            {
                FloatTableAttribute attribute = (FloatTableAttribute)GetAttribute("Size");
                attribute.SetValue(value);
            }
        }

        /// <summary>
        /// Getter only: position is read from the "Position" attribute and cannot be set through
        /// this type.
        /// </summary>
        public Vec3 Position
        {
            get
            {
                FloatVectorAttribute attribute = (FloatVectorAttribute)GetAttribute("Position");
                return attribute.GetValue();
            }
        }

        public Rotation4 Orientation
        {
            get
            {
                FloatRotationAttribute attribute = (FloatRotationAttribute)GetAttribute("Orientation");
                return attribute.GetValue();
            }
        }

        public bool VisibleAvatar
        {
            get
            {
                BoolAttribute attribute = (BoolAttribute)GetAttribute("VisibleAvatar");
                return attribute.GetValue();
            }
            set
            {
                // Setters look the attribute up again rather than reusing a getter's result, so a
                // get followed by a set makes two lookups.
                BoolAttribute attribute = (BoolAttribute)GetAttribute("VisibleAvatar");
                attribute.SetValue(value);
            }
        }

        public string AvatarModel
        {
            get
            {
                StringAttribute attribute = (StringAttribute)GetAttribute("AvatarModel");
                return attribute.GetValue();
            }
            set
            {
                StringAttribute attribute = (StringAttribute)GetAttribute("AvatarModel");
                attribute.SetValue(value);
            }
        }

        /// <summary>
        /// Same FloatRotationAttribute type as Orientation, but writable, as is HeadOrientation.
        /// </summary>
        public Rotation4 AvatarModelOrientation
        {
            get
            {
                FloatRotationAttribute attribute = (FloatRotationAttribute)GetAttribute("AvatarModelOrientation");
                return attribute.GetValue();
            }
            set
            {
                FloatRotationAttribute attribute = (FloatRotationAttribute)GetAttribute("AvatarModelOrientation");
                attribute.SetValue(value);
            }
        }

        public Vec3 CameraOffset
        {
            get
            {
                FloatVectorAttribute attribute = (FloatVectorAttribute)GetAttribute("CameraOffset");
                return attribute.GetValue();
            }
            set
            {
                FloatVectorAttribute attribute = (FloatVectorAttribute)GetAttribute("CameraOffset");
                attribute.SetValue(value);
            }
        }

        public Rotation4 HeadOrientation
        {
            get
            {
                FloatRotationAttribute attribute = (FloatRotationAttribute)GetAttribute("HeadOrientation");
                return attribute.GetValue();
            }
            set
            {
                FloatRotationAttribute attribute = (FloatRotationAttribute)GetAttribute("HeadOrientation");
                attribute.SetValue(value);
            }
        }
    }
}
