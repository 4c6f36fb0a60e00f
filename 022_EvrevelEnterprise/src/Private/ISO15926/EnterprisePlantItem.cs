/*
 * Wraps a native parametric object as a plant item. The tag is read from the object's OCTAG::Tag
 * string attribute, and selection changes are sent as named messages through DispatchMessage with
 * an empty parameter. All state lives on the native side, reached through the inherited instance
 * and id.
 */
using System;
using Evrevel.Enterprise.ISO15926;
using Evrevel.Enterprise.Utility;
using Evrevel.Enterprise.Parametric;
using Evrevel.Enterprise.EventHandling;
using Evrevel.Enterprise.Entity;
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.ISO15926
{
    class EnterprisePlantItem : Parametric.EnterpriseParametricObject, PlantItem
    {
        public EnterprisePlantItem(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }

        #region PlantItem Properties
        public string Tag
        {
            get
            {
                // A null attribute, checked below, yields an empty string; the cast assumes any
                // attribute found under this name is a StringAttribute.
                StringAttribute attr = (StringAttribute)GetAttribute("OCTAG::Tag");

                // Only true for non-attribute plan items since Valve, Actuator, etc.. already have this attribute, this might be a misnomer.
                if (attr == null)
                    return String.Empty;

                return attr.GetValue();
            }
        }

        #endregion

        #region PlantItem Messages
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
        #endregion
    }
}
