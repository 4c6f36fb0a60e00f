/*
 * Concrete non-generic list of Behavior objects that XAML can create.
 */
using System.Collections.Generic;
using Microsoft.Xaml.Behaviors;

namespace Frontend.WPF.Input {
    public class BehaviorCollection : List<Behavior> {

    }
}
