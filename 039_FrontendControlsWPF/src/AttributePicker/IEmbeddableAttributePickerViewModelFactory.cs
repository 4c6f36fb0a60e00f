/*
 * Registration methods set up an in-use check, an availability check by string id and runtime
 * descriptors, and CreateViewModel then produces a picker view model.
 */
using System.Collections.Generic;
using Infrastructure.ORM;
using Infrastructure.ORM.Attribute;
using Infrastructure.ORM.Property;

namespace Frontend.Controls.WPF.AttributePicker
{
    public interface IEmbeddableAttributePickerViewModelFactory
    {
        void RegisterInUseCheck(System.Func<IAttribute, bool> isInUseFuncToUse);

        void RegisterIsAvailableCheck(System.Func<string, bool> isAttributeAvailable);

        void RegisterRuntimeAttributes(IEnumerable<IAttributeDescriptor> runtimeAttributes);

        IEmbeddableAttributePickerViewModel CreateViewModel();
    }
}
