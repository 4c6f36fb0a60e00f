/*
 * Base for room entities stored through the ORM that carry an image and answer permission checks.
 * Subclasses supply RdsType and the read-only rule, and image editing is allowed exactly when that
 * rule says the room is not read-only.
 */
using System;
using System.Text;
using Infrastructure.ORM;

namespace Domain
{
    public abstract class AbstractRoom : DbParametricItem, ISupportImage, IPermissionCheck
    {
        public abstract RDSStatus RdsType { get; set; }

        public int Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string RoomFunctionNumber { get; set; }

        public string Note { get; set; }

        public decimal ProgramArea { get; set; }

        public string FullName { get; set; }

        public string FunctionNumberAndName
        {
            get
            {
                // Builds "number - name" and appends ", description" only when Description is
                // non-empty. For example, 101, Office and North wing give "101 - Office, North
                // wing", while an empty description gives "101 - Office".
                StringBuilder s = new StringBuilder();
                s.AppendFormat("{0} - {1}", RoomFunctionNumber, Name);
                if (!String.IsNullOrEmpty(Description))
                {
                    s.Append(", ").Append(Description);
                }
                return s.ToString();
            }
        }

        public DateTime Created { get; set; }

        public GaltenixUser CreatedBy { get; set; }

        public bool CanManipulateImage(IUserPermission userPermission)
        {
            return !IsReadOnly(userPermission);
        }

        public abstract bool IsReadOnly(IUserPermission user);
    }
}
