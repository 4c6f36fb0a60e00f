/*
 * Managed view of a native parametric object. It sends named messages, walks the parent and child
 * hierarchy, and reads or creates attributes, each time calling Native with the instance's
 * verified pointer and this object's id. Ids returned by native calls are turned into wrappers by
 * the object and attribute factories, and this class keeps no fields of its own. Children is built
 * on the Children attribute, and the recursive type searches are built on Children.
 */
using System;
using System.Collections.Generic;
using Evrevel.Enterprise.Parametric;

namespace Evrevel.Enterprise.Private.Parametric
{
    class EnterpriseParametricObject : BaseObject, ParametricObject
    {
        #region Constructor
        public EnterpriseParametricObject(EnterpriseInstance enterpriseInstance, int id)
            : base(enterpriseInstance, id) { }
        #endregion

        #region Messages
        /// <summary>
        /// Sends the message with an empty parameter string; the plant item and viewpoint messages
        /// all go through this overload.
        /// </summary>
        public void DispatchMessage(string message)
        {
            DispatchMessage(message, "");
        }

        public void DispatchMessage(string message, string parameter)
        {
            Native.Enterprise_ParametricObject_CallMethod( enterpriseInstance.VerifiedPtr, id, message, parameter);
        }
        #endregion

        #region Properties
        public ParametricObject Parent
        {
            get
            {
                // Asks native for the parent's id on every read and wraps it through the factory,
                // so nothing is cached.
                int objid = Native.Enterprise_ParametricObject_GetParent(enterpriseInstance.VerifiedPtr, id);
                return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objid);
            }
        }
        public ParametricObject[] Children
        {
            get
            {
                // Children are stored as a table attribute named Children, and the cast assumes
                // that type whenever the attribute exists.
                ParametricObjectTableAttribute attribute = (ParametricObjectTableAttribute)GetAttribute("Children");

                // If the item has no children then just return an empty array.
                if (attribute == null)
                    return new ParametricObject[0];
  
                // Get the children
                return attribute.GetValue();
            }
        }
        public ParametricAttribute[] Attributes
        {
            get
            {
                // Attributes are fetched by index from 0 to count-1, so a count of 0 yields an
                // empty array.
                int count = Native.Enterprise_ParametricObject_GetAttributeCount(enterpriseInstance.VerifiedPtr, id);
                ParametricAttribute[] temp = new ParametricAttribute[count];
                for (int i = 0; i < count; i++)
                {
                    int rawAttribute = Native.Enterprise_ParametricObject_GetAttribute(enterpriseInstance.VerifiedPtr, id, i);
                    temp[i] = EnterpriseParametricAttributeFactory.CreateParametricAttribute(enterpriseInstance, rawAttribute);
                }
                return temp;
            }
        }
        #endregion

        #region Methods
        public string GetTypeName()
        {
            string typeName = Native.Enterprise_ParametricObject_ClassName(enterpriseInstance.VerifiedPtr, id);

            // Exception: This is a generic OEGPlantItemObject, in that case we need to check inside the
            // item to determine if it is a valve, actuator, etc..
            switch (typeName)
            {
                case "OEGPlantItemObject":
                    StringAttribute attr = (StringAttribute)GetAttribute("OCTAG::Type");
                    if (attr == null)
                        return typeName;
                    return attr.GetValue();
            }

            return typeName;
        }
        public ParametricAttribute GetAttribute(string name)
        {
            // Looks the attribute up by name and wraps the native result; callers here treat a
            // null result as a missing attribute.
            int attr = Native.Enterprise_ParametricObject_Get(enterpriseInstance.VerifiedPtr, id, name);
            return EnterpriseParametricAttributeFactory.CreateParametricAttribute( enterpriseInstance, attr);
        }

        /// <summary>
        /// Depth-first, pre-order search of all descendants that matches interface names with case
        /// ignored. Matches are appended to the caller's list, which is not cleared. For example,
        /// children A (with child A1) and B, all matching, are added as A, A1, B. Each child must
        /// be an EnterpriseParametricObject, or the cast throws.
        /// </summary>
        internal void GetChildrenByType(string typeName, List<ParametricObject> objects)
        {
            ParametricObject[] children = Children;
            foreach (ParametricObject obj in children)
            {
                EnterpriseParametricObject epo = (EnterpriseParametricObject)obj;
                if (epo.GetType().GetInterface(typeName, true) != null)
                {
                    objects.Add(epo);
                }
                epo.GetChildrenByType(typeName, objects);
            }
        }
        /// <summary>
        /// Same walk as the string overload, but it matches on typeof(T).ToString(), which is the
        /// full type name, and casts each match to T.
        /// </summary>
        internal void GetChildrenByType<T>(List<T> objects)
        {
            ParametricObject[] children = Children;
            foreach (ParametricObject obj in children)
            {
                if (obj.GetType().GetInterface(typeof(T).ToString(), true) != null)
                {
                    objects.Add((T)obj);
                }
                ((EnterpriseParametricObject)obj).GetChildrenByType<T>(objects);
            }
        }
        public void AddChild(ParametricObject child)
        {
            // The child must be an EnterpriseParametricObject; its native id is read directly from
            // the field.
            Native.Enterprise_ParametricObject_AddChild(enterpriseInstance.VerifiedPtr, id, ((EnterpriseParametricObject)child).id);
        }
        public void InsertChild(int index, ParametricObject child)
        {
            // index must be non-negative, because it is converted to uint for the native call.
            Native.Enterprise_ParametricObject_InsertChild(enterpriseInstance.VerifiedPtr, id, ((EnterpriseParametricObject)child).id, (uint)index);
        }
        public void RemoveChild(ParametricObject child)
        {
            Native.Enterprise_ParametricObject_RemoveChild(enterpriseInstance.VerifiedPtr, id, ((EnterpriseParametricObject)child).id);
        }

        internal ParametricAttribute BuildInstanceAttribute(EnterpriseParametricAttributeType attributeType, string attributeName)
        {
            // Creates the attribute on the native side, then reads it back by name through
            // GetAttribute so the caller receives a wrapper.
            Native.Enterprise_ParametricObject_BuildInstanceAttribute(enterpriseInstance.VerifiedPtr, id, (int)attributeType, attributeName);
            return GetAttribute(attributeName);

        }

        #endregion
    }

}
