using System;
using System.Collections.Generic;

namespace Gokit
{
    /// <summary>
    /// A value that, only when it changes, keeps the previous one in OldValue and calls action with
    /// the new one. OldValue starts as the initial value.
    /// </summary>
    public class NotificationObject<T>
    {
        public Action<T> action;
        T value;

        public T OldValue { get; private set; }

        public NotificationObject(T value) {
            this.value = value;
            OldValue = value;
        }

        public T Value {
            get { return value; }
            set {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                OldValue = this.value;
                this.value = value;
                if (action != null) action(value);
            }
        }
    } // NotificationObject
} // Gokit
