using System;
using Integration.Concepts;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	/// <summary>
	/// An object placed in the model, linked to an item (its type) or an occurrence (the
	/// instance). Its category is the element type the host reports; there are no subcategories.
	/// </summary>
	public class ACObjectItem : ACExternalItem, IHaveCategory
	{
		public ACObjectItem(ACElementInfo obj)
			: this(obj, FromContainer<ReadObjectParameterValues>(), FromContainer<WriteObjectParameterValues>())
		{
		}

		public ACObjectItem(ACElementInfo obj, Func<ICanReadElementParameterValues> reader, Func<ICanWriteParameterValues> writer)
			: base(obj, reader, writer)
		{
		}

		public override string AcTypeName => ElementInfo.TypeName;

		public string Type => ElementInfo.TypeName;

		public bool IsCategorySubCategory => false;

		public string CategoryName => ElementInfo.TypeName;

		public string ParentCategoryName => null;

		public int CategoryId => 0;
	}
}
