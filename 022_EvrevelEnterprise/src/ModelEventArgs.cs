/*
 * Non-cancelable event data that carries a parametric object and a model action. Both are set once
 * in the constructor and exposed only through read-only properties.
 */
using System;

namespace Evrevel.Enterprise
{
	public class ModelEventArgs : EventArgs
	{
		#region Private data
		private ParametricObject parametricObject;
		private ModelAction action;
		#endregion
		#region Public methods
		public ModelEventArgs( ParametricObject parametricObject, ModelAction action ) : base()
		{
			this.parametricObject = parametricObject;
			this.action = action;
		}
		#endregion
		#region Public properties
		public ParametricObject ParametricObject { get { return parametricObject; } }
		public ModelAction Action { get { return action; } }
		#endregion
	}
}
