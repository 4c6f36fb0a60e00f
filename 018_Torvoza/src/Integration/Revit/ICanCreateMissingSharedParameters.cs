/*
 * Creates missing shared parameters for Revit elements, running the changes through a
 * caller-supplied transaction wrapper.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;

namespace Integration.Revit
{
    public interface ICanCreateMissingSharedParameters
    {
        void CreateParameters(IEnumerable<Element> allInstances, Action<Action> transactionWrapper);
    }
}
