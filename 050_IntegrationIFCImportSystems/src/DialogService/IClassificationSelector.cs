/*
 * Declares a classification picker that returns the chosen ClassificationEntry through a callback
 * instead of a return value.
 */
using System;
using Domain;

namespace Integration.IFCImport.Systems.DialogService
{
    public interface IClassificationSelector
    {
        void SelectClassification(Action<ClassificationEntry> callback);
    }
}
