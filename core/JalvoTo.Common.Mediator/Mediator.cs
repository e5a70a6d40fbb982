using System;
using System.Collections.Generic;
using System.Linq;

namespace JalvoTo.Common.Mediator
{
    /// <summary>
    /// Dispatches synchronously on the raising thread, in subscription order. Each raise works on a
    /// copy of the observer list, so a handler may raise another event or subscribe meanwhile.
    /// </summary>
    public class Mediator : IMediator
    {
        private readonly Dictionary<Type, List<object>> _observers = new Dictionary<Type, List<object>>();

        public void Subscribe<T>(IAmObserver<T> observer)
        {
            lock (_observers)
            {
                if (!_observers.TryGetValue(typeof(T), out var list))
                {
                    _observers[typeof(T)] = list = new List<object>();
                }
                list.Add(observer);
            }
        }

        public void RaiseEvent<T>(T eventArgs)
        {
            IAmObserver<T>[] observers;
            lock (_observers)
            {
                if (!_observers.TryGetValue(typeof(T), out var list))
                {
                    return;
                }
                observers = list.Cast<IAmObserver<T>>().ToArray();
            }
            foreach (var observer in observers)
            {
                observer.Handle(eventArgs);
            }
        }
    }
}
