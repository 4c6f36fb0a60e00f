/*
 * Represents a named aspect of a product shape. The name, description and definitional flag live
 * in the Attributes map. Its shape representations and owning product definition shape are cached
 * objects, filled by the setters or by LoadValues through ObjectStore. Every read hands the cached
 * object back to ObjectStore.Get.
 */
using Ifc.Base;
using System.Collections.Generic;
using System.Data;
using Ifc.Base.IfcClasses;


namespace Ifc.Base.IfcClasses
{
    public class IfcShapeAspect : Instance
    {
	public IfcLabel Name {
        	get{
        		// A null attribute passes through the string cast as null. A stored non-string
        		// value throws InvalidCastException.
        		return (IfcLabel) (string) this.Attributes["Name"];
        	}
        	set{
        	    this.SetAttribute<string>("Name", (string)value);
        	}
        }
	public IfcText Description {
        	get{
        		return (IfcText) (string) this.Attributes["Description"];
        	}
        	set{
        	    this.SetAttribute<string>("Description", (string)value);
        	}
        }
	public bool? ProductDefinitional {
        	get{
        		// Returns null when the attribute holds null, so callers have to handle an unknown
        		// flag.
        		return (bool?) this.Attributes["ProductDefinitional"];
        	}
        	set{
        	    this.SetAttribute<bool?>("ProductDefinitional", value);
        	}
        }

		/// <summary>
		/// Null means no aggregate was set or loaded, and the getter then skips ObjectStore.
		/// </summary>
		private Aggregate<IfcShapeModel> aggShapeRepresentations;
		public Aggregate<IfcShapeModel> ShapeRepresentations {
			get
			{
				if (aggShapeRepresentations == null) { return null; }
				return ObjectStore.Get<Aggregate<IfcShapeModel>>((IInstance)aggShapeRepresentations);
			}
			set{
			    int id = (int)ObjectStore.SetAggregateAttribute<IfcShapeModel>(this, "ShapeRepresentations", (IEnumerable<IfcShapeModel>)value);
			    aggShapeRepresentations = value;
			}
		}

		private IfcProductDefinitionShape refPartOfProductDefinitionShape;
		public IfcProductDefinitionShape PartOfProductDefinitionShape {
			get
			{
				if (refPartOfProductDefinitionShape == null) { return null; }
				return ObjectStore.Get<IfcProductDefinitionShape>((IInstance)refPartOfProductDefinitionShape);
			}
			set{
			    int id = (int)ObjectStore.SetInstanceAttribute<IfcProductDefinitionShape>(this, "PartOfProductDefinitionShape", (IfcProductDefinitionShape)value);
			    refPartOfProductDefinitionShape = value;
			}
		}

		/// <summary>
		/// Each non-null column id is looked up in ObjectStore and cached; a null column keeps the
		/// previous value. The id passes through int before widening back to long, so it has to fit
		/// in int.
		/// </summary>
		protected override void LoadValues(DataRow row)
    	{
	        long? ShapeRepresentationsId = row.Field<long?>("ShapeRepresentations");
	        if (ShapeRepresentationsId.HasValue)
	        {
	            aggShapeRepresentations = ObjectStore.Get<Aggregate<IfcShapeModel>>((long)(int)ShapeRepresentationsId.Value, false);
	        }
	        long? PartOfProductDefinitionShapeId = row.Field<long?>("PartOfProductDefinitionShape");
	        if (PartOfProductDefinitionShapeId.HasValue)
	        {
	            refPartOfProductDefinitionShape = ObjectStore.Get<IfcProductDefinitionShape>((long)(int)PartOfProductDefinitionShapeId.Value, false);
	        }
    	}
    }
}
