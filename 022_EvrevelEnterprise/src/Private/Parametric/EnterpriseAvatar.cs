/*
 * Presents an avatar's state as typed properties, each backed by a named attribute that
 * GetAttribute looks up on every access and that is cast to its wrapper type (bool, string, float
 * table, vector or rotation). Nothing is cached here, so a read always reflects the attribute's
 * current value. Position and Orientation are read-only, while LocalPosition and LocalOrientation
 * are the writable counterparts and, unlike the other setters, dispatch
 * "AvatarUpdatePositionOrientation" after writing. ZoomToFit and Straighten change no attribute
 * themselves; they only send a message.
 */
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
	/// <summary>
	/// Avatar class.
	/// </summary>
    class EnterpriseAvatar : EnterpriseParametricObject, Evrevel.Enterprise.Avatar
    {
        public EnterpriseAvatar(EnterpriseInstance enterpriseInstance, int id) :
            base(enterpriseInstance, id)
        { }

		/// <summary>
		/// Size of the avatar.
		/// </summary>
		public float[] Size
		{
			get
			{
                // The explicit cast throws InvalidCastException if "Size" resolves to another
                // attribute type, and attr.GetValue throws NullReferenceException if the lookup
                // gives null; the other accessors without a null check behave the same way.
                FloatTableAttribute attr = (FloatTableAttribute)GetAttribute("Size");
                return attr.GetValue();
			}
			set
			{
				FloatTableAttribute attr = (FloatTableAttribute)GetAttribute("Size");
                attr.SetValue(value);
			}
		}

        public Vec3 Position
        {
            get
            {
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("Position");
                return attr.GetValue();
            }
        }

        public Rotation4 Orientation
        {
            get
            {
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("Orientation");
                return attr.GetValue();
            }
        }

        /// <summary>
        /// Position relative to owner.
        /// </summary>
        public Vec3 LocalPosition
		{
			get
			{
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("LocalPosition");
                return attr.GetValue();
			}
			set
			{
				FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("LocalPosition");
                // Only these two setters tolerate a missing attribute: the write is skipped but
                // the message below is still sent.
                if (attr != null)
                {
                    attr.SetValue(value);
                }
                // Sent after the write, and also when no attribute was found, so whatever handles
                // the message runs on every assignment and sees the new value.
                DispatchMessage("AvatarUpdatePositionOrientation");
			}
		}

		/// <summary>
		/// Orientation relative to owner.
		/// </summary>
        public Rotation4 LocalOrientation
		{
			get
			{
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("LocalOrientation");
                return attr.GetValue();
			}
			set
			{
				FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("LocalOrientation");
                if (attr != null)
                {
                    attr.SetValue(value);
                }
                DispatchMessage("AvatarUpdatePositionOrientation");
			}
		}

		/// <summary>
		/// Visibility.
		/// </summary>
		public bool VisibleAvatar
		{
			get
			{
                // Looked up, cast and read in one expression, so the cast and null behaviour match
                // the other getters.
                return ((BoolAttribute)GetAttribute("VisibleAvatar")).GetValue();
			}
			set
			{
                ((BoolAttribute)GetAttribute("VisibleAvatar")).SetValue(value);
			}
		}

		/// <summary>
		/// AvatarModel.
		/// </summary>
		public string AvatarModel
		{
			get
			{
                StringAttribute attr = (StringAttribute)GetAttribute("AvatarModel");
                return attr.GetValue();
			}
			set
			{
				StringAttribute attr = (StringAttribute)GetAttribute("AvatarModel");
                attr.SetValue(value);
			}
		}

        /// <summary>
        /// Avatar model orientation relative to avatar parent.
        /// </summary>
        public Rotation4 AvatarModelOrientation
        {
            get
            {
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("AvatarModelOrientation");
                return attr.GetValue();
            }
            set
            {
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("AvatarModelOrientation");
                attr.SetValue(value);
            }
        }

        /// <summary>
        /// Camera offset relative to avatar.
        /// </summary>
        public Vec3 CameraOffset
        {
            get
            {
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("CameraOffset");
                return attr.GetValue();
            }
            set
            {
                FloatVectorAttribute attr = (FloatVectorAttribute)GetAttribute("CameraOffset");
                attr.SetValue(value);
            }
        }

        /// <summary>
        /// Head orientation.
        /// </summary>
        public Rotation4 HeadOrientation
        {
            get
            {
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("HeadOrientation");
                return attr.GetValue();
            }
            set
            {
                FloatRotationAttribute attr = (FloatRotationAttribute)GetAttribute("HeadOrientation");
                attr.SetValue(value);
            }
        }

        /// <summary>
        /// Only dispatches "AvatarZoomToFit"; no attribute is read or written here.
        /// </summary>
        public void ZoomToFit()
        {
            DispatchMessage("AvatarZoomToFit");
        }

        /// <summary>
        /// Only dispatches "Straighten"; any change to orientation would come from whatever handles
        /// that message.
        /// </summary>
        public void Straighten()
        {
            DispatchMessage("Straighten");
        }
    }
}
