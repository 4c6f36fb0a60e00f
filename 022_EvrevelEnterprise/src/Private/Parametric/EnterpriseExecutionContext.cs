/*
 * Wraps one native model instance for the managed API. Most queries pass the instance's verified
 * pointer and a stored model id to a native call, then turn the returned integer id into a managed
 * object through the parametric object factory. Two model ids are kept: the root id serves general
 * queries, creation and named objects, while the viewpoint id gives the search root for types that
 * implement BindableObject. Render contexts, navigation mode and the 2D projection builder are
 * built once in the constructor and handed out by accessors. Disposal disposes the managed
 * instance, then closes the native one, once only.
 */
using System;
using System.Collections.Generic;
using Evrevel.Enterprise.Math;
using System.Drawing;

namespace Evrevel.Enterprise.Private.Parametric
{
	internal class EnterpriseExecutionContext : BaseObject, Model, IDisposable
	{
		#region Private data

		/// <summary>
		/// Model id used for root lookup, object creation, named-object definitions, hit tests and
		/// type searches of non-bindable types.
		/// </summary>
		private int _rootModelId;
		/// <summary>
		/// Model id whose root is the search start when the requested type implements
		/// BindableObject.
		/// </summary>
		private int _viewpointModelId;

		/// <summary>
		/// Set after the first disposal so later Dispose calls skip the native close.
		/// </summary>
		private bool _disposed = false;

		#region Render contexts

		private ModelRenderContext _solid;
		private ModelRenderContext _wired;
		private ModelRenderContext _meshed;

		#endregion

		#region Navigation

		private NavigationMode _navigationMode;

		#endregion

		private ProjectionBuilder2D _projectionBuilder2D;

		#endregion//Private data

		/// <summary>
		/// Each helper object receives this context at construction, and the accessors below return
		/// these same instances for the context's lifetime.
		/// </summary>
		public EnterpriseExecutionContext( EnterpriseInstance enterpriseInstance, int rootModelId, int viewpointModelId )
			: base( enterpriseInstance, -1 )
		{
			_rootModelId = rootModelId;
			_viewpointModelId = viewpointModelId;

			_solid = new PSolidModelRenderContext( this );
			_wired = new PWiredModelRenderContext( this );
			_meshed = new PMeshedModelRenderContext( this );

			_navigationMode = new PNavigationMode( this, enterpriseInstance );

			_projectionBuilder2D = new PProjectionBuilder2D( this );
		}

		#region Destructors

		/// <summary>
		/// Public entry point; calling it again does nothing because the core path checks the
		/// disposed flag.
		/// </summary>
		public void Dispose()
		{
			Dispose( true );
		}

		private void Dispose( bool disposing )
		{
			if( !_disposed )
			{
				// The pointer is read before the managed instance is disposed so it can still be
				// passed to the native close afterwards.
				IntPtr enterprisePtr = enterpriseInstance.VerifiedPtr;
				enterpriseInstance.Dispose();

				Native.Enterprise_Close( enterprisePtr );

				_disposed = true;
			}
		}

		#endregion

		#region Public methods

		public ParametricObject GetRootObject()
		{
			return EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, Native.Enterprise_Model_GetRoot( enterpriseInstance.VerifiedPtr, _rootModelId ) );
		}

		public SelectableObject GetSelectedObject()
		{
			// Reads the root's SelectedObjects table attribute; an empty table gives null,
			// otherwise only the first entry is used.
			ParametricObjectTableAttribute selectedObjectsAttr = (ParametricObjectTableAttribute)GetRootObject().GetAttribute( "SelectedObjects" );
			if( selectedObjectsAttr.Length == 0 )
			{
				return null;
			}
			// Yields null as well when the first entry does not implement SelectableObject.
			return selectedObjectsAttr.GetValue()[ 0 ] as SelectableObject;
		}

		public BindableObject GetBoundObject()
		{
			ParametricObjectAttribute boundObjectAttr = (ParametricObjectAttribute)GetRootObject().GetAttribute( "BoundObject" );
			// Returns null when the BoundObject value does not implement BindableObject.
			return boundObjectAttr.GetValue() as BindableObject;
		}

