/*
 * Import attribute that resolves a room's level from a level name. The loader looks levels up by
 * name among the project's top-level levels. The converter is given CreateNewRoomFunction to build
 * a new level, numbered after the highest cached one, for names it cannot match. A null result is
 * rejected by the validator, whose message uses the label of the level-name field.
 */
using System.Collections.Generic;
using System.Linq;
using Domain;
using Infrastructure.Data;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Filter;
using Infrastructure.ORM.Property;
using Infrastructure.ORM.Property.Mapper;
using Integration.Concepts.Import.Validators;
using Integration.Concepts.Import.ValueConverters;

namespace Integration.Concepts.Import.RoomImporter
{
	internal sealed class RoomLevelFromNameImportAttribute : IImportAttribute
	{
		private readonly IProject project;
	    private readonly ItemLoader<RoomLevel> relatedLoader;

		public RoomLevelFromNameImportAttribute(IItemPropertyMapper<Room> propertyMapper, IProject project, ISqlExecuter sqlExecuter)
		{
			this.project = project;
			this.AttributeDefinition = propertyMapper.GetProperty(x => x.RoomLevel);
			var roomlevelFieldLabel = ItemPropertyMapperAttributeDescriptorBuilder.Create(propertyMapper).GetAttributeDescriptorForAttributeDefinition(propertyMapper.GetProperty(r => r.RoomLevel.Name))
				.Label;
			this.Validator = new IsNotNullValidator(roomlevelFieldLabel);
		    var dbMapper = DbItemMapperFactory.Instance.Get<RoomLevel>();
		    var nameProperty = dbMapper.GetProperty(e => e.Name);
            var defaultLoader = DbItemBuilder<RoomLevel>.CreateInternal(dbMapper, sqlExecuter);
            this.relatedLoader = new ItemLoader<RoomLevel>(
		        nameProperty,
		        defaultLoader)
		        .ApplyAlwaysFilter(DbFilter.For<RoomLevel>(w => w.Where(e => e.ParentId).IsNull().And(e => e.ProjectId).IsEqualTo(project.Id)))
		        .CanEagerLoadAllExisting();
            this.Converter = new IdToItemConverterCreateNewItem<RoomLevel>(nameProperty, this.relatedLoader, this.AttributeDefinition.Label, CreateNewRoomFunction, sqlExecuter);
        }

		private RoomLevel CreateNewRoomFunction()
		{
			return new RoomLevel
			{
				ProjectId = project.Id,
				Number = GetNextLevelNumber(this.relatedLoader.GetCachedItems().Select(l => l.Number)),
			};
		}

		/// <summary>
		/// Returns one more than the largest positive integer number, zero-padded to at least two
		/// digits. Non-numeric, zero and negative numbers are skipped, and the width grows only
		/// when a string that raises the maximum is longer. Example: "01", "x", "007", "12" gives
		/// maximum 12, but width 3 comes from "007", so the result is "013". With no numbers the
		/// result is "01".
		/// </summary>
		private string GetNextLevelNumber(IEnumerable<string> siblingNodeNumbers)
		{
			int levelNumber = 0;
			int padStringLength = 2;

			foreach (var nodeNoStr in siblingNodeNumbers)
			{
				int nodeNo;
				if (int.TryParse(nodeNoStr, out nodeNo) && nodeNo > levelNumber)
				{
					levelNumber = nodeNo;

					if (nodeNoStr.Length > padStringLength)
					{
						padStringLength = nodeNoStr.Length;
					}
				}
			}

			levelNumber++;

			return levelNumber.ToString($"D{padStringLength}");
		}

		public AttributeDefinition AttributeDefinition { get; }

		public IImportValidator Validator { get; }

		public IImportValueConverter Converter { get; }

        public string LabelShort { get; }

        public string LabelLong { get; }

        public string StringId { get; set; }


    }
}
