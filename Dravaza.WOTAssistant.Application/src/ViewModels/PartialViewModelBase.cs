/*
 * Base classes for partial view models: Clear does nothing unless overridden, and the generic form
 * requires a typed Update.
 */
using Caliburn.Micro;

namespace Dravaza.WOTAssistant.Application.ViewModels
{
    public abstract class PartialViewModelBase : PropertyChangedBase, IPartialViewModel
    {
        public virtual void Clear()
        {
        }
    }

    public abstract class PartialViewModelBase<T> : PartialViewModelBase
        where T : class
    {
        public abstract void Update(T data);
    }
}
