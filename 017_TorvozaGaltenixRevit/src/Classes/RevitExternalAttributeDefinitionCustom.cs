/*
 * Supplies computed identity attributes for element types: the type name, which can be written,
 * and the family, category and combined family-and-type names, which are read-only. Each one casts
 * the incoming object to ElementType, so callers must pass element types.
 */
using System;
using System.Runtime.Remoting.Messaging;
using Autodesk.Revit.DB;
using Torvoza.Galtenix.Addins.Classes;

namespace Torvoza.Galtenix.Revit.Classes
{
	class FamilySymbolNameAttributeDefinition : AbstractCustomAttributeDefinition
	{
		public FamilySymbolNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_NAME", "Type Name", "Identity", false)
		{
			LabelDescription = "Name of the type";
		}

		public override object GetValueFrom(object fromObject)
		{
		    var elementType = (ElementType)fromObject;
		    return elementType.Name;
		}

		/// <summary>
		/// A null value renames the type to an empty string, and Revit's rejection of an invalid
		/// name comes out as a FormatException.
		/// </summary>
		public override bool SetValueTo(object toObject, object value)
		{
		    var elementType = (ElementType)toObject;
            var requestedName = value == null ? string.Empty : value.ToString();

            try {
                elementType.Name = requestedName;
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex) {
                throw new FormatException("Type name may not contain non-prinable and special characters like ? :", ex);
            }

            // Reports success only if the type reads back with exactly the requested name.
            return elementType.Name == requestedName;
		}
	}

	class FamilySymbolFamilyNameAttributeDefinition : AbstractCustomAttributeDefinition
	{
		public FamilySymbolFamilyNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILY_NAME", "Family Name", "Identity", true)
		{
			LabelDescription = "Name of the family for the type";
		}

		public override object GetValueFrom(object fromObject)
		{
			ElementType elementType = (ElementType)fromObject;
            // Read from the family name parameter, the same source the labels use.
            return elementType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString();
		}

        public override bool SetValueTo(object toObject, object value)
        {
			// Read-only definitions throw here instead of returning false, so writing to one is an
			// error rather than a reported failure.
			throw new NotSupportedException("Family name is read-only.");
        }
	}

	class FamilySymbolAndTypeNameAttributeDefinition : AbstractCustomAttributeDefinition
	{
		public FamilySymbolAndTypeNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME", "Family and Type (FamilyName - TypeName)", "Identity", true)
		{
			LabelDescription = "Concatination of family and type name. Format: 'FamilyName - TypeName'";
		}

		public override object GetValueFrom(object fromObject)
		{
			ElementType elementType = (ElementType)fromObject;
            // Family "Desk" with type "1200" gives "Desk - 1200".
            return "{0} - {1}".FormatWith(elementType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString(), elementType.Name);
		}

        public override bool SetValueTo(object toObject, object value)
        {
			throw new NotSupportedException("Family and type name is read-only.");
        }
	}

	class FamilySymbolAndTypeNameAttributeDefinition2 : AbstractCustomAttributeDefinition
	{
		public FamilySymbolAndTypeNameAttributeDefinition2(Document doc)
            : base("REVIT_FAMILYSYMBOL_FAMILYSYMBOL_AND_TYPE_NAME2", "Family and Type (FamilyName: TypeName)", "Identity", true)
		{
			LabelDescription = "Concatination of family and type name. Same format as Revit: 'FamilyName: TypeName'";
		}

		public override object GetValueFrom(object fromObject)
		{
			ElementType elementType = (ElementType)fromObject;
            // Uses the same parts as the dash form, joined with a colon instead: "Desk: 1200".
            return "{0}: {1}".FormatWith(elementType.get_Parameter(BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM).AsString(), elementType.Name);
		}

        public override bool SetValueTo(object toObject, object value)
        {
			throw new NotSupportedException("Family and type name is read-only.");
        }
	}

	class FamilySymbolCategoryNameAttributeDefinition : AbstractCustomAttributeDefinition
	{
		public FamilySymbolCategoryNameAttributeDefinition(Document doc)
            : base("REVIT_FAMILYSYMBOL_CATEGORY_NAME", "Category Name", "Identity", true)
		{
			LabelDescription = "Name of category for the family of the type";
		}

		public override object GetValueFrom(object fromObject)
		{
			ElementType elementType = (ElementType)fromObject;
            // The category comes from the type itself, for example "Furniture".
            return elementType.Category.Name;
		}

        public override bool SetValueTo(object toObject, object value)
        {
			throw new NotSupportedException("Category name is read-only.");
        }
	}
}
