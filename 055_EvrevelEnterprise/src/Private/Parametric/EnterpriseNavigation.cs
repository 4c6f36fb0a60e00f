/*
 * Navigation settings wrapper. Each property maps to a native attribute of the same name and reads
 * or writes it on every access, with nothing cached. CurrentType tolerates a missing attribute;
 * the other accessors cast the attribute and use it directly, so they rely on it being present.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
	class EnterpriseNavigation : EnterpriseParametricObject, Navigation
	{
		public EnterpriseNavigation(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		public string[] AvailableTypes
		{
			get
			{
				StringTableAttribute availableTypesAttribute = (StringTableAttribute)GetAttribute("AvailableTypes");
				return availableTypesAttribute.GetValue();
			}
		}
		/// <summary>
		/// A missing attribute is tolerated here: get returns an empty string and set does nothing.
		/// </summary>
		public string CurrentType
		{
			get
			{
				StringAttribute currentTypeAttribute = (StringAttribute)GetAttribute("CurrentType");
				if (currentTypeAttribute == null)
				{
					return string.Empty;
				}
				return currentTypeAttribute.GetValue();
			}
			set
			{
				StringAttribute currentTypeAttribute = (StringAttribute)GetAttribute("CurrentType");
				if (currentTypeAttribute != null)
				{
					currentTypeAttribute.SetValue(value);
				}
			}
		}
		/// <summary>
		/// TransitionTime and Speed are plain float attributes, and values pass through without any
		/// range check.
		/// </summary>
		public float TransitionTime
		{
			get
			{
				FloatAttribute transitionTimeAttribute = (FloatAttribute)GetAttribute("TransitionTime");
				return transitionTimeAttribute.GetValue();
			}
			set
			{
				FloatAttribute transitionTimeAttribute = (FloatAttribute)GetAttribute("TransitionTime");
				transitionTimeAttribute.SetValue(value);
			}
		}
		public string[] AvailableTransitionTypes
		{
			get
			{
				StringTableAttribute availableTransitionTypesAttribute = (StringTableAttribute)GetAttribute("AvailableTransitionTypes");
				return availableTransitionTypesAttribute.GetValue();
			}
		}
		/// <summary>
		/// Unlike CurrentType, both accessors here need the attribute to exist.
		/// </summary>
		public string CurrentTransitionType
		{
			get
			{
				StringAttribute currentTransitionTypeAttribute = (StringAttribute)GetAttribute("CurrentTransitionType");
				return currentTransitionTypeAttribute.GetValue();
			}
			set
			{
				StringAttribute currentTransitionTypeAttribute = (StringAttribute)GetAttribute("CurrentTransitionType");
				currentTransitionTypeAttribute.SetValue(value);
			}
		}
		/// <summary>
		/// CollisionDetection and Headlight are bool flags written straight through to the native
		/// attribute.
		/// </summary>
		public bool CollisionDetection
		{
			get
			{
				BoolAttribute collisionDetectionAttribute = (BoolAttribute)GetAttribute("CollisionDetection");
				return collisionDetectionAttribute.GetValue();
			}
			set
			{
				BoolAttribute collisionDetectionAttribute = (BoolAttribute)GetAttribute("CollisionDetection");
				collisionDetectionAttribute.SetValue(value);
			}
		}
		public bool Headlight
		{
			get
			{
				BoolAttribute headlightAttribute = (BoolAttribute)GetAttribute("Headlight");
				return headlightAttribute.GetValue();
			}
			set
			{
				BoolAttribute headlightAttribute = (BoolAttribute)GetAttribute("Headlight");
				headlightAttribute.SetValue(value);
			}
		}
		public float Speed
		{
			get
			{
				FloatAttribute speedAttribute = (FloatAttribute)GetAttribute("Speed");
				return speedAttribute.GetValue();
			}
			set
			{
				FloatAttribute speedAttribute = (FloatAttribute)GetAttribute("Speed");
				speedAttribute.SetValue(value);
			}
		}
		/// <summary>
		/// A hard cast: if the attribute holds an object that does not implement Avatar,
		/// InvalidCastException is thrown.
		/// </summary>
		public Avatar AvatarObject
		{
			get
			{
				ParametricObjectAttribute avatarAttribute = (ParametricObjectAttribute)GetAttribute("AvatarObject");
				return (Avatar)avatarAttribute.GetValue();
			}
		}
	}
}
