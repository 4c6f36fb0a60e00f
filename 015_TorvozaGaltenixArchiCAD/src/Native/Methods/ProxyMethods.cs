using System.Collections.Generic;
using System.Linq;
using Frontend.Infrastructure.DI;
using Integration.Concepts;
using Ninject;
using Ninject.Extensions.Conventions;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.Classes;

namespace Torvoza.Galtenix.ArchiCAD.Native.Methods
{
    using IExternalAttributeDefinition = Integration.Concepts.IExternalAttributeDefinition;
	/// <summary>
	/// Reads element property values through the native delegate; only values the native side marks
	/// as defined are returned.
	/// </summary>
	public class ProxyReadElementPropertyValues : ICanReadElementPropertyValues, IDiscoverableNativeMethod
	{
		public IEnumerable<ACPropertyValue> ReadElementPropertyValues(string elemGuid,
			IEnumerable<ACPropertyDefinition> propertyIDs)
		{
			return AddOnDispatcher<IEnumerable<ACPropertyValue>>.InvokeCallbackSafely(
				() =>
				{
					// Seeds one placeholder value per requested definition with an empty value, so
					// the native side receives the names and groups it should fill in.
					IList<ACPropertyValue> dto = propertyIDs.Select(x => new ACPropertyValue(x.PropertyName, x.GroupName, string.Empty))
						.ToList();
					ErrorDescription error;
					// The delegate overwrites dto through its out parameter, so the filter runs on
					// what the native side returned, not on the seeded list.
					return
						new
							AddOnDispatcher<IEnumerable<ACPropertyValue>>.ResultContainer(
							Container.Instance.Get<ReadElementPropertyValuesDelegate>().Invoke(elemGuid, out dto,
								out error), dto.Where(x => x.IsDefined), error);
				});
		}
	}
	/// <summary>
	/// Class for updating menu after login.
	/// </summary>
	public class UpdateMenuAfterLoginProxy : ICanUpdateMenuAfterLogin, IDiscoverableNativeMethod
	{
		/// <summary>
		/// Update appropriate menu based on login rights.
		/// </summary>
		public void UpdateMenuItemsAfterLogin()
		{
			// The user's equipment rights are passed as their integer value, because the native
			// delegate takes an int, not the enum.
			AddOnDispatcher<bool>.InvokeCallbackSafely(
				() =>
					new AddOnDispatcher<bool>.ResultContainer(Container.Instance.Get<UpdateMenuAfterLoginDelegate>()
						.Invoke((int)ProjectBase.CurrentInstance.CurrentUser.EquipmentRights)));
		}
	}
	/// <summary>
	/// Reads every IFC attribute of one element; the list comes back as the native side filled it,
	/// with no filtering.
	/// </summary>
	public class ReadIFCAttributesMethodProxy : ICanReadIFCAttributes, IDiscoverableNativeMethod
	{
		/// <summary>
		/// Reads IFC Attributes of single element (defined by GUID).
		/// </summary>
		/// <param name="elemGuid">GUID string for the element.</param>
		/// <returns>Collection of IFCAttributeHeader.</returns>
		public IEnumerable<IFCAttributeHeader> ReadAllIFCAttributes(string elemGuid)
		{
			return AddOnDispatcher<IEnumerable<IFCAttributeHeader>>.InvokeCallbackSafely(
				() =>
				{
					ErrorDescription error;
					IList<IFCAttributeHeader> dto;
					return new
						AddOnDispatcher<IEnumerable<IFCAttributeHeader>>.ResultContainer(
						Container.Instance.Get<ReadIFCAttributesDelegate>().Invoke(elemGuid, out dto, out error),
						dto, error);
				});
		}
	}
	/// <summary>
	/// Drives zone selection in the model view through one native delegate used both to select and
	/// to clear.
	/// </summary>
	public class SelectZonesProxy : ICanSelectZones, IDiscoverableNativeMethod
	{
		/// <summary>
		/// Sets zone selected in ArchiCAD master model view.
		/// </summary>
		/// <param name="zoneToBeSelected">Zone to be selected.</param>
		/// <returns>True, if operations succeeded; false otherwise.</returns>
		public bool SelectZone(AcZoneItem zoneToBeSelected)
		{
			return AddOnDispatcher<bool>.InvokeCallbackSafely(() =>
			{
				ErrorDescription error;
				var result = Container.Instance.Get<SelectZoneDelegate>().Invoke(zoneToBeSelected.Id, out error);
				// The delegate's success flag is both the status and the returned value, so the
				// caller gets false when the native call fails.
				return new AddOnDispatcher<bool>.ResultContainer(result, result, error);
			});
		}

