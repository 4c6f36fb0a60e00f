/*
 * ORM-backed report definition holding its name, module, parent, template references and ownership
 * flags, with a rule deciding who may change it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Infrastructure;
using Infrastructure.ORM;

namespace Domain
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class Report : DbParametricItem
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Module { get; set; }

        public string FlagNumber { get; set; }

        public int ParentId { get; set; }

        public string XslPath { get; set; }

        public string StaticChoices { get; set; }

        public DateTime CreatedAt { get; set; }

        public string CreatedBy { get; set; }

        public bool BuiltIn { get; set; }

        public bool Shared { get; set; }

        /// <summary>
        /// Reference to the file record containing XSL code.
        /// </summary>
        public string XslTemplateFileName { get; set; }

        /// <summary>
        /// Reference to the file record containing design code.
        /// </summary>
        public string DesignTemplateFileName { get; set; }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so built-in reports are read-only for everyone and
        /// admins may edit any other report. Other users may edit only reports whose CreatedBy
        /// matches their identity, and a null CreatedBy makes the report read-only for them.
        /// </summary>
        public bool IsReadOnly(IUserIdentity userIdentity, IUserPermission userPermission)
        {
            return BuiltIn || !userPermission.IsAdmin && (CreatedBy == null || !userIdentity.IsEqualTo(CreatedBy));
        }
    }
}
