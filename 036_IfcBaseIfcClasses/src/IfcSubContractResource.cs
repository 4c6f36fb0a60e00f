/*
 * Adds a subcontractor and a job description to a construction resource. The subcontractor is
 * stored and returned as an untyped object, so callers must cast it themselves.
 */
using System;

using System.ComponentModel.DataAnnotations;


namespace Ifc.Base.IfcClasses
{
	[IfcPersistedEntity, Serializable]
	public class IfcSubContractResource : IfcConstructionResource
	{
		public Object SubContractor
		{
			get
			{
				return Attributes["SubContractor"];
			}
			set
			{
				SetAttribute("SubContractor", value);
			}
		}
		public IfcText JobDescription
		{
			get
			{
				return (IfcText)(String)Attributes["JobDescription"];
			}
			set
			{
				SetAttribute("JobDescription", (String)value);
			}
		}
	}
} // Namespace