		/// <summary>
		/// Clears the selection by passing an empty zone id to the same selection delegate used by
		/// SelectZone.
		/// </summary>
		public bool ClearSelection()
		{
			return AddOnDispatcher<bool>.InvokeCallbackSafely(() =>
			{
				ErrorDescription error;
				var result = Container.Instance.Get<SelectZoneDelegate>().Invoke(string.Empty, out error);
				return new AddOnDispatcher<bool>.ResultContainer(result, result, error);
			});
		}

	}
	public class WriteIFCAttributeValueMethodProxy : ICanWriteIFCAttributeValue, IDiscoverableNativeMethod
	{
		/// <summary>
		/// Method intended for writing value into single element's IFC attribute.
		/// </summary>
		/// <param name="guid">Element's GUID (to identify the element).</param>
		/// <param name="attbName">IFC attribute name.</param>
		/// <param name="ifcType">IFC type name.</param>
		/// <param name="value">Value to be written.</param>
		/// <returns>True, if operation succeeded; false otherwise.</returns>
		public bool WriteIFCAttributeValue(string guid, string attbName, string ifcType, string value)
		{
			return AddOnDispatcher<bool>.InvokeCallbackSafely(() =>
			{
				ErrorDescription error;
				var result =
					Container.Instance.Get<WriteIFCAttributeValueDelegate>()
						.Invoke(guid, attbName, ifcType, value, out error);
				return new AddOnDispatcher<bool>.ResultContainer(result, result, error);
			});
		}
	}
	public class WriteIFCPropertyValueMethodProxy : ICanWriteIFCPropertyValue, IDiscoverableNativeMethod
	{
		/// <summary>
		/// Writes property value to the specified element parameter.
		/// </summary>
		/// <param name="guid">GUID string of target element.</param>
		/// <param name="prtySetName">Property set name.</param>
		/// <param name="prtyName">Property name.</param>
		/// <param name="ifcType">IFC type of the property.</param>
		/// <param name="value">Value string to be set (in ArchiCAD format).</param>
		/// <returns>True, if writing was successful; false otherwise.</returns>
		public bool WriteIFCPropertyValue(string guid, string prtySetName, string prtyName, string ifcType, string value)
		{
			return AddOnDispatcher<bool>.InvokeCallbackSafely(() =>
			{
				ErrorDescription error;
				var result =
					Container.Instance.Get<WriteIFCPropertyValueDelegate>()
						.Invoke(guid, prtySetName, prtyName, ifcType, value, out error);
				return new AddOnDispatcher<bool>.ResultContainer(result, result, error);
			});
		}
	}

	/// <summary>
	/// Writes property values to an element and returns the defined ones among the values passed
	/// in.
	/// </summary>
	public class ProxySetElementPropertyValues : ICanSetElementPropertyValues, IDiscoverableNativeMethod
	{
		public IEnumerable<ACPropertyValue> SetPropertyValues(string elemGuid, IEnumerable<ACPropertyValue> values)
		{
			return AddOnDispatcher<IEnumerable<ACPropertyValue>>.InvokeCallbackSafely(() =>
			{
				ErrorDescription error;
				// The returned values are filtered from the caller's own input, not from anything
				// the native side reports back.
				return new
					AddOnDispatcher<IEnumerable<ACPropertyValue>>.ResultContainer(
					Container.Instance.Get<SetElementPropertyValuesDelegate>().Invoke(elemGuid, values.ToList(), out error),
					values.Where(x => x.IsDefined), error);
			});
		}
	}
	public class ExposeCommonZoneParametersProxy : ICanExposeCommonZoneParameters, IDiscoverableNativeMethod
	{
		/// <summary>
		/// Exposes zone attributes. 
		/// </summary>
		/// <returns>An enumerable with zone attribute definitions.</returns>
		public IEnumerable<ExternalParameter> ExposeCommonZoneParameters()
		{
			return
				AddOnDispatcher<IEnumerable<ExternalParameter>>.InvokeCallbackSafely(() =>
				{
					ErrorDescription error;
					IList<ExternalParameter> dto;
					return new
						AddOnDispatcher<IEnumerable<ExternalParameter>>.ResultContainer(
						Container.Instance.Get<GetZoneParametersDelegate>().Invoke(out dto, out error), dto,
						error);
				});
		}
	}

