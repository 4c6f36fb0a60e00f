using System.Linq;
using Desktop.Common.Classification;
using Desktop.Common.Property.Model;
using Domain;
using Domain.DynGui;
using Frontend.Controls.WPF.Property;
using Frontend.WPF.Property;
using Frontend.WPF.Xml;
using Infrastructure;
using Infrastructure.DynGUI;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property.Mapper;
using Infrastructure.Property.Model;
using Xunit;

namespace Galtenix.Tests.DesktopCommon
{
    /// <summary>
    /// The property pane (a provider's groups of attribute rows) is drawn by the DynGui
    /// engine through ElementGroupBuilder, which turns each attribute into a PropertyField.
    /// </summary>
    public class PropertyFieldTests
    {
        [Fact]
        public void AProvidersRowsBecomeFieldsOfTheKindTheEngineDrawsForTheirDataType()
        {
            var group = new DisplayablePropertiesGroup("Room");
            group.AddRow(Attribute("area", AttributeDataType.Area), Attribute("count", AttributeDataType.Integer));
            group.AddRow(Attribute("name", AttributeDataType.Text));
            group.AddRow(Attribute("checked", AttributeDataType.Logic));
            group.AddRow(Attribute("delivered", AttributeDataType.Date));
            group.AddRow(Attribute("note", AttributeDataType.Text).OverrideControlType(ControlType.MultiLineText));

            // ElementGroupBuilder makes a PropertyElement of each row (its custom-row check loads
            // WPF's UserControl, which Mono lacks).
            var elements = group.Rows.Select(row => (IElementDefinition)new PropertyElement(row.Fields)).ToList();

            // One element a row; the row's first attribute names it, the later ones hide their label.
            Assert.Equal(5, elements.Count);
            var numbers = elements[0].Fields;
            Assert.Equal("area", elements[0].Label);
            Assert.Equal(new[] { FieldDataType.Number, FieldDataType.Number }, numbers.Select(f => f.Type).ToArray());
            Assert.Equal(0, numbers[1].LabelShow);
            Assert.Equal("count", numbers[1].Label);

            // The numeric element reads digits and decimals from the field's picture.
            var area = NumericElementDefaultRules.GetDefaults(numbers[0]);
            Assert.Equal(7, area.NumberOfDigits);
            Assert.Equal(2, area.Decimals);
            Assert.Equal(0, NumericElementDefaultRules.GetDefaults(numbers[1]).Decimals);

            Assert.Equal(FieldDataType.Text, elements[1].Fields.Single().Type);
            Assert.Equal(FieldDataType.Logic, elements[2].Fields.Single().Type);
            Assert.Equal(FieldDataType.DateTime, elements[3].Fields.Single().Type);
            var note = elements[4].Fields.Single();
            Assert.Equal(FieldDataType.MultiLineText, note.Type);
            Assert.Equal(3, note.Height);
        }

        // A classification entry's type is optional (type_id may be empty); the pane of an entry
        // without one opens, without the due date that only some types ask for.
        [Fact]
        public void AClassificationEntryWithoutATypeShowsItsPaneWithoutTheDueDate()
        {
            // The property mappers are the ones the program registers at start, over the domain's
            // item mappers.
            Galtenix.Tests.Infrastructure.TestMappers.Register();
            var mappers = ItemPropertyMapperFactory.CreateNew();
            new DomainPropertyMapperRegistration().RegisterWithItemPropertyMapperFactory(mappers);
            var provider = new ClassificationEntryDisplayablePropertiesProvider(null, null, null, mappers);
            provider.Load(new ClassificationEntry { Code = "300", Name = "Building" });

            var rows = provider.GetDisplayablePropertyDefinitions().OfType<AttributeDefinition>().Select(d => d.StringId).ToList();
            Assert.Contains("name", rows);
            Assert.DoesNotContain("due_date", rows);
        }

        // A product's "own responsibility" box, checked by a user who may write no responsibility:
        // the responsibility is cleared, and the property change goes through without an error.
        [Fact]
        public void CheckingOwnResponsibilityWithNoWritableResponsibilityClearsIt()
        {
            var type = typeof(global::Desktop.Common.Property.GetSaveablePropertiesHandler).Assembly
                .GetType("Desktop.Common.Property.PropertyChangedActions.UpdateResponsibilityOnCheckboxChanged`1").MakeGenericType(typeof(Product));
            var action = (IPropertyChangedAction)System.Activator.CreateInstance(type, null, null,
                new System.Func<System.Collections.Generic.IList<Responsibility>>(() => new Responsibility[0]));
            var target = new Field { Current = new Responsibility { Code = "EL" } };

            action.SourceChanged(new Field { Current = true }, target, new IProperty[0], false, true);

            Assert.Null(target.Current);
        }

        [Fact]
        public void ARichTextFieldWritesBackTextWithALoneAmpersand()
        {
            // GuiElementMultiLineTelerikRichText's ConvertBack encodes the edited text this way
            // (the element itself holds Telerik and WPF types, which Mono can't load).
            Assert.Equal("Smith &#38; Sons", XmlUtil.XmlEncode("Smith & Sons"));
        }

        private sealed class Field : IProperty
        {
            public object Current;
            public object Value { get => Current; set => Current = value; }
            public void Reset() => Current = null;
            public IDisplayablePropertyDefinition Definition => null;
            public bool HasChanged => false;
            public bool IsReadOnly => false;
            public System.Collections.ObjectModel.ObservableCollection<object> DataEnumCollection => null;
            public void RefreshReadOnly() { }
            public void MultiEditStateChanged() { }
            public void LostFocus() { }
        }

        private static DbValueAttributeDefinition Attribute(string column, AttributeDataType dataType)
        {
            return new DbValueAttributeDefinition($"{column}", column, false, false, new AttributeType(dataType));
        }
    }
}
