/*
 * Core wrapper for a native parametric object, identified by the instance and id held in
 * BaseObject. Every call goes to the native layer and nothing is cached: Parent, Children,
 * Attributes and GetAttribute build new wrappers through the factories on each access.
 * DispatchMessage sends a named command with an optional string parameter, which subclasses use
 * for actions and to request attribute updates. Children are walked recursively to collect
 * descendants by interface, and children are added or removed by id.
 */
using System;
using System.Collections.Generic;
using Evrevel.Enterprise.Ifc;
using Evrevel.Enterprise.Math;

namespace Evrevel.Enterprise.Private.Parametric
{
	class EnterpriseParametricObject : BaseObject, ParametricObject
	{
		public EnterpriseParametricObject(EnterpriseInstance enterpriseInstance, int id) : base(enterpriseInstance, id)
		{
		}

		internal void DispatchMessage(string message)
		{
			DispatchMessage(message, "");
		}
		internal void DispatchMessage(string message, string parameter)
		{
			Native.Enterprise_ParametricObject_CallMethod(enterpriseInstance.VerifiedPtr, id, message, parameter);
		}

		public ParametricObject Parent
		{
			get
			{
				return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_ParametricObject_GetParent(enterpriseInstance.VerifiedPtr, id));
			}
		}
		public ParametricObject[] Children
		{
			get
			{
				ParametricObjectTableAttribute tableAttribute = (ParametricObjectTableAttribute)(GetAttribute("Children"));
				if (tableAttribute == null)
				{
					return new ParametricObject[0];
				}
				return tableAttribute.GetValue();
			}
		}
		/// <summary>
		/// Fetches the count, then each attribute by index from 0 to count-1; a count of 0 gives an
		/// empty array.
		/// </summary>
		public ParametricAttribute[] Attributes
		{
			get
			{
				ParametricAttribute[] attributes = new ParametricAttribute[Native.Enterprise_ParametricObject_GetAttributeCount(enterpriseInstance.VerifiedPtr, id)];
				for (int i = 0; i < attributes.Length; i++)
				{
					attributes[i] = EnterpriseParametricAttributeFactory.CreateParametricAttribute(enterpriseInstance, Native.Enterprise_ParametricObject_GetAttribute(enterpriseInstance.VerifiedPtr, id, i));
				}
				return attributes;
			}
		}
		/// <summary>
		/// Generic OEGPlantItemObject instances report their OCTAG::Type attribute instead, and
		/// fall back to the class name when that attribute is absent.
		/// </summary>
		public string GetTypeName()
		{
			string type = Native.Enterprise_ParametricObject_ClassName(enterpriseInstance.VerifiedPtr, id);
			if (type != null && type.Equals("OEGPlantItemObject"))
			{
				StringAttribute typeAttribute = (StringAttribute)(GetAttribute("OCTAG::Type"));
				if (typeAttribute == null)
				{
					return type;
				}
				return typeAttribute.GetValue();
			}
			return type;
		}
		public ParametricAttribute GetAttribute(string name)
		{
			return EnterpriseParametricAttributeFactory.CreateParametricAttribute(enterpriseInstance, Native.Enterprise_ParametricObject_Get(enterpriseInstance.VerifiedPtr, id, name));
		}

		/// <summary>
		/// Depth-first and pre-order: a matching child is added before its own descendants, so a
		/// parent comes before its children in the results. Matches are appended to the caller's
		/// list.
		/// </summary>
		internal void GetChildrenByType(string typeName, List<ParametricObject> objects)
		{
			foreach (ParametricObject parametricObject in Children)
			{
				EnterpriseParametricObject child = (EnterpriseParametricObject)(parametricObject);
				if (child.GetType().GetInterface(typeName) != null)
				{
					objects.Add(child);
				}
				child.GetChildrenByType(typeName, objects);
			}
		}

		internal void GetChildrenByType<T>(List<T> objects)
		{
			foreach (ParametricObject parametricObject in Children)
			{
				// Matches an interface whose full name equals typeof(T).ToString(), then casts the
				// matching object to T.
				if (parametricObject.GetType().GetInterface(typeof(T).ToString()) != null)
				{
					objects.Add((T)(parametricObject));
				}
				((EnterpriseParametricObject)(parametricObject)).GetChildrenByType<T>(objects);
			}
		}

		/// <summary>
		/// The child must be an EnterpriseParametricObject, since only its id is passed; any other
		/// ParametricObject throws InvalidCastException.
		/// </summary>
		public void AddChild(ParametricObject child)
		{
			Native.Enterprise_ParametricObject_AddChild(enterpriseInstance.VerifiedPtr, id, ((EnterpriseParametricObject)child).id);
		}
		/// <summary>
		/// The index is cast to uint, so a negative index becomes a large unsigned value.
		/// </summary>
		public void InsertChild(int index, ParametricObject child)
		{
			Native.Enterprise_ParametricObject_InsertChild(enterpriseInstance.VerifiedPtr, id, ((EnterpriseParametricObject)child).id, (uint)index);
		}
		public void RemoveChild(ParametricObject child)
		{
			Native.Enterprise_ParametricObject_RemoveChild(enterpriseInstance.VerifiedPtr, id, ((EnterpriseParametricObject)child).id);
		}

		/// <summary>
		/// Creates the attribute natively, then looks it up by name to return its wrapper.
		/// </summary>
		internal ParametricAttribute BuildInstanceAttribute(EnterpriseParametricAttributeType attributeType, string attributeName)
		{
			Native.Enterprise_ParametricObject_BuildInstanceAttribute(enterpriseInstance.VerifiedPtr, id, (int)attributeType, attributeName);
			return GetAttribute(attributeName);
		}
	}
}
