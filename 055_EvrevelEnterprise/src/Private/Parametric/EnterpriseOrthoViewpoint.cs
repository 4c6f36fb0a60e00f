/*
 * Presents a native orthographic viewpoint through typed properties. Bind and Unbind send named
 * messages through DispatchMessage. Text, Position, Orientation and CenterOfRotation each look up
 * a named attribute with GetAttribute on every access and cast it to the matching attribute type
 * before reading or writing. Nothing is cached, so each get or set makes a fresh lookup.
 */
using System;

namespace Evrevel.Enterprise.Private.Parametric
{
    internal class EnterpriseOrthoViewpoint : EnterpriseParametricObject, OrthoViewpoint
    {
        public EnterpriseOrthoViewpoint(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #region Bind Members

        public void Bind()
        {
            DispatchMessage("Bind");
        }

        public void Unbind()
        {
            DispatchMessage("Unbind");
        }

        #endregion

        #region Text

        public string Text
        {
            get
            {
                // Text is backed by the attribute named Description. There is no null check: a
                // missing attribute makes the next call throw NullReferenceException, and an
                // attribute of another type throws InvalidCastException at the cast.
                StringAttribute strAttr = (StringAttribute)GetAttribute("Description");
                return strAttr.GetValue();
            }

            set
            {
                StringAttribute strAttr = (StringAttribute)GetAttribute("Description");
                strAttr.SetValue(value);
            }
        }

        #endregion

        #region Position

        public Evrevel.Enterprise.Math.Vec3 Position
        {
            get
            {
                // The position is read and written as a Vec3 through a float vector attribute. The
                // same missing-attribute and cast failures as for Text apply.
                FloatVectorAttribute fltVecAttr = (FloatVectorAttribute)GetAttribute("Position");
                return fltVecAttr.GetValue();
            }
            set
            {
                FloatVectorAttribute fltVecAttr = (FloatVectorAttribute)GetAttribute("Position");
                fltVecAttr.SetValue(value);
            }
        }

        #endregion

        #region Orientation

        public Evrevel.Enterprise.Math.Rotation4 Orientation
        {
            get
            {
                // The orientation travels as a Rotation4 through a float rotation attribute rather
                // than a vector.
                FloatRotationAttribute fltRotationAttr = (FloatRotationAttribute)GetAttribute("Orientation");
                return fltRotationAttr.GetValue();
            }
            set
            {
                FloatRotationAttribute fltRotationAttr = (FloatRotationAttribute)GetAttribute("Orientation");
                fltRotationAttr.SetValue(value);
            }
        }

        #endregion

        #region CenterOfRotation

        public Evrevel.Enterprise.Math.Vec3 CenterOfRotation
        {
            get
            {
                // Uses the same vector attribute kind as Position, but a separate attribute named
                // CenterOfRotation.
                FloatVectorAttribute fltVecAttr = (FloatVectorAttribute)GetAttribute("CenterOfRotation");
                return fltVecAttr.GetValue();
            }
            set
            {
                FloatVectorAttribute fltVecAttr = (FloatVectorAttribute)GetAttribute("CenterOfRotation");
                fltVecAttr.SetValue(value);
            }
        }

        #endregion
    }
}
