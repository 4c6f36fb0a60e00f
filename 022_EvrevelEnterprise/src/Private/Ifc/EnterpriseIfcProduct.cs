/*
 * Wraps a parametric object as an IFC product and turns each viewer action (selection, camera
 * moves, isolation, colouring) into a named message sent through DispatchMessage. Queries read
 * named attributes on the object. Where an attribute may not exist yet (appearance, extents,
 * screen extents), the code first dispatches a message that fills it in and then reads it. Each
 * product holds one solid, one wired and one meshed render context, all bound to itself, and hands
 * out those same instances for every call. GetProject finds the owning project by walking up the
 * Parent chain.
 */
using System;
using System.Drawing;
using Evrevel.Enterprise.Math;
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Private.Parametric;
using Evrevel.Enterprise.Private;

namespace Evrevel.Enterprise.Private.Ifc
{
    internal abstract class EnterpriseIfcProduct : EnterpriseParametricObject, IfcProduct
    {
        ObjectRenderContext _solid;
        ObjectRenderContext _wired;
        ObjectRenderContext _meshed;

        /// <summary>
        /// All three render contexts are built here and pointed back at this product, so their
        /// Show, Hide and Hidden calls act on this object's messages and attributes.
        /// </summary>
        public EnterpriseIfcProduct(EnterpriseInstance enterpriseInstance, Int32 id) : base(enterpriseInstance, id)
        {
            _solid = new PSolidObjectRenderContext(this);
            _wired = new PWiredObjectRenderContext(this);
            _meshed = new PMeshedObjectRenderContext(this);
        }

        public String Guid
        {
            get
            {
                // The identifier comes from a string attribute. A product without that attribute
                // gives String.Empty, never null.
                StringAttribute stringAttribute = GetAttribute("OCTAG::Tag") as StringAttribute;
                if (stringAttribute == null)
                    return String.Empty;
                return stringAttribute.GetValue();
            }
        }

        public void Select()
        {
            DispatchMessage("Select");
        }

        public void MultiSelect()
        {
            DispatchMessage("MultiSelect");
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
        /// ZoomTo(true) sends the same message as the parameterless ZoomTo; false picks the variant
        /// that skips realignment.
        /// </summary>
        public void ZoomTo(Boolean align)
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

        public void SetColor(Color color)
        {
            // The colour is sent as its signed 32-bit ARGB value in decimal text; for example,
            // opaque red (0xFFFF0000) is sent as "-65536".
            DispatchMessage("CustomAppearance", color.ToArgb().ToString());
        }

        public Color GetColor()
        {
            BoolAttribute hasCustomColorAttribute = (BoolAttribute)GetAttribute("HasCustomColor");
            // If the object has no custom colour, GetAppearance is dispatched first, so that
            // CustomColor is filled in before it is read below.
            if ((hasCustomColorAttribute == null) || (!hasCustomColorAttribute.GetValue()))
                DispatchMessage("GetAppearance");

            ColorAttribute colorAttribute = (ColorAttribute)GetAttribute("CustomColor");
            // Color.Empty is returned when no colour attribute exists even after the dispatch.
            if (colorAttribute == null)
                return Color.Empty;

            return colorAttribute.GetValue();
        }

        public void ResetColor()
        {
            DispatchMessage("ResetCustomAppearance");
        }

        public Boolean Cullable
        {
            get
            {
            BoolAttribute cullableAtrribute = (BoolAttribute)GetAttribute("Cullable");
            // A missing attribute means cullable, so true is the default.
            if (cullableAtrribute == null)
                return true;
            return cullableAtrribute.GetValue();
            }

            set
            {
                Boolean cullableValue = value;
                BoolAttribute cullableAtrribute = (BoolAttribute)GetAttribute("Cullable");
                // Setting false creates the attribute if needed. Setting true only updates an
                // existing attribute and never creates one, because a missing attribute already
                // reads as true.
                if (!cullableValue)
                {
                    if (cullableAtrribute == null)
                        cullableAtrribute = (BoolAttribute)BuildInstanceAttribute(EnterpriseParametricAttributeType.Bool, "Cullable");
                    cullableAtrribute.SetValue(cullableValue);
                }
                else
                {
                    if (cullableAtrribute != null)
                    {
                        cullableAtrribute.SetValue(cullableValue);
                    }
                }
            }
        }

        public AABB Extents
        {
            get
            {            
                FloatVectorTableAttribute extentsTableAttrbitute = (FloatVectorTableAttribute)GetAttribute("Extents");

                // Extents are filled in lazily: the first read dispatches PopulateExtents and
                // looks the attribute up again. If it is still missing, an empty AABB is returned.
                if (extentsTableAttrbitute == null)
                {
                    DispatchMessage("PopulateExtents");
                    extentsTableAttrbitute = (FloatVectorTableAttribute)GetAttribute("Extents");

                    if (extentsTableAttrbitute == null)
                        return new AABB();
                }

                // Entry 0 and entry 1 of the table are used as the two corners of the box.
                return new AABB(extentsTableAttrbitute.GetValue()[0], extentsTableAttrbitute.GetValue()[1]);
            }
        }

        public AABB ExtentsInScreenXY
        {
            get
            {
                AABB screenExtents = null;
                // The screen extents are recomputed on every read, before the attribute is looked
                // up. This getter returns null, not an empty AABB, when no result attribute
                // exists.
                DispatchMessage("ExtentsInScreenXY");
                FloatVectorTableAttribute screenExtentsTableAttribute = (FloatVectorTableAttribute)GetAttribute("ExtentsInScreenCoordinates");
                if (screenExtentsTableAttribute != null)
                {
                    var corners = screenExtentsTableAttribute.GetValue();
                    screenExtents = new AABB(corners[0], corners[1]);
                }
                return screenExtents;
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

        public Project GetProject()
        {
            // A product that is itself a Project is returned as is. Otherwise the first Project
            // found among its ancestors is returned, or null if the chain ends without one.
            Project candidate = this as Project;

            if (candidate == null)
            {
                ParametricObject parentCandidate = Parent;

                while (parentCandidate != null)
                {
                    candidate = parentCandidate as Project;
                    if (candidate != null)
                        break;

                    parentCandidate = parentCandidate.Parent;
                }
            }
            return candidate;
        }
    }
}
