/*
 * Exposes the navigation settings of a parametric object as typed properties, each mapped to a
 * named attribute that is looked up and cast on every access. The lists of available types and
 * transition types are read-only string tables. The current choices, transition time, speed and
 * two flags can be written back. CurrentType is the only accessor that tolerates a missing
 * attribute; every other accessor calls straight into the lookup result, so a missing attribute
 * there throws NullReferenceException.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseNavigation : EnterpriseParametricObject, Navigation
    {
        public EnterpriseNavigation(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {

        }

        /// <summary>
        /// This property has no setter, so the list cannot be changed from this side.
        /// </summary>
        public string[] AvailableTypes
        {
            get
            {
                StringTableAttribute attribute = (StringTableAttribute)GetAttribute("AvailableTypes");
                return attribute.GetValue();
            }
        }

        /// <summary>
        /// When the "CurrentType" attribute is missing, the getter returns an empty string and the
        /// setter discards the value instead of throwing. No check is made here that the value
        /// appears in AvailableTypes.
        /// </summary>
        public string CurrentType
        {
            get
            {
                StringAttribute sa = (StringAttribute)GetAttribute("CurrentType");

                if (null == sa)
                    return String.Empty;

                return sa.GetValue();
            }
            set
            {
                StringAttribute sa = (StringAttribute)GetAttribute("CurrentType");

                if (null != sa)
                    sa.SetValue(value);
            }
        }

        /// <summary>
        /// The value is stored as a float attribute. This class applies no range check, so negative
        /// or NaN values are passed to the attribute's SetValue unchanged.
        /// </summary>
        public float TransitionTime
        {
            get
            {
                FloatAttribute attribute = (FloatAttribute)GetAttribute("TransitionTime");
                return attribute.GetValue();
            }
            set 
            {
                FloatAttribute attribute = (FloatAttribute)GetAttribute("TransitionTime");
                attribute.SetValue(value);
            }
        }

        public string[] AvailableTransitionTypes
        {
            get
            {
                StringTableAttribute attribute = (StringTableAttribute)GetAttribute("AvailableTransitionTypes");
                return attribute.GetValue();
            }
        }

        /// <summary>
        /// Unlike CurrentType, a missing "CurrentTransitionType" attribute makes both the getter
        /// and the setter throw NullReferenceException.
        /// </summary>
        public string CurrentTransitionType
        {
            get
            {
                StringAttribute attribute = (StringAttribute)GetAttribute("CurrentTransitionType");
                return attribute.GetValue();
            }
            set
            {
                StringAttribute attribute = (StringAttribute)GetAttribute("CurrentTransitionType");
                attribute.SetValue(value);
            }
        }

        public bool CollisionDetection
        {
            get
            {
                BoolAttribute attribute = (BoolAttribute)GetAttribute("CollisionDetection");
                return attribute.GetValue();
            }
            set
            {
                BoolAttribute attribute = (BoolAttribute)GetAttribute("CollisionDetection");
                attribute.SetValue(value);
            }
        }

        public bool Headlight
        {
            get
            {
                BoolAttribute attribute = (BoolAttribute)GetAttribute("Headlight");
                return attribute.GetValue();
            }
            set
            {
                BoolAttribute attribute = (BoolAttribute)GetAttribute("Headlight");
                attribute.SetValue(value);
            }
        }

        /// <summary>
        /// Like TransitionTime, the speed is passed to the float attribute without clamping.
        /// </summary>
        public float Speed
        {
            get
            {
                FloatAttribute attribute = (FloatAttribute)GetAttribute("Speed");
                return attribute.GetValue();
            }
            set
            {
                FloatAttribute attribute = (FloatAttribute)GetAttribute("Speed");
                attribute.SetValue(value);
            }
        }

        /// <summary>
        /// This property is read-only. The attribute's object result is cast to Avatar, so a null
        /// result returns null, but an object of any other type throws InvalidCastException.
        /// </summary>
        public Avatar AvatarObject
        {
            get
            {
                ParametricObjectAttribute attribute = (ParametricObjectAttribute)GetAttribute("AvatarObject");
                return (Avatar)attribute.GetValue();
            }
        }
    }
}
