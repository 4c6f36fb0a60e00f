/*
 * Wraps one native model instance as a Model that holds the ids of a scene root and a viewpoint
 * root. Queries go to the native layer with those ids, and the object ids that come back become
 * managed objects through EnterpriseParametricObjectFactory. The constructor registers managed
 * selection callbacks with the native instance; they raise BeforeSelect, whose Cancel flag goes
 * back to native code, and AfterSelect. Type searches walk the object tree from one of the two
 * roots, using the viewpoint root for BindableObject types. Disposing releases the managed
 * instance and closes the native one once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseExecutionContext : BaseObject, Model, IDisposable
	{
		/// <summary>
		/// BeforeSelectHandler returns 1 when a subscriber set Cancel and 0 otherwise.
		/// </summary>
		internal delegate int BeforeSelectCallback(int objectId, IntPtr data);
		internal delegate void AfterSelectCallback(int objectId, IntPtr data);

		/// <summary>
		/// Native ids of the scene model root and the viewpoint model root. The base id is fixed at
		/// -1, so calls here go through these ids instead.
		/// </summary>
		private int root_model_id;
		private int viewpoint_model_id;
		private bool disposed = false;
		/// <summary>
		/// The callback delegates are held in fields so they stay reachable while native code may
		/// call them. A delegate created inline in the registration call could be garbage collected
		/// while native code still holds its pointer.
		/// </summary>
		private BeforeSelectCallback beforeSelectHandler;
		private AfterSelectCallback afterSelectHandler;
		/// <summary>
		/// Built once in the constructor, so every call returns the same objects.
		/// </summary>
		private ModelRenderContext _solid;
		private ModelRenderContext _wired;
		private ModelRenderContext _meshed;
		private NavigationMode _navigationMode;
		
		// -------------------- CTORS -------------------- //

		public EnterpriseExecutionContext(EnterpriseInstance enterpriseInstance, int root_model_id, int viewpoint_model_id) : base(enterpriseInstance, -1)
		{
			this.root_model_id = root_model_id;
			this.viewpoint_model_id = viewpoint_model_id;
			beforeSelectHandler = new BeforeSelectCallback(BeforeSelectHandler);
			afterSelectHandler = new AfterSelectCallback(AfterSelectHandler);
			// Registration passes a zero pointer as user data, and the handlers ignore their data
			// argument.
			Native.Enterprise_SetBeforeSelectHandler(enterpriseInstance.VerifiedPtr, beforeSelectHandler, (IntPtr) 0);
			Native.Enterprise_SetAfterSelectHandler(enterpriseInstance.VerifiedPtr, afterSelectHandler, (IntPtr) 0);
			_solid = new PSolidModelRenderContext(this);
			_wired = new PWiredModelRenderContext(this);
			_meshed = new PMeshedModelRenderContext(this);	
			_navigationMode = new PNavigationMode(this, enterpriseInstance);
		}
		
		#region "IDisposable support"

		public void Dispose()
		{
			Dispose(true);
		}
		
		/// <summary>
		/// The disposed flag makes a second call do nothing. The native pointer is read before the
		/// managed instance is disposed, and that saved value is then used to close the native
		/// instance.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!disposed)
			{
				IntPtr ptr = enterpriseInstance.VerifiedPtr;
				enterpriseInstance.Dispose();
				Native.Enterprise_Close(ptr);
				disposed = true;
			}
		}
		#endregion

		private event ModelCancelEventHandler beforeSelect = null;
		
		/// <summary>
		/// Event args start with Cancel false, so with no subscribers 0 is returned. The action is
		/// always reported as Unknown.
		/// </summary>
		private int BeforeSelectHandler(int objectId, IntPtr data)
		{
			ModelCancelEventArgs e = new ModelCancelEventArgs(EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objectId), false, ModelAction.Unknown);
			if (beforeSelect != null)
			{
				beforeSelect(this, e);
			}
			return e.Cancel ? 1 : 0;
		}
		
		private event ModelEventHandler afterSelect = null;

		private void AfterSelectHandler(int objectId, IntPtr data)
		{
			ModelEventArgs e = new ModelEventArgs(EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, objectId), ModelAction.Unknown);
			if (afterSelect != null)
			{
				afterSelect(this, e);
			}
		}

		// -------------------- Model -------------------- //

		public ParametricObject GetRootObject()
		{
			return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Model_GetRoot(enterpriseInstance.VerifiedPtr, root_model_id));
		}
		
		/// <summary>
		/// Returns the first entry of the root's SelectedObjects table. It gives null when the
		/// table is empty or the entry is not a SelectableObject; any further selected objects are
		/// ignored.
		/// </summary>
		public SelectableObject GetSelectedObject()
		{
			ParametricObjectTableAttribute ParametricObjectTable = (ParametricObjectTableAttribute) GetRootObject().GetAttribute("SelectedObjects");
			if (ParametricObjectTable.Length == 0)
			{
				return null;
			}
			return ParametricObjectTable.GetValue()[0] as SelectableObject;
		}

		/// <summary>
		/// Returns null when the BoundObject value is not a BindableObject.
		/// </summary>
		public BindableObject GetBoundObject()
		{
			ParametricObjectAttribute ParametricObject = (ParametricObjectAttribute) GetRootObject().GetAttribute("BoundObject");
			return ParametricObject.GetValue() as BindableObject;
		}

		public Navigation GetNavigationObject()
		{
			return (Navigation) EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Model_GetNavigation(enterpriseInstance.VerifiedPtr, root_model_id));
		}

		public RenderSettings GetRenderSettingsObject()
		{
			return (RenderSettings) EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Model_GetRenderSettings(enterpriseInstance.VerifiedPtr, root_model_id));
		}

		/// <summary>
		/// Only the short type name is used. For example "Evrevel.Enterprise.Parametric.Viewpoint"
		/// becomes "Viewpoint", which then picks up its default mapper.
		/// </summary>
		public T CreateParametricObject<T>()
		{
			string name = typeof(T).ToString();
			// With no dot, LastIndexOf gives -1, so the whole name is used.
			string typename = name.Substring(name.LastIndexOf('.') + 1);
			// Casting through object lets a ParametricObject become T. It throws
			// InvalidCastException if the created object does not implement T, and a null result
			// passes through as null.
			return (T) (object) CreateParametricObject(typename);
		}

		/// <summary>
		/// A null typeName returns null. Types with a default mapper are created through the mapper
		/// entry point and all others without one; either way the factory wraps the returned id.
		/// </summary>
		public ParametricObject CreateParametricObject(string typeName)
		{
			if (typeName == null)
			{
				return null;
			}

			string mapperName = GetDefaultMapperName(typeName);
			int id = -1;
			if (mapperName == null)
			{
				id = Native.Enterprise_Model_CreateParametricObject(enterpriseInstance.VerifiedPtr, root_model_id, typeName);
			}
			else
			{
				id = Native.Enterprise_Model_CreateParametricObjectWithMapper(enterpriseInstance.VerifiedPtr, root_model_id, typeName, mapperName);
			}
			return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, id);
		}

		/// <summary>
		/// Matching is exact and case-sensitive, so "viewpoint" gets no mapper; any type outside
		/// the three listed gets null.
		/// </summary>
		private static string GetDefaultMapperName(String typeName)
		{
			string mapperName = null;
			if (typeName == "Viewpoint")
			{
				mapperName = "ViewpointMapper";
			}
			else if (typeName == "OrthoViewpoint")
			{
				mapperName = "OrthoViewpointMapper";
			}
			else if (typeName == "ClipPlane")
			{
				mapperName = "ClipPlaneMapper";
			}
			return mapperName;
		}

		public ParametricObject GetNamedObject(string name)
		{
			return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Model_GetDef(enterpriseInstance.VerifiedPtr, root_model_id, name));
		}

		public void UpdateNamedObject(string name, ParametricObject parametricObject)
		{
			// The object must be an EnterpriseParametricObject, or the cast throws.
			Native.Enterprise_Model_AddDef(enterpriseInstance.VerifiedPtr, root_model_id, name, ((EnterpriseParametricObject) parametricObject).Id);
		}

		public void RemoveNamedObject(string name)
		{
			Native.Enterprise_Model_RemoveDef(enterpriseInstance.VerifiedPtr, root_model_id, name);
		}

		/// <summary>
		/// Recursive step: adds the object if its runtime type implements an interface with this
		/// name, then lets the object add matching descendants to the same list.
		/// </summary>
		private void GetObjectsByType(string typeName, ParametricObject parametricObject, List<ParametricObject> objects)
		{
			if (parametricObject.GetType().GetInterface(typeName) != null)
			{
				objects.Add(parametricObject);
			}
			((EnterpriseParametricObject) parametricObject).GetChildrenByType(typeName, objects);
		}

		/// <summary>
		/// Type.GetType with an unqualified name searches only the calling assembly and mscorlib.
		/// The name is tried as given, then under each of the three namespaces in order, stopping
		/// at the first hit. For example, "IfcBuildingStorey" misses as given and under Parametric,
		/// and resolves under Ifc. An unresolved name yields an empty array.
		/// </summary>
		public ParametricObject[] GetObjectsByType(string typeName)
		{
			List<ParametricObject> objects = new List<ParametricObject>();
			Type type = System.Type.GetType(typeName);
			if (type == null) // if not fully qualified try some namespaces
			{
				String[] namespaceTryout = new String[] { "Evrevel.Enterprise.Parametric", "Evrevel.Enterprise.Ifc", "Evrevel.Enterprise.ISO15926" };
				foreach (string ns in namespaceTryout)
				{
					type = System.Type.GetType(string.Format("{0}.{1}", ns, typeName));
					if (type != null)
					{
						break;
					}
				}
			}
			if (type == null)
			{
				return objects.ToArray();
			}
			ParametricObject root;
			// Types implementing BindableObject are searched under the viewpoint model root; all
			// others are searched under the scene root.
			if (type.GetInterface(typeof(BindableObject).ToString()) != null)
			{
				root = EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Model_GetRoot(enterpriseInstance.VerifiedPtr, viewpoint_model_id));
			}
			else
			{
				root = GetRootObject();
			}
			GetObjectsByType(typeName, root, objects);
			return objects.ToArray();
		}

		private void GetObjectsByType<T>(ParametricObject parametricObject, List<T> objects)
		{
			// A null object ends the branch; this also covers a null root from
			// GetObjectsByType<T>.
			if (parametricObject == null)
			{
				return;
			}
			if (parametricObject.GetType().GetInterface(typeof(T).ToString()) != null)
			{
				objects.Add((T) (object) parametricObject);
			}
			((EnterpriseParametricObject) parametricObject).GetChildrenByType<T>(objects);
		}

		public T[] GetObjectsByType<T>()
		{
			List<T> objects = new List<T>();
			ParametricObject root;
			// Same root choice as the string overload, decided from T directly with no name
			// lookup.
			if (typeof(T).GetInterface(typeof(BindableObject).ToString()) != null)
			{
				root = EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Model_GetRoot(enterpriseInstance.VerifiedPtr, viewpoint_model_id));
			}
			else
			{
				root = GetRootObject();
			}
			GetObjectsByType(root, objects);
			return objects.ToArray();
		}

		public Project[] GetProjects()
		{
			return GetObjectsByType<StreamingProject>();
		}
		
		public ParametricObject GetObjectAtPoint(Point point)
		{
			return EnterpriseParametricObjectFactory.CreateParametricObject(enterpriseInstance, Native.Enterprise_Model_GetObjectAtPoint(enterpriseInstance.VerifiedPtr, root_model_id, point.X, point.Y));
		}

		/// <summary>
		/// Returns null for an empty guid, no visible match, or a match with no screen extents.
		/// Every match is checked, so if several visible products share the guid the last one wins.
		/// The center is truncated by the int cast, so (120.8, 45.2) becomes Point(120, 45).
		/// </summary>
		public Point? GetObjectCenterInScreenCoordinates(String guid)
		{
			Point? center = null;
			if (!String.IsNullOrEmpty(guid))
			{
				Evrevel.Enterprise.Ifc.IfcProduct[] objects = GetObjectsByType<Evrevel.Enterprise.Ifc.IfcProduct>();
				for (int i = 0; i < objects.Length; i++)
				{
					if (objects[i].Solid().Hidden == false && objects[i].Guid == guid)
					{
						Math.AABB box = objects[i].ExtentsInScreenXY;
						if (box != null)
						{
							center = new Point((int)box.Center[0], (int)box.Center[1]);
						}
					}
				}
			}
			return center;
		}
		
		// -------------------- Events -------------------- //

		public event ModelCancelEventHandler BeforeSelect
		{
			add
			{
				beforeSelect += value;
			}
			remove
			{
				beforeSelect -= value;
			}
		}

		public event ModelEventHandler AfterSelect
		{
			add
			{
				afterSelect += value;
			}
			remove
			{
				afterSelect -= value;
			}
		}

		// -------------------- ModelRenderContext -------------------- //

		public ModelRenderContext Solid()
		{
			return _solid;
		}
		
		public ModelRenderContext Wired()
		{
			return _wired;
		}
		
		public ModelRenderContext Meshed()
		{
			return _meshed;
		}

		public NavigationMode NavigationMode()
		{
			return _navigationMode;
		}

		public void ZoomTo(ParametricObject[] target)
		{
			ZoomTo(target, false);
		}

		/// <summary>
		/// A null or empty target returns without touching the native container. Targets that are
		/// not BaseObject are skipped. The container is filled between the begin and end update
		/// calls, and then the zoom runs on the whole group.
		/// </summary>
		public void ZoomTo(ParametricObject[] target, Boolean align)
		{
			if (target == null || target.Length == 0)
			{
				return;
			}
			Native.EABeginUpdateContainer(enterpriseInstance.VerifiedPtr);
			foreach (ParametricObject parametricObject in target)
			{
				BaseObject baseObject = parametricObject as BaseObject;
				if (baseObject != null)
				{
					Native.EAAddParametricObjectToContainer(enterpriseInstance.VerifiedPtr, baseObject.Id);
				}
			}
			Native.EAEndUpdateContainer(enterpriseInstance.VerifiedPtr);
			Native.EAZoomToGroupOfObjects(enterpriseInstance.VerifiedPtr, align);
		}
	}
}
