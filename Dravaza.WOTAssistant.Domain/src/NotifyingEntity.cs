/*
 * Base class that raises PropertyChanged with a property name taken from a lambda such as () =>
 * Value rather than from a string.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Dravaza.WOTAssistant.Domain
{
    public class NotifyingEntity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(Expression<Func<T>> expression)
        {
            // Copying the handler to a local keeps a concurrent unsubscribe from nulling it
            // between the check and the call.
            var handler = PropertyChanged;

            if (handler == null)
            {
                return;
            }

            // A conversion node wrapping the member, such as boxing when T is object, is
            // unwrapped; a body that is not a member access throws InvalidCastException.
            var memberExpression = ((expression.Body is UnaryExpression)
                                        ? (MemberExpression) ((UnaryExpression) expression.Body).Operand
                                        : (MemberExpression) expression.Body);
            var propertyName = memberExpression.Member.Name;
            handler(this, new PropertyChangedEventArgs(propertyName));
        } 
    }
}
