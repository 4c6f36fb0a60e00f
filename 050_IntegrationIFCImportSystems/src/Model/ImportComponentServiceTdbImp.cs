/*
 * Imports components into the Tdb object model instead of the domain store.
 * ImportComponentServiceTdbImp creates a child component under a TdbSystem, then
 * ImportComponentData fills it from IFC data: it sets quantity and type uniqueness from the
 * instance count, imports configured instance and type attributes through the field manager,
 * saves, and stores the instance GlobalIds. ImportComponentTdbImp and
 * ImportComponentClassificationTdbImp adapt a TdbComponent and its classification record to the
 * import interfaces. The service casts back to these classes, so it expects them and not the
 * domain implementations.
 */
using Ifc.Base.IfcClasses;

namespace Integration.IFCImport.Systems.Model
{
    using System.Collections.Generic;
    using System.Linq;


    using Torvoza.Galtenix.Classes;

    using Integration.Ifc;
    using Integration.IFCImport.Systems.ImportConfiguration;

    public class ImportComponentServiceTdbImp : IImportComponentService
    {
        public IImportComponent ImportComponent(TdbSystem tdbSystem, Project project, IImportComponentClassification classification, string name)
        {
            // Casts classification to ImportComponentClassificationTdbImp to reach the underlying
            // record, so another implementation throws InvalidCastException; project.TdbManager is
            // likewise cast to TdbManager.
            return new ImportComponentTdbImp(new TdbSystemLevelItemFactory().CreateChildComponent(tdbSystem, project, ((ImportComponentClassificationTdbImp)classification).Source, name), (TdbManager)project.TdbManager);
        }


        // array: enthaelt die ganzen guids, die hinterher Teil von diesem Midafen-Element sind (über here list to toArray)
        public bool ImportComponentData(IImportComponent component, IEnumerable<IfcObject> instances, IfcTypeObject importType, TdbImportComponentConfiguration importConfiguration, IImportComponentClassification classification, MidafenImportLogger logger)
        {
            TdbComponent componentToUpdate = ((ImportComponentTdbImp)component).Source;
            IList<IfcObject> instanceList = instances as IList<IfcObject> ?? instances.ToList();
            // Several instances give IsTypeUnique true and a quantity equal to their count, e.g.
            // four instances give quantity 4; one instance, or none, gives false and quantity 1.
            if (instanceList.Count > 1)
            {
                componentToUpdate.IsTypeUnique = true;
                componentToUpdate.Quantity = instanceList.Count;
            }
            else
            {
                componentToUpdate.IsTypeUnique = false;
                componentToUpdate.Quantity = 1;
            }

            // Additional exclusions
            List<string> exclustions = new List<string> { "NAME" };

            // Attributes whose upper-cased id is NAME are skipped. A failed save returns false
            // before the classification record is assigned and before any GUIDs are stored.
            if (!SetValues(logger, componentToUpdate, importConfiguration, exclustions, instanceList, importType))
            {
                return false;
            }
            componentToUpdate.ClassificationRec = ((ImportComponentClassificationTdbImp)classification).Source;

            string[] guids = instanceList.Select(instance=>instance.GlobalId.ToString()).ToArray();
            // Values are saved first in SetValues; the GUIDs are stored only when that save
            // succeeded.
            return componentToUpdate.SaveAndUpdateGuids(guids);
        }