	/// <summary>
	/// Attribute definition exposer implementation.
	/// </summary>
	public class ExposeCustomZoneParametersImp : ICanExposeCustomZoneParameters
	{
		/// <summary>
		/// Expose zone attributes.
		/// </summary>
		/// <returns>An enumerable with zone attribute definitions.</returns>
		public IEnumerable<IZoneAttributeDefinition> ExposeCustomZoneParameters()
		{
			// A new kernel is built on every call, so each call returns fresh instances of every
			// IZoneAttributeDefinition class in this assembly.
			var container = new Ninject.StandardKernel();
			// Any class in this assembly implementing IZoneAttributeDefinition is picked up
			// automatically; adding one changes this result with no registration step.
			container.Bind(
				x =>
					x.FromThisAssembly().SelectAllClasses().InheritedFromAny(typeof(IZoneAttributeDefinition))
						.BindAllInterfaces());
			return container.GetAll<IZoneAttributeDefinition>();
		}
	}
	/// <summary>
	/// A class that provides methods for reading IFC properties of ArchiCAD elements. 
	/// </summary>
	public class ReadIFCPropertiesMethodProxy : ICanReadIFCProperties, IDiscoverableNativeMethod
	{
		public IEnumerable<IFCPropertyHeader> ReadAllIFCProperties(string elementGuid)
		{
			return AddOnDispatcher<IEnumerable<IFCPropertyHeader>>.InvokeCallbackSafely(() =>
			{
				ErrorDescription error;
				IList<IFCPropertyHeader> dto;
				return new
					AddOnDispatcher<IEnumerable<IFCPropertyHeader>>.ResultContainer(
					Container.Instance.Get<ReadIFCPropertiesDelegate>().Invoke(elementGuid, out dto, out error),
					dto, error);
			});
		}
	}

