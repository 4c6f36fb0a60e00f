/*
 * Loads a parameterized L-shaped profile, a labor resource, a lamp type and the two library
 * classes from DataRow columns. Subclasses run the base LoadValues before reading their own
 * columns. IfcLibraryInformation and IfcLibraryReference each keep an aggregate of the other type,
 * fetched by id from the row through ObjectStore.Get. Their getters return null when the id column
 * was DBNull.
 */
using System;
using System.Data;
namespace Torvoza.Edm.IfcClasses
{
    public class IfcLShapeProfileDef : IfcParameterizedProfileDef
    {
        public IfcPositiveLengthMeasure Depth { get; private set; }
        public IfcPositiveLengthMeasure Width { get; private set; }
        public IfcPositiveLengthMeasure Thickness { get; private set; }
        public IfcPositiveLengthMeasure FilletRadius { get; private set; }
        public IfcPositiveLengthMeasure EdgeRadius { get; private set; }
        public IfcPlaneAngleMeasure LegSlope { get; private set; }
        public IfcPositiveLengthMeasure CentreOfGravityInX { get; private set; }
        public IfcPositiveLengthMeasure CentreOfGravityInY { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // All eight dimensions are read as decimal? and go through explicit casts, so a DBNull
            // column reaches IfcPositiveLengthMeasure or IfcPlaneAngleMeasure as null. LegSlope is
            // the only one cast to an angle type.
            this.Depth = (IfcPositiveLengthMeasure)row.Field<decimal?>("Depth");
            this.Width = (IfcPositiveLengthMeasure)row.Field<decimal?>("Width");
            this.Thickness = (IfcPositiveLengthMeasure)row.Field<decimal?>("Thickness");
            this.FilletRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("FilletRadius");
            this.EdgeRadius = (IfcPositiveLengthMeasure)row.Field<decimal?>("EdgeRadius");
            this.LegSlope = (IfcPlaneAngleMeasure)row.Field<decimal?>("LegSlope");
            this.CentreOfGravityInX = (IfcPositiveLengthMeasure)row.Field<decimal?>("CentreOfGravityInX");
            this.CentreOfGravityInY = (IfcPositiveLengthMeasure)row.Field<decimal?>("CentreOfGravityInY");
        }

    }
    public class IfcLaborResource : IfcConstructionResource
    {
        public IfcText SkillSet { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // SkillSet is the only column this class adds to the IfcConstructionResource load.
            this.SkillSet = (IfcText)row.Field<string>("SkillSet");
        }
    }
    public class IfcLampType : IfcFlowTerminalType
    {
        public IfcLampTypeEnum PredefinedType { get; private set; }

        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            string sPredefinedType = row.Field<string>("PredefinedType");
            // A null or empty PredefinedType leaves the default IfcLampTypeEnum value; any other
            // string must name a member or Enum.Parse throws ArgumentException.
            if (!string.IsNullOrEmpty(sPredefinedType)) { this.PredefinedType = (IfcLampTypeEnum)Enum.Parse(typeof(IfcLampTypeEnum), sPredefinedType); }
        }
    }
    public class IfcLibraryInformation : EdmInstance, IfcLibrarySelect
    {
        IfcOrganization refPublisher;
        IfcCalendarDate refVersionDate;
        EdmAggregate<IfcLibraryReference> aggLibraryReference;

        public IfcLabel Name { get; private set; }
        public IfcLabel Version { get; private set; }
        public IfcOrganization Publisher { get { return refPublisher == null ? null : ObjectStore.Get(refPublisher); } }
        public IfcCalendarDate VersionDate { get { return refVersionDate == null ? null : ObjectStore.Get<IfcCalendarDate>(refVersionDate); } }
        public EdmAggregate<IfcLibraryReference> LibraryReference { get { return aggLibraryReference == null ? null : ObjectStore.Get(aggLibraryReference); } }

        /// <summary>
        /// Reads Name and Version first, then three id columns. Each id is resolved at load, so the
        /// getters only pass the stored objects back through ObjectStore.Get.
        /// </summary>
        protected override void LoadValues(DataRow row)
        {
            this.Name = (IfcLabel)row.Field<string>("Name");
            this.Version = (IfcLabel)row.Field<string>("Version");
            int? oPublisher = row.Field<int?>("Publisher"); if (oPublisher != null) { refPublisher = ObjectStore.Get<IfcOrganization>((int)oPublisher); }
            int? oVersionDate = row.Field<int?>("VersionDate"); if (oVersionDate != null) { refVersionDate = ObjectStore.Get<IfcCalendarDate>((int)oVersionDate); }
            // LibraryReference is an id for an aggregate of IfcLibraryReference entries; a DBNull
            // id leaves the getter returning null.
            int? oLibraryReference = row.Field<int?>("LibraryReference"); if (oLibraryReference != null) { aggLibraryReference = ObjectStore.Get<EdmAggregate<IfcLibraryReference>>((int)oLibraryReference); }
        }
    }
    public class IfcLibraryReference : IfcExternalReference, IfcLibrarySelect
    {
        EdmAggregate<IfcLibraryInformation> invAggReferenceIntoLibrary;

        public EdmAggregate<IfcLibraryInformation> ReferenceIntoLibrary
        {
            get { return invAggReferenceIntoLibrary == null ? null : ObjectStore.Get(invAggReferenceIntoLibrary); }
        }


        protected override void LoadValues(DataRow row)
        {
            base.LoadValues(row);
            // Reads one id after the IfcExternalReference columns and fetches the aggregate of
            // IfcLibraryInformation it names; DBNull leaves ReferenceIntoLibrary null.
            int? oReferenceIntoLibrary = row.Field<int?>("ReferenceIntoLibrary"); if (oReferenceIntoLibrary != null) { invAggReferenceIntoLibrary = ObjectStore.Get<EdmAggregate<IfcLibraryInformation>>((int)oReferenceIntoLibrary); }
        }
    }
}
