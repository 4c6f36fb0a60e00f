/*
 * Base for IFC product wrappers. Each member either sends a named message to the native object
 * through DispatchMessage or reads and writes its attributes by name. Some reads first dispatch a
 * message that asks the native side for data, then fetch the attribute. The three render contexts
 * are created once per wrapper and returned by Solid, Meshed and Wired.
 */
using System;
using System.Drawing;
using Evrevel.Enterprise.Math;
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Private.Parametric;

namespace Evrevel.Enterprise.Private.Ifc
{
	abstract class EnterpriseIfcProduct : EnterpriseParametricObject
	{
		ObjectRenderContext _solid;
		ObjectRenderContext _wired;
		ObjectRenderContext _meshed;

		public EnterpriseIfcProduct(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
			_solid = new Parametric.PSolidObjectRenderContext(this);
			_wired = new Parametric.PWiredObjectRenderContext(this);
			_meshed = new Parametric.PMeshedObjectRenderContext(this);
		}

		public string Guid
		{
			get
			{
				// Reads with as, so a missing attribute and an attribute of another type both give
				// an empty string.
				StringAttribute guidAttribute = GetAttribute("OCTAG::Tag") as StringAttribute;
				if (guidAttribute == null)
				{
					return string.Empty;
				}
				return guidAttribute.GetValue();
			}
		}

		public void Select()
		{
			DispatchMessage("Select");
		}
		public void Deselect()
		{
			DispatchMessage("Deselect");
		}

		public void LookAt()
		{
			DispatchMessage("LookAtWithoutSelect");
		}
		public void TunnelTo()
		{
			DispatchMessage("TunnelTo");
		}
		public void ZoomTo()
		{
			DispatchMessage("ZoomTo");
		}
		/// <summary>
		/// true sends the same message as ZoomTo(); false sends ZoomToWithoutAlign instead.
		/// </summary>
		public void ZoomTo(bool align)
		{
			if (align)
				DispatchMessage("ZoomTo");
			else
				DispatchMessage("ZoomToWithoutAlign");
		}

		public void Isolate()
		{
			DispatchMessage("Isolate");
		}

		/// <summary>
		/// The colour is sent as its ARGB integer in decimal, so opaque red 0xFFFF0000 becomes
		/// "-65536".
		/// </summary>
		public void SetColor(System.Drawing.Color color)
		{
			DispatchMessage("CustomAppearance", color.ToArgb().ToString());
		}
		/// <summary>
		/// Without a set HasCustomColor flag, GetAppearance is dispatched before CustomColor is
		/// read. Color.Empty is returned if CustomColor is still absent.
		/// </summary>
		public Color GetColor()
		{
			BoolAttribute hasCustomColor = (BoolAttribute)GetAttribute("HasCustomColor");
			if (hasCustomColor == null || !hasCustomColor.GetValue())
			{
				DispatchMessage("GetAppearance");
			}
			ColorAttribute customColor = (ColorAttribute)GetAttribute("CustomColor");
			if (customColor == null)
			{
				return Color.Empty;
			}
			return customColor.GetValue();
		}
		public void ResetColor()
		{
			DispatchMessage("ResetCustomAppearance");
		}

		/// <summary>
		/// An absent Cullable attribute reads as true, so the setter only creates the attribute
		/// when storing false. Setting true on an object that never had the attribute leaves it
		/// absent, and it still reads true.
		/// </summary>
		public bool Cullable
		{
			get
			{
				BoolAttribute cullableAttribute = (BoolAttribute)GetAttribute("Cullable");

				if (cullableAttribute == null)
					return true;

				return cullableAttribute.GetValue();
			}
			set
			{
				bool cullableValue = value;

				BoolAttribute cullableAttribute = (BoolAttribute)GetAttribute("Cullable");

				if (!cullableValue)
				{
					if (cullableAttribute == null)
					{
						cullableAttribute = (BoolAttribute)(BuildInstanceAttribute(EnterpriseParametricAttributeType.Bool, "Cullable"));
					}
					cullableAttribute.SetValue(cullableValue);
				}
				else if (cullableAttribute != null)
				{
					cullableAttribute.SetValue(cullableValue);
				}
			}
		}
		public AABB Extents
		{
			get
			{
				// If Extents is missing, PopulateExtents is dispatched and the read is tried once
				// more; an empty AABB is returned if the attribute is still missing. Otherwise the
				// first two table entries become the box corners.
				FloatVectorTableAttribute extentsAttribute = (FloatVectorTableAttribute)GetAttribute("Extents");
				if (extentsAttribute == null)
				{
					DispatchMessage("PopulateExtents");
					extentsAttribute = (FloatVectorTableAttribute)GetAttribute("Extents");
					if (extentsAttribute == null)
						return new AABB();
				}
				return new AABB(extentsAttribute.GetValue()[0], extentsAttribute.GetValue()[1]);
			}
		}
		public AABB ExtentsInScreenXY
		{
			get
			{
				AABB extents = null;
				// Dispatched on every read, so screen extents are refreshed each time. The result
				// is null if the attribute is absent.
				DispatchMessage("ExtentsInScreenXY");
				FloatVectorTableAttribute extentsAttribute = (FloatVectorTableAttribute)GetAttribute("ExtentsInScreenCoordinates");
				if (extentsAttribute != null)
				{
					var corners = extentsAttribute.GetValue();
					extents = new AABB(corners[0], corners[1]);
				}
				return extents;
			}
		}

		public ObjectRenderContext Solid()
		{
			return _solid;
		}
		public ObjectRenderContext Meshed()
		{
			return _meshed;
		}
		public ObjectRenderContext Wired()
		{
			return _wired;
		}

		/// <summary>
		/// Returns this if it is a Project, else the nearest Project ancestor, or null when none is
		/// found. Each Parent step builds a fresh wrapper.
		/// </summary>
		public Project GetProject()
		{
			Project project = this as Project;
			if (null == project)
			{
				ParametricObject parent = Parent;
				while (parent != null)
				{
					project = parent as Project;
					if (project != null)
						break;

					parent = parent.Parent;
				}
			}
			return project;
		}
	}
}
