/*
 * Answers ArchiCAD's requests for zones and objects by fetching element lists from native code and
 * wrapping them as AcZoneItem or ACObjectItem. Sometimes native code reports an element without a
 * key parameter value, but the key name is recognised as an IFC attribute, an IFC property or the
 * ACPropDefSerializer format. In that case the value is read separately and the element is rebuilt
 * with it. Zones are returned whether or not a value was found, while GetObjectsInRoom drops every
 * object whose key parameter is still undefined after the lookup. Native calls run through
 * Native.AddOnDispatcher.InvokeCallbackSafely, with a ResultContainer that carries the success
 * flag, the value and the error description.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infrastructure.Extensions;
using Integration.Concepts;
using Integration.Concepts.Model;
using Torvoza.Galtenix.ArchiCAD.Classes;
using Torvoza.Galtenix.View;
using Torvoza.Galtenix.ViewModel;
using static Torvoza.Galtenix.ArchiCAD.NativeCodeProxy;

namespace Torvoza.Galtenix.ArchiCAD
{
    public class ACCallbackHandler : IModelMethodsProvider<AcZoneItem>, IModelMethodsProvider<ACObjectItem>,
        ICanGetObjectsInRoom, ICanSelectObjectsInModel
    {
        /// <summary>
        /// Zones and objects use separate readers: WithExtraKeyParameterZone reads through
        /// readerZone and WithExtraKeyParameterObject through readerObjects.
        /// </summary>
        private readonly Lazy<ICanReadElementParameterValues> readerZone;
        private readonly Lazy<ICanReadElementParameterValues> readerObjects;
        /// <summary>
        /// These three parsers decide together whether a key name qualifies for a separate lookup.
        /// Each Lazy is resolved on first use.
        /// </summary>
        private readonly Lazy<ICanParseIFCAttributeDefinition> attributeParser;
        private readonly Lazy<ICanParseIFCPropertyDefinition> propertyParser;
        private readonly Lazy<ICanGetZones> getZones;
        private readonly Lazy<ICanGetObjects> getObjects;
        private readonly Lazy<ACPropDefSerializer> propertyDefinitionParser;

        public ACCallbackHandler(
            Lazy<ICanReadElementParameterValues> readerZone,
            Lazy<ICanReadElementParameterValues> readerObjects,
            Lazy<ICanParseIFCAttributeDefinition> attributeParser,
            Lazy<ICanParseIFCPropertyDefinition> propertyParser,
            Lazy<ICanGetZones> getZones,
            Lazy<ICanGetObjects> getObjects,
            Lazy<ACPropDefSerializer> propertyDefinitionParser)
        {
            this.readerZone = readerZone;
            this.readerObjects = readerObjects;
            this.attributeParser = attributeParser;
            this.propertyParser = propertyParser;
            this.getZones = getZones;
            this.getObjects = getObjects;
            this.propertyDefinitionParser = propertyDefinitionParser;
        }


        /// <summary>
        /// When ArchiCAD asks for the zones
        /// </summary>
        /// <param name="option"></param>
        /// <param name="keyParameter"></param>
        /// <returns></returns>
        public AcZoneItem[] GetZones(GetZoneOption option, IExternalAttributeDefinition keyParameter)
            => getZones.Value.GetZonesNative(option, keyParameter)
                       .Select(zone =>
                           IsCustomZoneParameter(zone, keyParameter.StringId)
                               ? WithExtraKeyParameterZone(zone, keyParameter.StringId)
                               : zone)
                       .Select(zone => new AcZoneItem(zone))
                       .ToArray();

        /// <summary>
        /// When ArchiCAD asks for the objects in the room with the key param
        /// </summary>
        /// <param name="room"></param>
        /// <param name="keyAttributeName"></param>
        /// <returns></returns>
        public IEnumerable<ACElementInfo> GetObjectsInRoom(ACExternalItem room, string keyAttributeName)
            => GetObjectsInRoomNative(room, keyAttributeName)
               .AsList()
               .Select(obj => IsCustomObjectParameter(obj, keyAttributeName) ? WithExtraKeyParameterObject(obj, keyAttributeName) : obj)
               .Where(obj => obj.IsKeyParamDefined)
               .ToList();

        /// <summary>
        /// The explicit cast assumes the caller boxed a GetZoneOption into option; the zone path
        /// then reuses GetZones.
        /// </summary>
        IEnumerable<AcZoneItem> IModelMethodsProvider<AcZoneItem>.GetModelItems(IConvertible option,
            IExternalAttributeDefinition keyAttribute)
            => GetZones((GetZoneOption)option, keyAttribute);

        /// <summary>
        /// Objects get the same enrichment as zones, but they come from getObjects and are returned
        /// as a List. Unlike GetObjectsInRoom, objects without a key value are kept.
        /// </summary>
        IEnumerable<ACObjectItem> IModelMethodsProvider<ACObjectItem>.GetModelItems(IConvertible option,
            IExternalAttributeDefinition keyAttribute)
            => getObjects.Value.GetObjects((GetObjectsOption)option, keyAttribute.StringId)
                  .Select(obj =>
                      IsCustomObjectParameter(obj, keyAttribute.StringId)
                          ? WithExtraKeyParameterObject(obj, keyAttribute.StringId)
                          : obj)
                  .Select(obj => new ACObjectItem(obj)).ToList();

        /// <summary>
        /// The guids are materialised to an array for the native call, and the native success flag
        /// is handed to the dispatcher both as the status and as the value.
        /// </summary>
        public bool SelectObjectsInModel(IEnumerable<string> objectGuids, string zoneGuidStr)
            => Native.AddOnDispatcher<bool>
                     .InvokeCallbackSafely<IEnumerable<string>, string>(
                         (objGuids, zoneGuid) =>
                         {
                             var success = SelectObjects(objGuids.ToArray(), zoneGuid, out var errDescription);

                             return new Native.AddOnDispatcher<bool>.ResultContainer(success, success, errDescription);
                         }, objectGuids, zoneGuidStr);

        /// <summary>
        /// Both transaction hooks only report success, so bracketing work with them has no effect
        /// in ArchiCAD.
        /// </summary>
        public bool BeginTransaction(string header) => true;

        public bool EndTransaction() => true;

        private IEnumerable<ACElementInfo> GetObjectsInRoomNative(ACExternalItem room, string keyAttributeName)
            => Native.AddOnDispatcher<IEnumerable<ACElementInfo>>
                     .InvokeCallbackSafely<string, string>((guid, keyParamName) =>
                     {
                         // Qualified with NativeCodeProxy because this class's own
                         // GetObjectsInRoom would otherwise hide the statically imported method of
                         // the same name.
                         var success = NativeCodeProxy.GetObjectsInRoom(guid, keyParamName, out var objects,
                             out var errDescription);

                         // Hidden objects are filtered out here, earlier in the pipeline than the
                         // key parameter lookup, so no parameter reads are spent on them.
                         return new Native.AddOnDispatcher<IEnumerable<ACElementInfo>>.ResultContainer(success,
                             objects.Where(x => x.IsVisible), errDescription);
                     }, room.Id, keyAttributeName);

        /// <summary>
        /// True only when the native element lacks a key value and the key name parses as an IFC
        /// attribute, an IFC property or the ACPropDefSerializer format. The parsers are checked in
        /// that order and stop at the first match, and already-defined values are never read again.
        /// </summary>
        private bool IsCustomZoneParameter(ACElementInfo zone, string keyParamName)
            => !zone.IsKeyParamDefined && (attributeParser.Value.IsIFCAttributeDefinition(keyParamName) ||
                                           propertyParser.Value.IsIFCPropertyDefinition(keyParamName) ||
                                           propertyDefinitionParser.Value.IsValidFormat(keyParamName));

        private bool IsCustomObjectParameter(ACElementInfo obj, string keyParamName)
            => !obj.IsKeyParamDefined && (attributeParser.Value.IsIFCAttributeDefinition(keyParamName) ||
                                          propertyParser.Value.IsIFCPropertyDefinition(keyParamName) ||
                                          propertyDefinitionParser.Value.IsValidFormat(keyParamName));

        /// <summary>
        /// Only the key parameter is requested for this guid, and the entry whose ParamName matches
        /// is picked. On a match, a new ACElementInfo copies name, guid, editability and visibility
        /// and sets the read value as KeyParamValue.
        /// </summary>
        private ACElementInfo WithExtraKeyParameterZone(ACElementInfo elementInfo, string keyParamName)
        {
            var parameter = readerZone.Value.GetParameterValues(elementInfo.Guid, new[] { keyParamName })
                                      .FirstOrDefault(x => x.ParamName == keyParamName);

            // Comparing ParamName again covers the case where FirstOrDefault found no match; the
            // element is then returned unchanged, with IsKeyParamDefined still false.
            if (parameter.ParamName == keyParamName)
                elementInfo = new ACElementInfo
                {
                    Name = elementInfo.Name,
                    Guid = elementInfo.Guid,
                    IsEditable = elementInfo.IsEditable,
                    IsKeyParamDefined = true,
                    IsVisible = elementInfo.IsVisible,
                    KeyParamValue = parameter.Value
                };

            return elementInfo;
        }

        /// <summary>
        /// Unlike the zone variant, only the first value returned by readerObjects is examined, and
        /// it is used only if its ParamName equals the requested key.
        /// </summary>
        private ACElementInfo WithExtraKeyParameterObject(ACElementInfo elementInfo, string keyParamName)
        {
            var parameter = readerObjects.Value.GetParameterValues(elementInfo.Guid, new[] { keyParamName })
                                         .FirstOrDefault();

            if (parameter.ParamName == keyParamName)
                elementInfo = new ACElementInfo
                {
                    Name = elementInfo.Name,
                    Guid = elementInfo.Guid,
                    IsEditable = elementInfo.IsEditable,
                    IsKeyParamDefined = true,
                    IsVisible = elementInfo.IsVisible,
                    KeyParamValue = parameter.Value
                };

            return elementInfo;
        }
    }
}
