/*
 * Links dynamic GUI data rows to a project: the mapper reads table function_program_data_project
 * and resolves each row's project_no column to a ProjectEntity, exposed through Project.
 */
using Infrastructure;
using Infrastructure.ORM.Attribute;
using System;
using Domain.DynGui;
namespace Domain
{
    public class FunctionProgramDataProject : DynGuiData
    {       
        public ProjectEntity Project { get; set; }
    }
    public class FunctionProgramDataProjectMapper : DynGuiDataMapper<FunctionProgramDataProject>
    {
        public FunctionProgramDataProjectMapper()
            : base("function_program_data_project")
        {
            // The foreign key is declared with TEXT storage and String data type, so project_no is
            // matched as text.
            BelongsTo<ProjectEntity>("project_no").BindTo<ProjectEntity>(x => x.Project).ForeignKeyType(new AttributeType(AttributeStorageType.TEXT, AttributeDataType.String));
        }
    }
}