	/// <summary>
	/// Reads link information for one element, identified by its GUID and the name of the key
	/// parameter.
	/// </summary>
	public class GetElementLinkInfoProxy : IDiscoverableNativeMethod, ICanGetElementLinkInfo
	{
		public ACElementInfo GetElementLinkInfo(string elemGuid, string keyParamName)
		{
			// The GUID and key name are handed to the dispatcher as arguments, and the lambda uses
			// those, not the captured parameters.
			return
				AddOnDispatcher<ACElementInfo>.InvokeCallbackSafely(
					(guid, key) =>
					{
						ACElementInfo elementInfo;
						ErrorDescription error;
						return new AddOnDispatcher<ACElementInfo>.ResultContainer(
							Container.Instance.Get<GetElementLinkInfoDelegate>()
								.Invoke(guid, key,
									out elementInfo, out error),
							elementInfo,
							error);
					}, elemGuid, keyParamName);
		}
	}
	public class GetObjectParametersProxy : IDiscoverableNativeMethod, ICanGetObjectParameters
	{
		/// <summary>
		/// Returns a collection of ArchiCAD external object parameters that satisfy
		/// the add-on specification.
		/// </summary>
		/// <param name="objGuid">Element GUID.</param>
		/// <returns>Collection of external parameters</returns>
		public IEnumerable<ExternalParameter> GetObjectParameters(string objGuid)
		{
			return
				AddOnDispatcher<IEnumerable<ExternalParameter>>.InvokeCallbackSafely(() =>
				{
					ErrorDescription error;
					IList<ExternalParameter> dto;
					return new
						AddOnDispatcher<IEnumerable<ExternalParameter>>.ResultContainer(
						Container.Instance.Get<GetObjectParametersDelegate>().Invoke(objGuid, out dto, out error), dto,
						error);
				});
		}
	}
	/// <summary>
	/// Returns only the visible objects; elements the native side reports as hidden are dropped.
	/// </summary>
	public class GetObjectsProxy : ICanGetObjects, IDiscoverableNativeMethod
	{
		/// <returns>Enumerable of visible ArchiCAD objects.</returns>
		public IEnumerable<ACElementInfo> GetObjects(GetObjectsOption option, string keyAttribute)
		{
			return AddOnDispatcher<IEnumerable<ACElementInfo>>.InvokeCallbackSafely<GetObjectsOption, string>(
				(optNum, keyName) =>
				{
					IList<ACElementInfo> dto;
					ErrorDescription error;
					return new
						AddOnDispatcher<IEnumerable<ACElementInfo>>.ResultContainer(
						Container.Instance.Get<GetObjectsDelegate>().Invoke(out dto, optNum,
							keyName, out error),
						dto.Where(x => x.IsVisible), error);
				}, option, keyAttribute);
		}
	}
	public class GetSelectedZonesProxy : ICanGetSelectedZones, IDiscoverableNativeMethod
	{
		public IEnumerable<ZoneHeader> GetSelectedZones()
		{
			return AddOnDispatcher<IEnumerable<ZoneHeader>>.InvokeCallbackSafely(() =>
			{
				IList<ZoneHeader> data;
				ErrorDescription error;

				// On failure the data and error are dropped and a bare failure result is returned.
				return Container.Instance.Get<GetSelectedZonesDelegate>().Invoke(out data, out error)
					? new AddOnDispatcher<IEnumerable<ZoneHeader>>.ResultContainer(true, data, error)
					: new AddOnDispatcher<IEnumerable<ZoneHeader>>.ResultContainer(false);
			});
		}
	}
	public class GetZonesProxy : ICanGetZones, IDiscoverableNativeMethod
	{
		public IEnumerable<ACElementInfo> GetZonesNative(GetZoneOption option, IExternalAttributeDefinition keyParameter)
		{
			// The dispatcher works on an array here; the visible zones are copied into one before
			// being returned as an enumerable.
			return AddOnDispatcher<ACElementInfo[]>.InvokeCallbackSafely(
				(opt, key) =>
				{
					ErrorDescription error;
					IList<ACElementInfo> dto;
					return new AddOnDispatcher<ACElementInfo[]>.ResultContainer(
						Container.Instance.Get<GetZonesDelegate>().Invoke(out dto, opt, key, out error)
						, dto.Where(z => z.IsVisible).ToArray(), error);
				}, option, keyParameter.StringId);
		}
	}
	public class ReadParameterValuesAllAtOnceProxy : ICanReadParameterValuesAllAtOnce, IDiscoverableNativeMethod
	{
		/// <summary>
		/// Reads all specified parameters from ArchiCAD element.
		/// </summary>
		/// <param name="elementGuid">Element's GUID.</param>
		/// <param name="parameterNames">Parameter names to be read.</param>
		/// <returns>Array of Model parameters.</returns>
		public IEnumerable<ParameterValue> ReadAllParameterValues(string elementGuid, IList<string> parameterNames)
		{
			// One placeholder with an empty value is seeded per requested name and passed in as
			// the lambda's argument for the native side to fill.
			return AddOnDispatcher<IEnumerable<ParameterValue>>.InvokeCallbackSafely<IList<ParameterValue>>(
				parameters =>
				{
					ErrorDescription error;
					// No error description is passed to the result container here, unlike the
					// other proxies.
					return new
						AddOnDispatcher<IEnumerable<ParameterValue>>.ResultContainer(
						Container.Instance.Get<GetParamsDelegate>().Invoke(elementGuid, out parameters, out error),
						parameters);
				}, parameterNames.Select(n => new ParameterValue(n, string.Empty)).ToList());
		}
	}
	/// <summary>
	/// Writes all given parameter values at once and returns the defined ones from the list the
	/// native side hands back.
	/// </summary>
	public class WriteParameterValuesAllAtOnce : ICanWriteParameterValuesAllAtOnce, IDiscoverableNativeMethod
	{
		public IEnumerable<ParameterValue> WriteAllParameterValues(string elemGuid, IList<ParameterValue> paramsToSet)
		{
			return
				AddOnDispatcher<IEnumerable<ParameterValue>>.InvokeCallbackSafely(() =>
				{
					ErrorDescription error;
					return
						new AddOnDispatcher<IEnumerable<ParameterValue>>.ResultContainer(
							Container.Instance.Get<SetParamsDelegate>().Invoke(elemGuid, out paramsToSet, out error),
							paramsToSet.Where(x => x.IsDefined), error);
				});
		}
	}
}