		public Navigation GetNavigationObject()
		{
			return (Navigation)EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, Native.Enterprise_Model_GetNavigation( enterpriseInstance.VerifiedPtr, _rootModelId ) );
		}

		public RenderSettings GetRenderSettingsObject()
		{
			return (RenderSettings)EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, Native.Enterprise_Model_GetRenderSettings( enterpriseInstance.VerifiedPtr, _rootModelId ) );
		}

		/// <summary>
		/// Create a new ParametricObject based on it's class implementing a generic interface
		/// </summary>
		/// <typeparam name="T">Class hinting at object's type to create</typeparam>
		/// <returns>A new instance of an ParametricObject in it's default state</returns>
		public T CreateParametricObject<T>()
		{
			// The text after the last dot becomes the native class name, e.g.
			// Evrevel.Enterprise.Parametric.Viewpoint gives Viewpoint; a name with no dot is used
			// whole because LastIndexOf returns -1.
			string s = typeof( T ).ToString();
			string className = s.Substring( s.LastIndexOf( '.' ) + 1 );
			return (T)CreateParametricObject( className );
		}

		public ParametricObject CreateParametricObject( string typeName )
		{
			// A null name returns null with no native call.
			if( typeName == null )
				return null;

			// Viewpoint, OrthoViewpoint and ClipPlane are created together with their default
			// mapper; any other name uses plain creation.
			string mapperName = GetDefaultMapperName( typeName );

			int id = -1;
			if( mapperName == null )
			{
				id = Native.Enterprise_Model_CreateParametricObject( enterpriseInstance.VerifiedPtr, _rootModelId, typeName );
			}
			else
			{
				id = Native.Enterprise_Model_CreateParametricObjectWithMapper( enterpriseInstance.VerifiedPtr, _rootModelId, typeName, mapperName );
			}

			return EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, id );
		}

		/// <summary>
		/// Exact, case-sensitive match on three names; any other name returns null.
		/// </summary>
		private static string GetDefaultMapperName( string typeName )
		{
			string mapperName = null;

			if( typeName == "Viewpoint" )
			{
				mapperName = "ViewpointMapper";
			}
			else if( typeName == "OrthoViewpoint" )
			{
				mapperName = "OrthoViewpointMapper";
			}
			else if( typeName == "ClipPlane" )
			{
				mapperName = "ClipPlaneMapper";
			}

			return mapperName;
		}

		public ParametricObject GetNamedObject( string name )
		{
			return EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, Native.Enterprise_Model_GetDef( enterpriseInstance.VerifiedPtr, _rootModelId, name ) );
		}

		public void UpdateNamedObject( string name, ParametricObject parametricObject )
		{
			// The object must be an EnterpriseParametricObject or the cast throws; its id is
			// registered under the name in the root model.
			Native.Enterprise_Model_AddDef( enterpriseInstance.VerifiedPtr, _rootModelId, name, ( (EnterpriseParametricObject)parametricObject ).Id );
		}

		public void RemoveNamedObject( string name )
		{
			Native.Enterprise_Model_RemoveDef( enterpriseInstance.VerifiedPtr, _rootModelId, name );
		}

		/// <summary>
		/// Get objects hinted by their class implementing a given interface
		/// </summary>
		private void GetObjectsByType( string typeName, ParametricObject parametricObject, List<ParametricObject> objects )
		{
			// Matches interface names ignoring case, and adds the start object before asking it
			// for its matching children.
			if( parametricObject.GetType().GetInterface( typeName, true ) != null )
			{
				objects.Add( parametricObject );
			}

			( (EnterpriseParametricObject)parametricObject ).GetChildrenByType( typeName, objects );
		}

		public ParametricObject[] GetObjectsByType( string typeName )
		{
			List<ParametricObject> objects = new List<ParametricObject>();

			// Resolves the name ignoring case, first as given and then under each of three
			// namespace prefixes in order, stopping at the first hit; e.g. "ifcproduct" not found
			// alone is tried as Evrevel.Enterprise.Parametric.ifcproduct, then
			// Evrevel.Enterprise.Ifc.ifcproduct.
			Type objectType = Type.GetType( typeName, false, true );
			if( objectType == null )
			{
				string[] prefixes = new string[] { "Evrevel.Enterprise.Parametric", "Evrevel.Enterprise.Ifc", "Evrevel.Enterprise.ISO15926" };
				foreach( string prefix in prefixes )
				{
					objectType = Type.GetType( string.Format( "{0}.{1}", prefix, typeName ), false, true );
					if( objectType != null )
						break;
				}
			}

			if( objectType == null )
				return objects.ToArray();

			ParametricObject parametricObject;
			// The resolved type only picks the search root: bindable types start at the viewpoint
			// model's root, all others at the main root. The caller's string is what the recursive
			// search then matches.
			if( objectType.GetInterface( typeof( BindableObject ).ToString(), true ) != null )
			{
				parametricObject = EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, Native.Enterprise_Model_GetRoot( enterpriseInstance.VerifiedPtr, _viewpointModelId ) );
			}
			else
			{
				parametricObject = GetRootObject();
			}

			GetObjectsByType( typeName, parametricObject, objects );
			return objects.ToArray();
		}

		private void GetObjectsByType<T>( ParametricObject parametricObject, List<T> objects )
		{
			// A null start object adds nothing. Unlike the string overload, this match uses T's
			// full name and is case-sensitive.
			if( parametricObject == null )
				return;

			if( parametricObject.GetType().GetInterface( typeof( T ).ToString() ) != null )
			{
				objects.Add( (T)parametricObject );
			}

			( (EnterpriseParametricObject)parametricObject ).GetChildrenByType<T>( objects );
		}

		public T[] GetObjectsByType<T>()
		{
			List<T> objects = new List<T>();

			ParametricObject parametricObject;

			//Use root context's root if BindableObject
			if( typeof( T ).GetInterface( typeof( BindableObject ).ToString() ) != null )
			{
				parametricObject = EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, Native.Enterprise_Model_GetRoot( enterpriseInstance.VerifiedPtr, _viewpointModelId ) );
			}
			else
			{
				parametricObject = GetRootObject();
			}

			this.GetObjectsByType<T>( parametricObject, objects );
			return objects.ToArray();
		}

		public Project[] GetProjects()
		{
			// The StreamingProject array is returned as Project[] through array covariance.
			return GetObjectsByType<StreamingProject>();
		}

		/// <summary>
		/// This function returns the ParametricObject that is at the given point.  If more than one object is present
		/// at the given point, the foremost object is returned (closest to the viewer).  If no object is found null is
		/// returned.
		/// </summary>
		/// <param name="point">Point on the screen to inspect</param>
		/// <returns>The ParametricObject that intersects the ray represented by the given point on the screen</returns>
		public ParametricObject GetObjectAtPoint( Point point )
		{
			return EnterpriseParametricObjectFactory.CreateParametricObject( enterpriseInstance, Native.Enterprise_Model_GetObjectAtPoint( enterpriseInstance.VerifiedPtr, _rootModelId, point.X, point.Y ) );
		}

		public Point? GetObjectCenterInScreenCoordinates( string guid )
		{
			Point? center = null;
			if( !string.IsNullOrEmpty( guid ) )
			{
				// Scans every IfcProduct and skips hidden ones; the loop does not stop at a match,
				// so when several visible products share the guid, the last one with extents sets
				// the result.
				Ifc.IfcProduct[] products = GetObjectsByType<Ifc.IfcProduct>();
				foreach( Ifc.IfcProduct product in products )
				{
					if( !product.Solid().Hidden && product.Guid == guid )
					{
						AABB aabb = product.ExtentsInScreenXY;
						if( aabb != null )
						{
							// The casts truncate toward zero, e.g. a center of (120.7, 45.2)
							// becomes (120, 45).
							center = new Point( (int)aabb.Center[ 0 ], (int)aabb.Center[ 1 ] );
						}
					}
				}
			}
			// Stays null for a null or empty guid, no visible match, or a match without screen
			// extents.
			return center;
		}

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

		public void ZoomTo( ParametricObject[] target )
		{
			// Zooms without alignment.
			ZoomTo( target, false );
		}

		public void ZoomTo( ParametricObject[] target, bool align )
		{
			// A null or empty target returns before any native call.
			if( target == null || target.Length == 0 )
			{
				return;
			}

			// The native container is filled between the begin and end update calls, and the zoom
			// runs only after the end call. Items that are not BaseObject are skipped, so such a
			// target still triggers the zoom with no objects added.
			Native.EABeginUpdateContainer( enterpriseInstance.VerifiedPtr );
			foreach( ParametricObject parametric in target )
			{
				BaseObject baseObject = parametric as BaseObject;
				if( baseObject != null )
				{
					Native.EAAddParametricObjectToContainer( enterpriseInstance.VerifiedPtr, baseObject.Id );
				}
			}
			Native.EAEndUpdateContainer( enterpriseInstance.VerifiedPtr );
			Native.EAZoomToGroupOfObjects( enterpriseInstance.VerifiedPtr, align );
		}

		public ProjectionBuilder2D ProjectionBuilder2D()
		{
			return _projectionBuilder2D;
		}

		#endregion//Public methods
	}
}
