/*
 * Builds the ownership record for written IFC entities. A person and an organization taken from
 * the write context are paired, and an application record is made. These, plus a caller-supplied
 * timestamp, go into an owner history marked as added. Every entity is created through the
 * injected writer's New method, with its attributes set inside the initializer callback. CreateNew
 * is the only public entry point, and its steps run in this order because each later entity
 * references ones made earlier.
 */
using Ifc.Base;
using Ifc.Base.IfcClasses;
using System;

namespace Ifc.IfcEngine
{
    internal class IfcOwnerHistoryWriter
    {
        public IIfcWriter Writer { get; }
        public IfcOwnerHistoryWriter(IIfcWriter writer)
        {
            Writer = writer;
        }

        /// <summary>
        /// Nothing is cached, so each call builds fresh entities, and two calls yield two owner
        /// histories with distinct persons, organizations and applications.
        /// </summary>
        public IfcOwnerHistory CreateNew(WriteContext options ,IfcTimeStamp ifcTimeStamp)
        {

            var ifcPerson = CreatePersonInstance(options);
            var ifcOrganization = CreateOrganizationInstance(options);
            var ifcPersonAndOrganization = CreatePersonAndOrganizationInstance(ifcPerson, ifcOrganization);
            var ifcApplication = CreateApplicationInstance(options);

            return CreateOwnerHistory(ifcPersonAndOrganization, ifcApplication, ifcTimeStamp);
        }

        private IfcOwnerHistory CreateOwnerHistory(IfcPersonAndOrganization ifcPersonAndOrganization, IfcApplication ifcApplication, IfcTimeStamp ifcTimeStamp)
        {
            return Writer.New<IfcOwnerHistory>(x =>
            {
                x.OwningUser = ifcPersonAndOrganization;
                x.OwningApplication = ifcApplication;
                x.ChangeAction = IfcChangeActionEnum.ADDED;
                x.CreationDate = ifcTimeStamp; 
            });
        }
        private IfcPersonAndOrganization CreatePersonAndOrganizationInstance( IfcPerson ifcPerson, IfcOrganization ifcOrganization)
        {
            return Writer.New<IfcPersonAndOrganization>(x =>
            {
                x.ThePerson = ifcPerson;
                x.TheOrganization = ifcOrganization;
            });
        }
       
        private IfcPerson CreatePersonInstance(WriteContext options)
        {
            return Writer.New<IfcPerson>(x =>
            {
                x.GivenName = options.IfcPersonGivenName;
                x.FamilyName = options.IfcPersonFamilyName;
            });
        }

        private IfcApplication CreateApplicationInstance(WriteContext options)
        {
            return Writer.New<IfcApplication>(x =>
            {
                // This builds a second organization from the same options rather than reusing the
                // one paired with the person, so the output holds two organizations with equal
                // values.
                x.ApplicationDeveloper = CreateOrganizationInstance(options);
                x.Version = options.IfcApplicationVersion;
                x.ApplicationFullName = options.IfcApplicationName;
                // For a name of App and version 1.0 this gives "App 1.0"; a null part concatenates
                // as empty, giving " 1.0" when the name is null.
                x.ApplicationIdentifier = options.IfcApplicationName + " " + options.IfcApplicationVersion;
            });
        }

        private IfcOrganization CreateOrganizationInstance(WriteContext options)
        {
            return Writer.New<IfcOrganization>(x =>
            {
                x.Name = options.IfcOrganizationName;
                x.Description = options.IfcOrganizationDescription;
            });
        }
    }
}