        private bool SetValues(MidafenImportLogger logger, TdbComponent tdbComponent, TdbImportComponentConfiguration ImportConfiguration,
                                      List<string> exludeAttribs, IList<IfcObject> instances, IfcTypeObject type)
        {
            // Binds the configuration's field manager to this component before any values are
            // imported; the save at the end goes through the same field manager.
            ImportConfiguration.FieldManager.Item = tdbComponent;

            foreach (TdbImportComponentAttributeConfiguration item in ImportConfiguration.InstanceAttributes)
            {
                if (item.ImportAttribute != null && !exludeAttribs.Contains(item.ImportAttribute.AttributeStringId.ToUpper()))
                {
                    // Instance attributes are read from the first instance only, so the list must
                    // hold at least one element; the raw Value is passed on with empty strings for
                    // the remaining arguments.
                    IIfcValue ifcvalue = instances[0].GetExProperty(item.IfcAttribute);
                    item.ImportAttribute.Logger = logger;
                    item.ImportAttribute.ImportDataValue(tdbComponent, ifcvalue.Value, string.Empty, string.Empty, string.Empty);
                }
            }

            // Type attributes run after instance attributes, so where both configure the same
            // target the type value is imported last.
            if (type != null)
            {
                foreach (TdbImportComponentAttributeConfiguration item in ImportConfiguration.TypeAttributes)
                {
                    if (item.ImportAttribute != null && !exludeAttribs.Contains(item.ImportAttribute.AttributeStringId.ToUpper()))
                    {
                        IIfcValue ifcvalue = type.GetExProperty(item.IfcAttribute);
                        item.ImportAttribute.Logger = logger;
                        item.ImportAttribute.ImportDataValue(tdbComponent, ifcvalue.Value, string.Empty, string.Empty, string.Empty);
                    }
                }
            }

            // Any result other than SAVE_FAILURE counts as success.
            return ImportConfiguration.FieldManager.SaveOptimized() !=  SaveResult.SAVE_FAILURE;
        }
    }

    /// <summary>
    /// Adapts a TdbComponent to the import interfaces and keeps the TdbManager so the
    /// classification record can be looked up by the component's ClassificationId.
    /// </summary>
    public class ImportComponentTdbImp : IImportComponent, IExistingComponent
    {
        private readonly TdbComponent imp;
        private readonly TdbManager manager;

        public ImportComponentTdbImp(TdbComponent imp, TdbManager manager)
        {
            this.imp = imp;
            this.manager = manager;
        }

        public IImportComponentClassification GetClassification()
        {
            // Indexes the manager's classification table by ClassificationId and casts the entry,
            // wrapping it in a new adapter on every call.
            return new ImportComponentClassificationTdbImp((TdbComponentClassificationRecord)this.manager.GetComponentClassificationRecordsHashTable()[this.imp.ClassificationId]);
        }

        public string Number
        {
            get
            {
                return this.imp.Number;
            }
        }

        public string Name
        {
            get
            {
                return this.imp.Name;
            }
        }

        public string Label { get; private set; }

        public int PrimarySystemId
        {
            get
            {
                return this.imp.SystemID;
            }
        }

        public Domain.Occurrence Occurrence
        {
            get
            {
                // Throws on every access, since this adapter holds a TdbComponent and no domain
                // Occurrence.
                throw new System.ApplicationException("not in use");
            }
        }
        
        public TdbSystem System
        {
            get
            {
                return (TdbSystem)imp.System;
            }
        }

        public string ClassificationCode { get; private set; }

        public int Id
        {
            get
            {
                return this.imp.ID;
            }
        }

        public bool Editable { get; private set; }

        public TdbComponent Source
        {
            get
            {
                return this.imp;
            }
        }
    }

    /// <summary>
    /// Wraps a TdbComponentClassificationRecord and exposes it through Source so the service can
    /// cast back and pass the record to the Tdb model directly.
    /// </summary>
    public class ImportComponentClassificationTdbImp : IImportComponentClassification
    {
        private readonly TdbComponentClassificationRecord imp;

        public ImportComponentClassificationTdbImp(TdbComponentClassificationRecord imp)
        {
            this.imp = imp;
        }

        public string Classification
        {
            get
            {
                return this.imp.Classification;
            }
        }

        public string ClassificationName
        {
            get
            {
                return this.imp.ClassificationName;
            }
        }

        public int Id
        {
            get
            {
                return this.imp.ID;
            }
        }

        public TdbComponentClassificationRecord Source
        {
            get
            {
                return this.imp;
            }
        }
    }
}
