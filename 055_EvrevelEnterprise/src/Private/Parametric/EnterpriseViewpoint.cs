/*
 * Exposes a viewpoint parametric object as typed properties, each backed by a named attribute that
 * is fetched through GetAttribute on every get or set and cast to the expected attribute
 * interface; Bind and Unbind only dispatch the message of the same name.
 */
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseViewpoint : EnterpriseParametricObject, Viewpoint
    {
        public EnterpriseViewpoint(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {
        }
        
        public void Bind()
        {
            DispatchMessage("Bind");
        }
		
		public void Unbind()
        {
            DispatchMessage("Unbind");
        }
		
		
		public string Text 
		{ 
			get
			{
                // Text is stored under the attribute name Description, not Text.
                StringAttribute att = (StringAttribute)GetAttribute("Description");
				return att.GetValue();
			}
			set
			{
                StringAttribute att = (StringAttribute)GetAttribute("Description");
                att.SetValue(value);
			}
		}
		
		public Vec3 Position 
		{ 
			get
			{
                // Nothing is cached, so each read or write repeats the lookup; the cast throws
                // InvalidCastException if the named attribute wraps a different kind of value.
                FloatVectorAttribute att = (FloatVectorAttribute)GetAttribute("Position");
				return att.GetValue();
			}
			set
			{
                FloatVectorAttribute att = (FloatVectorAttribute)GetAttribute("Position");
                att.SetValue(value);
			}
		}
		
		public Rotation4 Orientation 
		{ 
			get
			{
                // Orientation travels as a Rotation4 through a rotation attribute, not as a
                // vector.
                FloatRotationAttribute att = (FloatRotationAttribute)GetAttribute("Orientation");
				return att.GetValue();
			}
			set
			{
                FloatRotationAttribute att = (FloatRotationAttribute)GetAttribute("Orientation");
                att.SetValue(value);
			}
		}
		
		public Vec3 CenterOfRotation
		{ 
			get
			{
                FloatVectorAttribute att = (FloatVectorAttribute)GetAttribute("CenterOfRotation");
				return att.GetValue();
			}
			set
			{
                FloatVectorAttribute att = (FloatVectorAttribute)GetAttribute("CenterOfRotation");
                att.SetValue(value);
			}
		}
		
		public float FieldOfView 
		{ 
			get
			{
                FloatAttribute att = (FloatAttribute)GetAttribute("FieldOfView");
				return att.GetValue();
			}
			set
			{
                FloatAttribute att = (FloatAttribute)GetAttribute("FieldOfView");
                att.SetValue(value);
			}
		}
    }
}
