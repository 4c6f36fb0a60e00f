/*
 * Drives a measurement object by sending named messages through DispatchMessage to show it, hide
 * it, move the camera to it or isolate it. It also reads the measurement's name and length from
 * attributes. Missing attributes are tolerated: Name falls back to an empty string on read and
 * silently drops a write, and Length falls back to NaN.
 */
using System;
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
    class PMeasurement : EnterpriseParametricObject, Measurement
    {
        public PMeasurement(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        {

        }

        public void Show()
        {
            DispatchMessage("Show");
        }

        public void Hide()
        {
            DispatchMessage("Hide");
        }

        public string Name
        {
            get
            {
                StringAttribute sa = (StringAttribute)GetAttribute("Name");

                if (null == sa)
                    return String.Empty;

                return sa.GetValue();
            }

            set
            {
                StringAttribute sa = (StringAttribute)GetAttribute("Name");

                if (null != sa)
                    sa.SetValue(value);
            }
        }

        /// <summary>
        /// Returns NaN when the attribute is absent. Test the result with Single.IsNaN, because NaN
        /// compares unequal even to itself, so Length == Single.NaN is never true.
        /// </summary>
        public float Length
        {
            get
            {
                FloatAttribute sa = (FloatAttribute)GetAttribute("Length");

                if (null == sa)
                    return Single.NaN;

                return sa.GetValue();
            }
        }

        /// <summary>
        /// The message sent is "LookAtWithoutSelect", not "LookAt".
        /// </summary>
        public void LookAt()
        {
            DispatchMessage("LookAtWithoutSelect");
        }

        public void TunnelTo()
        {
            DispatchMessage("TunnelTo");
        }


        /// <summary>
        /// This sends the same message as ZoomTo(true).
        /// </summary>
        public void ZoomTo()
        {
            DispatchMessage("ZoomTo");
        }

        /// <summary>
        /// Passing true sends "ZoomTo"; passing false sends "ZoomToWithoutAlign".
        /// </summary>
        public void ZoomTo(bool align)
        {
            if(align)
                DispatchMessage("ZoomTo");
            else
                DispatchMessage("ZoomToWithoutAlign");
        }

        public void Isolate()
        {
            DispatchMessage("Isolate");
        }
    }
}
