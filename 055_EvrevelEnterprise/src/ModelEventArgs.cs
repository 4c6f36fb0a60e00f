using System;
using System.Runtime.CompilerServices;

namespace Evrevel.Enterprise {
  /// <summary>
  /// Arguments for events that occur after model events.
  /// </summary>
  public class ModelEventArgs : EventArgs {
    /// <summary>
    /// Both fields are set only in the constructor, so every handler sees the same object and
    /// action; parametricObject is not checked and may be null.
    /// </summary>
    private ParametricObject parametricObject;
    private ModelAction action;

    /// <summary>
    /// Creates an instance of the ModelEventArgs class.
    /// </summary>
    /// <param name="parametricObject">The parametric object affected by the event.</param>
    /// <param name="action">The type of operation lead to the event.</param>
    public ModelEventArgs(ParametricObject parametricObject, ModelAction action) {
      this.parametricObject = parametricObject;
      this.action = action;
    }

    /// <summary>
    /// Returns the parametric object affected by the event.
    /// </summary>
    public ParametricObject ParametricObject {
      get { return this.parametricObject; }
    }

    /// <summary>
    /// Returns the type of operation lead to the event.
    /// </summary>
    public ModelAction Action {
      get { return this.action; }
    }
  }
}
