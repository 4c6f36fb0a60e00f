using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Integration.Concepts.Model;

namespace Torvoza.Edm.IfcClasses
{
	/// <summary>
	/// Индивидуальный объект, из которого может быть компоновано представление
	/// продукта (элемента).
	/// </summary>
	public abstract class IfcRepresentationItem : EdmInstance, IfcLayeredItem
	{
		#region Атрибуты IFC объекта IfcRepresentationItem
		
		/// <summary>
		/// Ссылка на список ссылок из экземпляров сущности IfcPresentationLayerAssignment.
		/// </summary>
		public EdmAggregate<IfcPresentationLayerAssignment> LayerAssignments
		{
			get
			{
				// An unset inverse reference yields null, not an empty aggregate; callers must
				// check for it.
				if (this.invAggLayerAssignments == null) return null;
				// The field is passed back through the store, which may return it filled on this
				// access.
				return this.ObjectStore.Get<EdmAggregate<IfcPresentationLayerAssignment>>(this.invAggLayerAssignments);
			}
		}
		/// <summary>
		/// Ссылка на список ссылок из экземпляров сущности IfcStyledItem.
		/// </summary>
		public EdmAggregate<IfcStyledItem> StyledByItem
		{
			get
			{
				if (this.invAggStyledByItem == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcStyledItem>>(this.invAggStyledByItem);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcRepresentationItem.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			{
				// A DBNull column becomes a null refId and leaves the field null. Only ids found
				// in the row are registered with the store.
				int? refId = row.Field<int?>("LayerAssignments");
				if (refId.HasValue) this.invAggLayerAssignments = this.ObjectStore.Get<EdmAggregate<IfcPresentationLayerAssignment>>(refId.Value, false);
			}
			{
				int? refId = row.Field<int?>("StyledByItem");
				if (refId.HasValue) this.invAggStyledByItem = this.ObjectStore.Get<EdmAggregate<IfcStyledItem>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcPresentationLayerAssignment> invAggLayerAssignments; // INVERSE
		private EdmAggregate<IfcStyledItem> invAggStyledByItem; // INVERSE
		#endregion
	}
	
	/// <summary>
	/// Геометрический индивидуальный объект трехмерного моделирования, из которого
	/// может быть компоновано представление продукта (элемента).
	/// </summary>
	public abstract class IfcGeometricRepresentationItem : IfcRepresentationItem
	{
		#region Загрузка или локализация значений в класс IfcGeometricRepresentationItem.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			// Adds no columns of its own. It keeps the chain so that IfcRepresentationItem still
			// reads its inverse references.
			base.LoadValues(row);
		}
		
		#endregion
	}
	
	/// <summary>
	/// Кривая типа IfcCurve определяет все кривые, которые получены с помощью геометрического
	/// моделирования. Все их характеристики определяются и находятся в IfcGeometricModelResource,
	/// но они могут быть непосредственно использованы для обобщенного моделирования (см. IfcGeneralModelResource).
	/// </summary>
	/// <remarks>
	/// Кривая всегда корректно ограничена и распространяется, насколько возможно, либо
	/// до Положительной Бесконечности, либо до Отрицательной Бесконечности в обе стороны
	/// (в этом случае термин "кривая" используется в строгом математическом смысле). Поэтому
	/// кривая всегда имеет область существования как по параметру со всеми необходимыми характеристиками,
	/// так и в декартовом пространстве. В пространстве переменных Кривая типа IfcCurve
	/// всегда уникальна, и направление кривой является постоянным. К переменной параметризации
	/// не могут быть применены никакие заранее определенные трансформации, однако параметр
	/// t может быть подвергнут трансформации, создавая эквивалентные кривые. Любая из этих
	/// эквивалентных кривых может быть использована для приложений, где необходима жесткая
	/// параметризация. Так как эти - тоскости, это зависит от приложения, как отслеживать
	/// пересечения и т.д.  Не все кривые ограничены по своей природе. Прямая является неограниченной
	/// кривой. Парабола является ограниченной кривой.  Пусть имеется кривая с_1, область
	/// существования которой задана в интервале (t_1, t_2). Пусть t_3 в этом интервале,
	/// и пусть t_3 находится в интервале (t_1, t_2). Кривая с_2 с областью существования
	/// (t_3, t_4) получается из кривой с_1, если вычисляется функция N(t) и вычисленное
	/// Значение присваивается параметру кривой c_2(t) параметра t. Это эквивалентно тому,
	/// что t равен t' в кривой c_1, посчитанное функцией с параметризацией, P(t)= EVAL(c_1,
	/// t'). Если кривая ограничена, то t_3 может быть больше чем t_4, и) что указывает
	/// на трансформацию изменения знака ориентации кривой. Это эквивалентно над-трансформации
	/// кривой c_1, установкой t'=P(t). Пара (T_X, N) является триплированной кривой с_2
	/// с параметризацией.
	/// </remarks>
	public abstract class IfcCurve : IfcGeometricRepresentationItem, IfcGeometricSetSelect
	{
		#region Загрузка или локализация значений в класс IfcCurve.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	
	/// <summary>
	/// Сущность, являющаяся абстрактным супертипом для всех кривых, которые явно указаны  в геометрической модели представления.
	/// </summary>
	public abstract class IfcBoundedCurve : IfcCurve, IfcCurveOrEdgeCurve
	{
		#region Загрузка или локализация значений в класс IfcBoundedCurve.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	
	/// <summary>
	/// Сущность IfcCompositeCurve является композиционным типом кдасса IfcBoundedCurve,
	/// состоящего из последовательности ограниченных кривых, соответственно подключенных
	/// в «голова-хвост» манере.
	/// </summary>
	public class IfcCompositeCurve : IfcBoundedCurve
	{
		#region Атрибуты IFC объекта IfcCompositeCurve
		
		/// <summary>
		/// selfIntersect
		/// </summary>
		public bool? SelfIntersect { get; private set; }
		/// <summary>
		/// Ссылка на список экземпляров сущности IfcCompositeCurveSegment.
		/// </summary>
		public EdmAggregate<IfcCompositeCurveSegment> Segments
		{
			get
			{
				if (this.aggSegments == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcCompositeCurveSegment>>(this.aggSegments);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcCompositeCurve.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			// Null means the flag was not given in the row; it is not read as false.
			this.SelfIntersect = row.Field<bool?>("SelfIntersect");
			{
				int? refId = row.Field<int?>("Segments");
				// Only the id is recorded while the row loads; the segment list is reached through
				// Segments later.
				if (refId.HasValue) this.aggSegments = this.ObjectStore.Get<EdmAggregate<IfcCompositeCurveSegment>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcCompositeCurveSegment> aggSegments;
		#endregion
	}
	
	/// <summary>
	/// Сущность Ifc2DCompositeCurve является композиционным типом класса IfcBoundedCurve,
	/// состоящего из последовательности ограниченных кривых, соответственно подключенных
	/// в «голова-хвост» манере.
	/// </summary>
	public class Ifc2DCompositeCurve : IfcCompositeCurve
	{
		#region Загрузка или локализация значений в класс Ifc2DCompositeCurve.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	
	/// <summary>
	/// Корневой класс IfcRoot обеспечивает механизм, который включает  ограничения, группы и
	/// свойства как объекты. Класс является абстрактным супертипом всей пространственной
	/// структуры и элементов продукта.
	/// </summary>
	public abstract class IfcRoot : EdmInstance
	{
		#region Атрибуты IFC объекта IfcRoot
		
		/// <summary>
		/// globalId
		/// </summary>
		public IfcGloballyUniqueId GlobalId { get; private set; }
		/// <summary>
		/// name
		/// </summary>
		public IfcLabel Name { get; private set; }
		/// <summary>
		/// description
		/// </summary>
		public IfcText Description { get; private set; }
		/// <summary>
		/// Ссылка на экземпляр сущности IfcOwnerHistory. Доступна только одна ссылка.
		/// </summary>
		public IfcOwnerHistory OwnerHistory
		{
			get
			{
				if (this.refOwnerHistory == null) return null;
				return this.ObjectStore.Get<IfcOwnerHistory>(this.refOwnerHistory);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcRoot.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			// All three are nullable text columns wrapped without checks. The owner history below
			// is resolved by id through the store.
			this.GlobalId = (IfcGloballyUniqueId) row.Field<string>("GlobalId");
			this.Name = (IfcLabel) row.Field<string>("Name");
			this.Description = (IfcText) row.Field<string>("Description");
			{
				int? refId = row.Field<int?>("OwnerHistory");
				if (refId.HasValue) this.refOwnerHistory = this.ObjectStore.Get<IfcOwnerHistory>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private IfcOwnerHistory refOwnerHistory; // Ref
		#endregion
		
		/// <summary>
		/// Дополнительные свойства, загруженные из БД. Не входят в
		/// состав атрибутов IFC-сущности.
		/// </summary>
		private Dictionary<string, IExProperty> properties;
		
		/// <summary>
		/// Возвращает все дополнительные свойства (из нестандартных наборов свойств).
		/// </summary>
		public Dictionary<string, IExProperty> AllExProperties
		{
			get
			{
				// Built on first use and cached for the life of this instance. Later changes in
				// the database are not seen.
				if (this.properties != null) return this.properties;
				
				// Assigned before the query runs. If the query throws, the empty dictionary stays
				// cached, and later reads return it without asking the database again.
				this.properties = new Dictionary<string, IExProperty>();
				
				EdmCommand cmd = EdmCommand.CreateCommand(this.ObjectStore.Query);
				DataTable dt;
				try
				{
					// The id is formatted with the invariant culture so the query argument never
					// carries culture-specific digit grouping.
					dt = cmd.ExecuteQuery(
					  "torvoza_edm", "getAllProperties",
					  this.InstanceId.ToString(
						System.Globalization.CultureInfo.InvariantCulture));
				}
				catch (EdmCommandException cmdEx)
				{
					// This error code is treated as the query schema being absent and gets a
					// clearer message. Every other command error is rethrown unchanged with its
					// stack.
					if (cmdEx.Code == 11268)
					{
						throw new ApplicationException(
						  "Can not get IFC entity properties " +
						  "without 'torvoza_edm' query schema.",
						  cmdEx);
					}
					else
					{
						throw;
					}
				}
				
				foreach (DataRow row in dt.Rows)
				{
					// Group names are trimmed before the comparison with the class name, so padded
					// names still match.
					string groupName = Convert.ToString(row["GroupName"]).Trim();
					string name = Convert.ToString(row["Name"]);
					
					// Properties from the group named like the class in upper case (for example
					// "IFCWALL") are keyed by bare name. Dictionary.Add throws if such a name
					// appears twice.
					if (groupName == this.GetType().Name.ToUpper())
					{
						// The unit columns are read as nullable strings, so a DBNull in any of them
						// gives null.
						properties.Add(name,
						  new ExProperty(row["Value_"],
							row.Field<string>("UnitType"),
							row.Field<string>("UnitName"),
							row.Field<string>("UnitPrefix")));
					}
					else
					{
						// Properties from other groups are keyed "Group.Name", for example
						// "Pset_WallCommon" and "FireRating" give "Pset_WallCommon.FireRating".
						// For a repeated key the first row wins and later ones are skipped.
						string fullName = string.Format("{0}.{1}", groupName, name);
						if (!properties.ContainsKey(fullName))
						{
							properties.Add(fullName,
							  new ExProperty(row["Value_"],
								row.Field<string>("UnitType"),
								row.Field<string>("UnitName"),
								row.Field<string>("UnitPrefix")));
						}
					}
				}
				
				return this.properties;
			}
		}
		
		/// <summary>
		/// Получает значение свойства по его имени.
		/// </summary>
		public ExProperty GetExProperty(string name)
		{
			// Built-in attribute names are matched without regard to case. The property lookup
			// further down uses the name exactly as given.
			string upperName = name.ToUpper();
			
			if (upperName == "NAME")
			{
				return new ExProperty(this.Name.ToString(), null, null, null);
			}
			else if (upperName == "GLOBALID")
			{
				return new ExProperty(this.GlobalId.ToString(), null, null, null);
			}
			else if (upperName == "DESCRIPTION")
			{
				return new ExProperty(this.Description.ToString(), null, null, null);
			}
			else if (upperName == "OBJECTTYPE" && this is IfcObject)
			{
				return new ExProperty(((IfcObject) this).ObjectType.ToString(), null, null, null);
			}
			else if (upperName == "TAG" && this is IfcElement)
			{
				return new ExProperty(((IfcElement) this).Tag.ToString(), null, null, null);
			}
			else if (upperName == "APPLICABLEOCCURRENCE" && this is IfcTypeObject)
			{
				return new ExProperty(((IfcTypeObject) this).ApplicableOccurrence.ToString(), null, null, null);
			}
			else if (upperName == "TAG" && this is IfcTypeProduct)
			{
				return new ExProperty(((IfcTypeProduct) this).Tag.ToString(), null, null, null);
			}
			else
			{
				// The key is case-sensitive here. "fireRating" does not find "FireRating", and a
				// group property must be asked for as "Group.Name".
				IExProperty prop;
				if (this.AllExProperties.TryGetValue(name, out prop))
				{
					return (ExProperty) prop;
				}
				else
				{
					// A missing property returns an ExProperty with a null value, never null
					// itself, so callers can use the result directly.
					return new ExProperty(null, null, null, null);
				}
			}
		}
		
		/// <summary>
		/// Получает значение свойства по его имени в формате bool.
		/// </summary>
		public bool GetExPropertyBoolValue(string name)
		{
			// The first time this runs for a property outside the built-in attributes, it can
			// trigger the database query in AllExProperties.
			ExProperty prop = this.GetExProperty(name);
			if (prop != null && prop.Value != null)
			{
				// A stored bool is returned as is. Any other value counts as true only if its text
				// is "true" in any case, so "1" or "yes" give false.
				if (prop.Value is bool) return (bool) prop.Value;
				else
				{
					return prop.ToString().ToUpper() == "TRUE";
				}
			}
			else
			{
				// A missing property or a null value reads as false, so absence and false cannot
				// be told apart.
				return false;
			}
		}
		
		/// <summary>
		/// Получает значение свойства по его имени в формате строки.
		/// </summary>
		public string GetExPropertyStringValue(string name)
		{
			ExProperty prop = this.GetExProperty(name);
			if (prop != null && prop.Value != null)
			{
				// A missing property or a null value gives an empty string, not null.
				return prop.ToString();
			}
			else
			{
				return string.Empty;
			}
		}
		
		/// <summary>
		/// Определяет существует ли набор свойств с заданным именем.
		/// </summary>
		public bool HasPropertySet(string name)
		{
			var keys = this.AllExProperties.Keys;
			// The dot is appended so that "Pset" does not match keys under "Pset_WallCommon".
			// Bare-name keys from the class's own group have no group prefix and never match.
			string lookFor = name.ToUpper() + ".";
			// The match ignores case on both sides, unlike the exact-key lookup in GetExProperty.
			return keys.Any(key => key.ToUpper().StartsWith(lookFor));
		}
	}
	
	/// <summary>
	/// Класс IfcObjectDefinition - это супертип для IfcObject и IfcTypeObject.
	/// </summary>
	/// <remarks>
	/// В то время, как IfcObject указывает на объект на экземплярном уровне,
	/// IfcTypeObject указывает на объект на уровне типа.
	/// </remarks>
	public abstract class IfcObjectDefinition : IfcRoot
	{
		#region Атрибуты IFC объекта IfcObjectDefinition
		
		/// <summary>
		/// Ссылка на список отношений IfcRelAssigns, которые привязываются к объекту.
		/// </summary>
		public EdmAggregate<IfcRelAssigns> HasAssignments
		{
			get
			{
				if (this.invAggHasAssignments == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelAssigns>>(this.invAggHasAssignments);
			}
		}
		/// <summary>
		/// Ссылка на список отношений декомпозиции (IfcRelDecomposes), где данный объект
		/// выступает в качестве сложного.
		/// </summary>
		public EdmAggregate<IfcRelDecomposes> IsDecomposedBy
		{
			get
			{
				if (this.invAggIsDecomposedBy == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>(this.invAggIsDecomposedBy);
			}
		}
		/// <summary>
		/// Ссылка на экземпляр IfcRelDecomposes, где данный объект выступает в качестве
		/// компонента. Доступно значение после чтения значение.
		/// </summary>
		public EdmAggregate<IfcRelDecomposes> Decomposes
		{
			get
			{
				if (this.invAggDecomposes == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>(this.invAggDecomposes);
			}
		}
		/// <summary>
		/// Ссылка на список IfcRelAssociates, которые привязываются к объекту.
		/// </summary>
		public EdmAggregate<IfcRelAssociates> HasAssociations
		{
			get
			{
				if (this.invAggHasAssociations == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelAssociates>>(this.invAggHasAssociations);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcObjectDefinition.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			// The base runs first so that every level of the hierarchy reads its own columns from
			// the same row.
			base.LoadValues(row);
			{
				int? refId = row.Field<int?>("HasAssignments");
				if (refId.HasValue) this.invAggHasAssignments = this.ObjectStore.Get<EdmAggregate<IfcRelAssigns>>(refId.Value, false);
			}
			{
				int? refId = row.Field<int?>("IsDecomposedBy");
				if (refId.HasValue) this.invAggIsDecomposedBy = this.ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>(refId.Value, false);
			}
			{
				int? refId = row.Field<int?>("Decomposes");
				// INVERSE
				if (refId.HasValue) this.invAggDecomposes = this.ObjectStore.Get<EdmAggregate<IfcRelDecomposes>>(refId.Value, false);
			}
			{
				int? refId = row.Field<int?>("HasAssociations");
				if (refId.HasValue) this.invAggHasAssociations = this.ObjectStore.Get<EdmAggregate<IfcRelAssociates>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcRelAssigns> invAggHasAssignments; // INVERSE
		private EdmAggregate<IfcRelDecomposes> invAggIsDecomposedBy; // INVERSE
		private EdmAggregate<IfcRelDecomposes> invAggDecomposes; // INVERSE
		private EdmAggregate<IfcRelAssociates> invAggHasAssociations; // INVERSE
		#endregion
		
		/// <summary>
		/// Flattens RelatedObjects from every decomposition in which this object is the whole. A
		/// new list is built on each access; it is empty, not null, when there are none, and an
		/// object listed by two relations appears twice.
		/// </summary>
		public IList<IfcObjectDefinition> ExIsDecomposedByRelatedObjects
		{
			get
			{
				List<IfcObjectDefinition> relObjs = new List<IfcObjectDefinition>();
				EdmAggregate<IfcRelDecomposes> decomposedBy = this.IsDecomposedBy;
				if (decomposedBy == null) return relObjs;
				// Each access goes through IsDecomposedBy, which asks the store again.
				foreach (IfcRelDecomposes rel in decomposedBy)
				{
					foreach (IfcObjectDefinition obj in rel.RelatedObjects)
					{
						relObjs.Add(obj);
					}
				}
				
				return relObjs;
			}
		}
	}
	/// <summary>
	/// Объект IfcObject является супертипом для типов, которые могут быть явно детектированы в
	/// реальной жизни и, следовательно, имеют индивидуальные потомки как экземпляры. Предопределенные
	/// подтипы представляют различные категории, которые понадобятся для шаблонов ролей
	/// и групп (например, IfcActor), которые выполняют контролирующие операции (например,
	/// IfcControl), и отображают процессы/потоки (например, IfcProcess).
	/// </summary>
	/// <remarks>
	/// IfcObject может иметь различные роли, в которых он проявляется, потому что, как
	/// объект, он может быть использован в трехмерной процедуре (спецификатор продукта),
	/// в продолжающейся процедуре (спецификатор процесса), в экономической транзакции (спецификатор
	/// затрат), или может проходить в группу или дерево (спецификатор ответственности).
	/// Это означает, что потомок любого класса может играть любую роль, быть измеряемым,
	/// уникально графически представленным и иметь затраты. Ношение роли 3D моделью (спецификатором
	/// продукта) является только одной такой ролью, как представлено классом IfcElement.
	/// Только заранее определенные предопределенные роли определены в процессе или в объекте
	/// затрат то, что позволяет использовать пространственную конструкцию в составе роли,
	/// установленные предопределенными отношениями указания локализации относительно самого
	/// объекта. Другие роли требуют отдельного определения предопределенных отношений.
	/// Каждая роль определена в отдельном отношении, чтобы одновременно специализировать
	/// отношения декомпозиции, так что объект может одновременно указываться и как элемент
	/// в 3D модели представления, и элемент затрат и предохранять фактическую одновременную
	/// 3D геометрическую модель. Это отличие особенно важно для обеспечения  оценки области
	/// применений, которые рассматривают требования к модели как более чем один единственный,
	/// комбинированный, уникальный тип детекции. IfcObject является одной из предопределенных
	/// электронных единиц, чтобы получить ресурсы объекта.
	/// </remarks>
	public abstract class IfcObject : IfcObjectDefinition
	{
		#region Атрибуты IFC объекта IfcObject
		
		/// <summary>
		/// objectType
		/// </summary>
		public IfcLabel ObjectType { get; private set; }
		/// <summary>
		/// Ссылка на экземпляры сущности типа IfcRelDefines, относящиеся к данному объекту.
		/// </summary>
		public EdmAggregate<IfcRelDefines> IsDefinedBy
		{
			get
			{
				if (this.invAggIsDefinedBy == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelDefines>>(this.invAggIsDefinedBy);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcObject.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			// Read after the base, so IfcRoot's fields are already set when this runs.
			this.ObjectType = (IfcLabel) row.Field<string>("ObjectType");
			{
				int? refId = row.Field<int?>("IsDefinedBy");
				if (refId.HasValue) this.invAggIsDefinedBy = this.ObjectStore.Get<EdmAggregate<IfcRelDefines>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcRelDefines> invAggIsDefinedBy; // INVERSE
		#endregion
	}
	/// <summary>
	/// Объект IfcControl обозначает контроль действий с помощью объекта IfcActor.
	/// </summary>
	public abstract class IfcControl : IfcObject
	{
		#region Атрибуты IFC объекта IfcControl
		
		/// <summary>
		/// Ссылка на список отношений IfcRelAssignsToControl, которые привязаны к объекту.
		/// </summary>
		public EdmAggregate<IfcRelAssignsToControl> Controls
		{
			get
			{
				if (this.invAggControls == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelAssignsToControl>>(this.invAggControls);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcControl.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			{
				int? refId = row.Field<int?>("Controls");
				if (refId.HasValue) this.invAggControls = this.ObjectStore.Get<EdmAggregate<IfcRelAssignsToControl>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcRelAssignsToControl> invAggControls; // INVERSE
		#endregion
	}
	/// <summary>
	/// Объект IfcActionRequest обозначает требование выполнения действия с использованием
	/// типа IfcAction.
	/// </summary>
	/// <remarks>
	/// Объект IfcActionRequest может иметь необязательный Идентификационный номер. Фраза
	/// использована, чтобы позволить любой числовое и/или текстовое обозначение. Заметьте,
	/// что строка требований определена как чувствительная к регистру.
	/// </remarks>
	public class IfcActionRequest : IfcControl
	{
		#region Атрибуты IFC объекта IfcActionRequest
		
		/// <summary>
		/// requestID
		/// </summary>
		public IfcIdentifier RequestID { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcActionRequest.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.RequestID = (IfcIdentifier) row.Field<string>("RequestID");
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcActor обеспечивает механизм, с помощью которого идентифицируется роль участника
	/// процесса, обычно категоризуемого как людской.
	/// </summary>
	public class IfcActor : IfcObject
	{
		#region Атрибуты IFC объекта IfcActor
		
		/// <summary>
		/// Ссылка на список отношений IfcRelAssignsToActor, которые привязаны к объекту.
		/// </summary>
		public EdmAggregate<IfcRelAssignsToActor> IsActingUpon
		{
			get
			{
				if (this.invAggIsActingUpon == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelAssignsToActor>>(this.invAggIsActingUpon);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcActor.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			{
				int? refId = row.Field<int?>("IsActingUpon");
				if (refId.HasValue) this.invAggIsActingUpon = this.ObjectStore.Get<EdmAggregate<IfcRelAssignsToActor>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcRelAssignsToActor> invAggIsActingUpon; // INVERSE
		#endregion
	}
	/// <summary>
	/// Объект IfcActorRole определяет роль актера, уточняющего организацию,  которая относится к одному определенному продукту оборудования. Назначение
	/// роли с помощью атрибута, является определяющим.
	/// </summary>
	public class IfcActorRole : EdmInstance
	{
		#region Атрибуты IFC объекта IfcActorRole
		
		/// <summary>
		/// role
		/// </summary>
		public IfcRoleEnum Role { get; private set; }
		/// <summary>
		/// userDefinedRole
		/// </summary>
		public IfcLabel UserDefinedRole { get; private set; }
		/// <summary>
		/// description
		/// </summary>
		public IfcText Description { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcActorRole.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			{
				// An empty or missing value leaves the default enum value. Enum.Parse is
				// case-sensitive and throws ArgumentException for a name not in IfcRoleEnum.
				string v = row.Field<string>("Role");
				// A text not found in the enum stops the whole load, and IsLoaded stays false.
				if (!string.IsNullOrEmpty(v)) this.Role = (IfcRoleEnum) System.Enum.Parse(typeof(IfcRoleEnum), v);
			}
			this.UserDefinedRole = (IfcLabel) row.Field<string>("UserDefinedRole");
			this.Description = (IfcText) row.Field<string>("Description");
		}
		
		#endregion
	}
	/// <summary>
	/// Тип объекта определяет предопределенные типы. Иногда оказывается возможным объявить
	/// и использовать типы объекта (предопределенный тип), сформулированный для объекта,
	/// перед действительной детекцией объекта в рамках планируемой области применений.
	/// Поэтому есть потребность определить тип, что может быть использовано в объект в
	/// более позднее время с помощью отношения IfcRelCreatedFromType.
	/// </summary>
	/// <remarks>
	/// Любое определение IfcTypeObject может установить и определить множество свойств наборов
	/// свойств для дальнейшего их использования в объекте. Эти наборы и их свойства характерны
	/// для объекта, не для экземпляра. И поэтому, они не изменятся с определениями свойств
	/// на экземплярном уровне. Позитивным результатом этого подхода является несколько
	/// более эффективная практическая реализация и рамка, чтобы действительно реализовать
	/// стандартного типового объекта библиотеки или каталога.
	/// </remarks>
	public class IfcTypeObject : IfcObjectDefinition
	{
		#region Атрибуты IFC объекта IfcTypeObject
		
		/// <summary>
		/// Идентификация примененя как, описание, типового формулировки экземпляра элемента,  как  определено в библиотеке или каталоге объекта.
		/// </summary>
		public IfcLabel ApplicableOccurrence { get; private set; }
		/// <summary>
		/// Ссылка на список определений наборов свойств (IfcPropertySetDefinition), которые указывать атрибуты, как характерные для типа объекта.
		/// </summary>
		public EdmAggregate<IfcPropertySetDefinition> HasPropertySets
		{
			get
			{
				if (this.aggHasPropertySets == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcPropertySetDefinition>>(this.aggHasPropertySets);
			}
		}
		/// <summary>
		/// Ссылка на список определений отношения, которые определяют объекты только как  типы.  Определение экземпляров является дальнейшим ограничением, как дополнительный шаг.
		/// </summary>
		public EdmAggregate<IfcRelDefinesByType> ObjectTypeOf
		{
			get
			{
				if (this.invAggObjectTypeOf == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRelDefinesByType>>(this.invAggObjectTypeOf);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcTypeObject.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			// Read as text with no length or content check.
			this.ApplicableOccurrence = (IfcLabel) row.Field<string>("ApplicableOccurrence");
			{
				int? refId = row.Field<int?>("HasPropertySets");
				if (refId.HasValue) this.aggHasPropertySets = this.ObjectStore.Get<EdmAggregate<IfcPropertySetDefinition>>(refId.Value, false);
			}
			{
				int? refId = row.Field<int?>("ObjectTypeOf");
				if (refId.HasValue) this.invAggObjectTypeOf = this.ObjectStore.Get<EdmAggregate<IfcRelDefinesByType>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcPropertySetDefinition> aggHasPropertySets;
		private EdmAggregate<IfcRelDefinesByType> invAggObjectTypeOf; // INVERSE
		#endregion
	}
	/// <summary>
	/// Объект IfcTypeProduct содержится в представлении продукта, как хранимый всем нескольким
	/// экземплярам одного и того же продукта, как созданный из типа.  Объект типа
	/// продукта содержит все доступные атрибуты, которые являются характерными для семейства
	/// продуктов. В то время, как атрибут пригодный для применения объекта типа указания
	/// ограничения создания, только дополнительные атрибуты, предварительно определены как способные  установлены для определенного экземпляра.
	/// </summary>
	public class IfcTypeProduct : IfcTypeObject
	{
		#region Атрибуты IFC объекта IfcTypeProduct
		
		/// <summary>
		/// Идентификация экземпляра элемента, названного туда, например, к штриховке, мебели, как учтенного прогнозом, с помощью трехзначного идентификационного числа.
		/// </summary>
		public IfcLabel Tag { get; private set; }
		/// <summary>
		/// Ссылка на список возможных представлений, в которых появится продукт перед  какой-либо реальной детекцией в представлении продукта.
		/// </summary>
		public EdmAggregate<IfcRepresentationMap> RepresentationMaps
		{
			get
			{
				if (this.aggRepresentationMaps == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>(this.aggRepresentationMaps);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcTypeProduct.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			// GetExProperty reads this Tag for type products under the name TAG.
			this.Tag = (IfcLabel) row.Field<string>("Tag");
			{
				int? refId = row.Field<int?>("RepresentationMaps");
				if (refId.HasValue) this.aggRepresentationMaps = this.ObjectStore.Get<EdmAggregate<IfcRepresentationMap>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcRepresentationMap> aggRepresentationMaps;
		#endregion
	}
	/// <summary>
	/// Объект IfcElementType является потомком IfcTypeObject, чтобы позволить установить определение
	/// атрибутов, которые частые всем экземплярам связанного IfcElement.
	/// </summary>
	public abstract class IfcElementType : IfcTypeProduct
	{
		#region Атрибуты IFC объекта IfcElementType
		
		/// <summary>
		/// Идентификация примененя как обозначение расчетного типа экземпляра элемента.
		/// </summary>
		public IfcLabel ElementType { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcElementType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			this.ElementType = (IfcLabel) row.Field<string>("ElementType");
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcDistributionElementType указывает элементы распределения, которые должны
	/// быть обработаны.  Тип IfcDistributionElementType является оболочным типом. Прототипные
	/// элементы распределения, которые должны управляться потоком, может быть обданы, используeя
	/// IfcDistributionFlowElement, где более определенные типы  оборудования не запрашивают  какой-либо другой действующей или функциональной возможности.
	/// </summary>
	/// <remarks>
	/// Заметьте, что атрибут, который носит действие от предопределенного типа, связан с атрибутом
	/// PredefinedType.
	/// </remarks>
	public class IfcDistributionElementType : IfcElementType
	{
		#region Загрузка или локализация значений в класс IfcDistributionElementType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcDistributionControlElementType указывает тип пользовательского элемента,  который состоит из цепи распределения, предварительно определенно, чтобы контролировать
	/// транспортировку потоком. DistributionControlElementType является суперклассом
	/// для всех сенсоров, исполнительных, других контролирующих элементов распределения.
	/// DistributionControlElementType позволяет точное определение объектов контроля в
	/// цепи распределения, это может обсуждать значения стоимости для команды уровней
	/// точности, и более проницательный критерий принятия решения для контроля моделирования.
	/// </summary>
	public abstract class IfcDistributionControlElementType : IfcDistributionElementType
	{
		#region Загрузка или локализация значений в класс IfcDistributionControlElementType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcActuatorType представляет тип функции исполнительного прибора объекта распределения
	/// в строительстве.
	/// </summary>
	/// <remarks>
	/// Исполнительный прибор - контролирующий прибор, который реализует команду контроля, представленную
	/// в цепи распределения, используемой для активации некоторого процесса.
	/// IfcActuatorType позволяет определить более точно, какой тип устройства Исполнительный
	/// прибор, и используется для  точного моделирования для  контролируемых функций исполнительных приборов, операционных правил, исполнимой оценки и более точных затрат
	/// и технической информации.
	/// </remarks>
	public class IfcActuatorType : IfcDistributionControlElementType
	{
		#region Атрибуты IFC объекта IfcActuatorType
		
		/// <summary>
		/// Декомпозиция рамки атрибута в ключевых категориях исполнительных приборов.В то
		/// время как атрибут носит действие от IfcElementType, это применяет предопределенные
		/// надписи значения свойства для ключевых схем классификации для связи.
		/// </summary>
		public IfcActuatorTypeEnum PredefinedType { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcActuatorType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			{
				// An empty or missing value leaves the enum at its default value. Any other text
				// must exactly match a member name, or the load throws.
				string v = row.Field<string>("PredefinedType");
				if (!string.IsNullOrEmpty(v)) this.PredefinedType = (IfcActuatorTypeEnum) System.Enum.Parse(typeof(IfcActuatorTypeEnum), v);
			}
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcAddress является супертипом всех  более определенных типов адреса.
	/// </summary>
	public abstract class IfcAddress : EdmInstance, IfcObjectReferenceSelect
	{
		#region Атрибуты IFC объекта IfcAddress
		
		/// <summary>
		/// purpose
		/// </summary>
		public IfcAddressTypeEnum Purpose { get; private set; }
		/// <summary>
		/// description
		/// </summary>
		public IfcText Description { get; private set; }
		/// <summary>
		/// userDefinedPurpose
		/// </summary>
		public IfcLabel UserDefinedPurpose { get; private set; }
		/// <summary>
		/// Ссылка на список персон (экземпляров сущности IfcPerson), у которых есть этот адрес.
		/// </summary>
		public EdmAggregate<IfcPerson> OfPerson
		{
			get
			{
				if (this.invAggOfPerson == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcPerson>>(this.invAggOfPerson);
			}
		}
		/// <summary>
		/// Ссылка на список организаций (экземпляров сущности IfcOrganization), у которых  есть этот адрес.
		/// </summary>
		public EdmAggregate<IfcOrganization> OfOrganization
		{
			get
			{
				if (this.invAggOfOrganization == null) return null;
				return this.ObjectStore.Get<EdmAggregate<IfcOrganization>>(this.invAggOfOrganization);
			}
		}
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcAddress.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			{
				// A null or empty value keeps the default Purpose instead of failing.
				string v = row.Field<string>("Purpose");
				if (!string.IsNullOrEmpty(v)) this.Purpose = (IfcAddressTypeEnum) System.Enum.Parse(typeof(IfcAddressTypeEnum), v);
			}
			this.Description = (IfcText) row.Field<string>("Description");
			this.UserDefinedPurpose = (IfcLabel) row.Field<string>("UserDefinedPurpose");
			{
				// OfPerson and OfOrganization are inverse lists and are only resolved by id when
				// present.
				int? refId = row.Field<int?>("OfPerson");
				if (refId.HasValue) this.invAggOfPerson = this.ObjectStore.Get<EdmAggregate<IfcPerson>>(refId.Value, false);
			}
			{
				int? refId = row.Field<int?>("OfOrganization");
				if (refId.HasValue) this.invAggOfOrganization = this.ObjectStore.Get<EdmAggregate<IfcOrganization>>(refId.Value, false);
			}
		}
		
		#endregion
		
		#region Внутренние поля содержащие ссылки на экземпляры объектов, составляющих данный экземпляр
		
		private EdmAggregate<IfcPerson> invAggOfPerson; // INVERSE
		private EdmAggregate<IfcOrganization> invAggOfOrganization; // INVERSE
		#endregion
	}
	/// <summary>
	/// Объект IfcDistributionFlowElementType указывает тип объекта элемента распределения,
	/// который проходит поток через распределение. Этот тип элемента является элементом объекта,
	/// который открывает последовательность.
	/// </summary>
	public abstract class IfcDistributionFlowElementType : IfcDistributionElementType
	{
		#region Загрузка или локализация значений в класс IfcDistributionFlowElementType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcFlowControllerType представляет тип объекта элемента распределения,  который уделяет контроль потоком с помощью распределения.
	/// </summary>
	public abstract class IfcFlowControllerType : IfcDistributionFlowElementType
	{
		#region Загрузка или локализация значений в класс IfcFlowControllerType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcAirTerminalBoxType определяет тип элемента контроллера потока, который
	/// составляет часть воздушной цепи распределения.
	/// </summary>
	/// <remarks>
	/// IfcAirTerminalBoxType является специализацией типа IfcFlowControllerType. Противоположно
	/// IfcSpaceType, IfcSpace, используемому, чтобы выразить внутреннее пространство воздушного
	/// терминала цепи распределения служит в качестве устройства установки,  который контролирует доставку воздуха к пространству или пространствам.
	/// </remarks>
	public class IfcAirTerminalBoxType : IfcFlowControllerType
	{
		#region Атрибуты IFC объекта IfcAirTerminalBoxType
		
		/// <summary>
		/// Декомпозиция рамки атрибутов в ключевых валорах тип воздушного терминала грани  кек.  В то время как атрибут обращается от IfcElementType, это применяет предопределенные надписи
		/// свойства, определенные в обсуждаемых схемах классификации для ключевой схемы,
		/// которую  можно рассматривать.
		/// </summary>
		public IfcAirTerminalBoxTypeEnum PredefinedType { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcAirTerminalBoxType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			{
				// Same parsing rule as the other PredefinedType readers: empty keeps the default,
				// and unknown text throws.
				string v = row.Field<string>("PredefinedType");
				if (!string.IsNullOrEmpty(v)) this.PredefinedType = (IfcAirTerminalBoxTypeEnum) System.Enum.Parse(typeof(IfcAirTerminalBoxTypeEnum), v);
			}
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcFlowTerminalType обозначает тип определяемого объекта IfcFlowTerminal.
	/// </summary>
	/// <remarks>
	/// Тип терминала распределения является элементом объекта, который является конечным
	/// потребителем воздуха или жидкости, которая является конечной точкой распределения.
	/// Поток терминалов может быть на одном конце цепи распределения. Этот тип терминала
	/// обмена потока является клапаном, лампой, вентилем или, в некоторых случаях, он вызывает
	/// охлаждение или нагрев воздуха теплообменом.
	/// </remarks>
	public abstract class IfcFlowTerminalType : IfcDistributionFlowElementType
	{
		#region Загрузка или локализация значений в класс IfcFlowTerminalType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcAirTerminalType определяет тип Воздушного терминала, что элемент цепи распределения.
	/// </summary>
	/// <remarks>
	/// IfcAirTerminalType является специализацией типа IfcFlowTerminalType.
	/// НТУ
	/// пространство IfcSpaceType, IfcSpace используется, чтобы выразить внутреннее пространство
	/// цепи распределения воздушного Терминала.  Тип Воздушного терминала - элемент цепи
	/// распределения, которая является конечным "потребителем" воздуха в сетчатой системе,
	/// который обеспечит что-то с помощью раздачи воздуха.
	/// </remarks>
	public class IfcAirTerminalType : IfcFlowTerminalType
	{
		#region Атрибуты IFC объекта IfcAirTerminalType
		
		/// <summary>
		/// Декомпозиция атрибута в ключевых категориях типов воздушного терминала.В то время,  как атрибут действует от IfcElementType, это прикладывает предопределенное надписывает свойств для ключевых схем классификации  с  установленной ассоциацией
		/// </summary>
		public IfcAirTerminalTypeEnum PredefinedType { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcAirTerminalType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			{
				// Case must match a member of IfcAirTerminalTypeEnum exactly, or Enum.Parse
				// throws.
				string v = row.Field<string>("PredefinedType");
				if (!string.IsNullOrEmpty(v)) this.PredefinedType = (IfcAirTerminalTypeEnum) System.Enum.Parse(typeof(IfcAirTerminalTypeEnum), v);
			}
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcEnergyConversionDeviceType упоминает тип конкретного объекта конверсии
	/// энергоустановки элемента распределения, который испытывает присутствующий показатель,
	/// поскольку процесс распределения является прогрессирующей, и это обработает исходный
	/// физический показатель, в то время как энергия от одного форму, и переносит на другой.
	/// </summary>
	public abstract class IfcEnergyConversionDeviceType : IfcDistributionFlowElementType
	{
		#region Загрузка или локализация значений в класс IfcEnergyConversionDeviceType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
		}
		
		#endregion
	}
	/// <summary>
	/// IfcAirToAirHeatRecoveryType указывает тип установки, что энергия устройства конверсии
	/// цепи распределения предназначенная, чтобы использовать воздух температуры, что выходит
	/// обратно к тем, заставить охлаждаться, или использовать тепло чтобы согреть выходной
	/// приток входного потока.
	/// </summary>
	public class IfcAirToAirHeatRecoveryType : IfcEnergyConversionDeviceType
	{
		#region Атрибуты IFC объекта IfcAirToAirHeatRecoveryType
		
		/// <summary>
		/// Декомпозиция рамки атрибута в ключевых категориях типов воздуха к воздуху Тепловое восстановление.В то время как атрибут обращается от IfcElementType, это применяет предопределенные
		/// значения свойства для ключевых схем классификации, установленных как связь  для обсуждения.
		/// </summary>
		public IfcAirToAirHeatRecoveryTypeEnum PredefinedType { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcAirToAirHeatRecoveryType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			{
				// Parsed only when the column has text; an unknown name aborts the load.
				string v = row.Field<string>("PredefinedType");
				if (!string.IsNullOrEmpty(v)) this.PredefinedType = (IfcAirToAirHeatRecoveryTypeEnum) System.Enum.Parse(typeof(IfcAirToAirHeatRecoveryTypeEnum), v);
			}
		}
		
		#endregion
	}
	/// <summary>
	/// Объект IfcAlarmType определяет тип присутствия распределения элемента тревоги готового
	/// состава цепи распределения. Этот тип элемента распределения позволяет определить
	/// цепь распределения, имеющую устройство контроля  объекта, в этом случае Тревожный прибор,  который предназначается, чтобы выдать сигнал тревоги.
	/// </summary>
	public class IfcAlarmType : IfcDistributionControlElementType
	{
		#region Атрибуты IFC объекта IfcAlarmType
		
		/// <summary>
		/// Декомпозиция атрибутов в ключевых категориях исполнительные приборы типа тревоги. В то время как атрибут обращается от IfcElementType, это применяет предопределенные надписывает
		/// свойства для ключевых схем классификации, что много различные классификации допустимы
		/// типы тревожных приборов.
		/// </summary>
		public IfcAlarmTypeEnum PredefinedType { get; private set; }
		
		#endregion
		
		#region Загрузка или локализация значений в класс IfcAlarmType.
		
		/// <summary>
		/// Загрузка всех полей экземпляра сущности в ОП.
		/// </summary>
		protected override void LoadValues(System.Data.DataRow row)
		{
			base.LoadValues(row);
			{
				// An empty value keeps the default member; any other text must match a member name
				// exactly.
				string v = row.Field<string>("PredefinedType");
				if (!string.IsNullOrEmpty(v)) this.PredefinedType = (IfcAlarmTypeEnum) System.Enum.Parse(typeof(IfcAlarmTypeEnum), v);
			}
		}
		
		#endregion
	}
}
