using System;
using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.DI;
using Integration.Concepts;
using Integration.Concepts.Model;

namespace Torvoza.Galtenix.ArchiCAD.Classes
{
	/// <summary>
	/// A model element (zone or object) as the host reported it. Values are read from and written to
	/// the element by its parameter descriptors (the external attribute's StringId) through the
	/// host's readers and writers; writes are kept until CommitChanges.
	/// </summary>
	public abstract class ACExternalItem : IArchiCadExternalItem
	{
		private readonly Lazy<ICanReadElementParameterValues> reader;
		private readonly Lazy<ICanWriteParameterValues> writer;
		private readonly Dictionary<string, ParameterValue> valuesToWrite = new Dictionary<string, ParameterValue>();

		protected ACExternalItem(ACElementInfo elementInfo, Func<ICanReadElementParameterValues> reader, Func<ICanWriteParameterValues> writer)
		{
			ElementInfo = elementInfo;
			this.reader = new Lazy<ICanReadElementParameterValues>(reader);
			this.writer = new Lazy<ICanWriteParameterValues>(writer);
			MissingAttributes = new List<IExternalAttributeDefinition>();
			ReadOnlyAttributes = new List<IExternalAttributeDefinition>();
		}

		public ACElementInfo ElementInfo { get; }

		public string Id => ElementInfo.Guid;

		public string Guid => ElementInfo.Guid;

		public string Label => ElementInfo.Name;

		public string Name => ElementInfo.Name;

		public string KeyValue => ElementInfo.KeyParamValue;

		public bool IsKeyParamDefined => ElementInfo.IsKeyParamDefined;

		public bool IsEditable => ElementInfo.IsEditable;

		public bool IsVisible => ElementInfo.IsVisible;

		public abstract string AcTypeName { get; }

		public List<IExternalAttributeDefinition> MissingAttributes { get; }

		public List<IExternalAttributeDefinition> ReadOnlyAttributes { get; }

		/// <summary>
		/// A parameter the element doesn't have reads as ElementValue.Empty.
		/// </summary>
		public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition)
		{
			var parameter = ReadParameter(fromDefinition.StringId);
			return parameter.IsDefined ? new ElementValue(parameter.Value) : ElementValue.Empty;
		}

		public ElementValue GetElementValue(IExternalAttributeDefinition fromDefinition, IGetElementValueRequestType getValueAsRequestType)
			=> GetElementValue(fromDefinition);

		public bool ElementHasParam(IExternalAttributeDefinition externalAttributeDefinition)
			=> ReadParameter(externalAttributeDefinition.StringId).IsDefined;

		/// <summary>
		/// A missing or read-only parameter is noted in MissingAttributes/ReadOnlyAttributes and
		/// fails the call unless it is to be skipped.
		/// </summary>
		public bool SetElementValue(ElementValue value, IExternalAttributeDefinition toDefinition, bool skipMissingParam = true, bool skipReadOnlyParam = true)
		{
			var parameter = ReadParameter(toDefinition.StringId);
			if (!parameter.IsDefined)
			{
				MissingAttributes.Add(toDefinition);
				return skipMissingParam;
			}

			if (!parameter.IsEditable || toDefinition.IsReadOnly)
			{
				ReadOnlyAttributes.Add(toDefinition);
				return skipReadOnlyParam;
			}

			valuesToWrite[toDefinition.StringId] = new ParameterValue(toDefinition.StringId, value?.StringValue) { IsDefined = true, IsEditable = true };
			return true;
		}

		/// <summary>
		/// Writes the values set since the last commit in one call. A value the host reports as
		/// missing or read-only fails the commit unless it is to be skipped; one it doesn't report
		/// back wasn't written and fails it.
		/// </summary>
		public bool CommitChanges(bool skipMissingAttributes = true, bool skipReadOnlyAttributes = true)
		{
			if (valuesToWrite.Count == 0)
			{
				return true;
			}

			var toWrite = valuesToWrite.Values.ToList();
			valuesToWrite.Clear();
			var written = writer.Value.SetParameters(Id, toWrite).ToList();

			return toWrite.All(sent =>
			{
				var result = written.Where(x => x.ParamName == sent.ParamName).ToList();
				if (result.Count == 0)
				{
					return false;
				}

				return result.All(x => x.IsDefined ? x.IsEditable || skipReadOnlyAttributes : skipMissingAttributes);
			});
		}

		protected ParameterValue ReadParameter(string parameterDescriptor)
			=> reader.Value.GetParameterValues(Id, new[] { parameterDescriptor }).FirstOrDefault();

		protected static Func<T> FromContainer<T>() => () => Container.Instance.Get<T>();
	}
}
