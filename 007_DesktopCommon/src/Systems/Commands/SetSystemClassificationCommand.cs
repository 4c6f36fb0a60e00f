using Desktop.Common.DynGui.GuiElements;
using Domain;
using Frontend.Infrastructure.Notification;
using Ninject;

using System.Linq.Expressions;
using Desktop.Common.Commands;
using Languages;

namespace Desktop.Common.Systems.Commands
{
    /// <summary>
    /// Class SetSystemClassificationCommand.
    /// </summary>
    public class SetSystemClassificationCommand : DesktopCommand
    {
        private readonly ILegacyDialog legacyDialog;

        /// <summary>
        /// Initializes a new instance of the <see cref="SetSystemClassificationCommand"/> class.
        /// </summary>
        public SetSystemClassificationCommand(Mediator scope, ILegacyDialog legacyDialog) : base(scope)
        {
            this.legacyDialog = legacyDialog;
        }

        /// <summary>
        /// Gets or sets the type of the classification.
        /// </summary>
        /// <value>The type of the classification.</value>
        public ClassificationType ClassificationType { get; set; }

        /// <summary>
        /// Gets the title of the command (for logging and troubleshooting purposes).
        /// </summary>
        public override string Title
        {
            get { return Language.GetLang("LANG_CLASSIFICATION"); }
        }

        /// <summary>
        /// Executes the command behavior.
        /// </summary>
        /// <param name="parameter">Custom parameter passed to the command when it is executed.
        /// If command gets executed from Dynamo Node, parameter will be Dynamo Node itself.</param>
        protected override void ExecuteCore(object parameter)
        {
            // The picker returns asynchronously through the callback; parameter is captured so the
            // chosen entry reaches the element that invoked the command. The picker is opened with
            // read permission only.
            legacyDialog.ClassificationSingle(ClassificationType, classification => AssignClassification(parameter, classification), PermissionLevel.Read);
        }

        protected override System.Collections.Generic.IEnumerable<IStaticPermissionCheck> GetMinimumPermissions()
        {
            // No minimum permissions are required to run this command.
            return EmptyPermissionChecks;
        }

        private static void AssignClassification(object parameter, ClassificationEntry classification)
        {
            // A missing invoking element or a cancelled picker ends quietly without setting any
            // result.
            if (parameter == null || classification == null)
            {
                return;
            }
            // Any non-null parameter must be a GuiElementButton; another type throws
            // InvalidCastException here.
            var dynamoNode = (GuiElementButton)parameter;
            dynamoNode.SetCommandResult(classification);
        }
    }
}
