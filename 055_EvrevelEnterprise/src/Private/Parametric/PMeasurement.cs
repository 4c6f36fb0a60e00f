/*
 * Wraps a native measurement object. Visibility and camera actions are sent as named messages
 * through DispatchMessage, while Name and Length are read from named attributes looked up on each
 * access. Unlike the viewpoint wrapper, a missing attribute is tolerated and produces a default
 * instead of an exception.
 */
namespace Evrevel.Enterprise.Private.Parametric
{
    internal class PMeasurement : EnterpriseParametricObject, Measurement
    {
        public PMeasurement(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id)
        { }

        #region Messages

        public void Show()
        {
            DispatchMessage("Show");
        }

        public void Hide()
        {
            DispatchMessage("Hide");
        }

        #endregion

        #region Attributes

        public string Name
        {
            get
            {
                StringAttribute strAttr = (StringAttribute)GetAttribute("Name");
                // A missing Name attribute reads as an empty string, and the setter then does
                // nothing.
                if (strAttr == null) return string.Empty;

                return strAttr.GetValue();
            }

            set
            {
                StringAttribute strAttr = (StringAttribute)GetAttribute("Name");
                if (strAttr != null)
                    strAttr.SetValue(value);
            }
        }

        public float Length
        {
            get
            {
                FloatAttribute floatAttr = (FloatAttribute)GetAttribute("Length");
                // A missing Length attribute reads as NaN, not 0. Callers must test it with
                // float.IsNaN, because NaN == NaN is false.
                if (floatAttr == null) return float.NaN;

                return floatAttr.GetValue();
            }
        }

        #endregion

        #region Measurement Members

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
        /// ZoomTo(true) sends the same message as the parameterless ZoomTo, while false switches to
        /// the ZoomToWithoutAlign message.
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

        #endregion
    }
}
