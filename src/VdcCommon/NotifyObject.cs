/*
 * Backs a property with a value that reports a change under the property's name, and only when the
 * value really changes.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace VdcCommon
{
    /// <summary>
    /// Holds a property's value and reports a change under the property's name.
    /// </summary>
    public class NotifyObject<T>
    {
        private T _value;
        private string _name;
        private Action<string> _raise;

        public NotifyObject(T value, Expression<Func<T>> property, object owner, Action<string> raise)
        {
            _value = value;
            // Takes the name from a lambda such as () => this.IsVisible, giving "IsVisible"; a
            // body that is not a plain member access throws InvalidCastException.
            _name = ((MemberExpression)property.Body).Member.Name;
            _raise = raise;
        }

        public T Value
        {
            get { return _value; }
            set
            {
                // Uses default equality, so setting true over true raises nothing.
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                _raise(_name);
            }
        }
    }
}
