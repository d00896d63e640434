/*
 * Routes events to handlers by the exact event type given as the generic argument, through one
 * shared static instance. Subscribe adds a handler to the list for that type and Unsubscribe
 * removes it. Publish copies the list under its lock and calls each handler on the caller's
 * thread, so publishing an event through a base type reaches no subscriber of a subclass. Dispose
 * drops every subscription at once.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;

// ReSharper disable once CheckNamespace
namespace QuareTix.Lm
{
    internal class EventAggregator : IEventAggregator
    {
        internal static IEventAggregator Instance { get; } = new EventAggregator();

        /// <summary>
        /// Each list is locked on its own while it is read or changed; the dictionary itself is a
        /// ConcurrentDictionary, so adding a new type needs no outer lock.
        /// </summary>
        private readonly ConcurrentDictionary<Type, List<object>> _actions = new ConcurrentDictionary<Type, List<object>>();

        [DebuggerStepThrough]
        public void Publish<T>(T message) where T : IApplicationEvent
        {
            if (_actions.TryGetValue(typeof(T), out var listAction))
            {
                object[] snapshot;
                lock (listAction)
                {
                    // Handlers run from this copy outside the lock, so a handler may subscribe or
                    // unsubscribe without changing the list being enumerated and without holding
                    // the lock. A handler that throws stops the handlers after it and the
                    // exception reaches the publisher.
                    snapshot = listAction.ToArray();
                }
                foreach (var x in snapshot)
                {
                    ((Action<T>)x).Invoke(message);
                }
            }
        }

        public void Subscribe<T>(Action<T> action) where T : IApplicationEvent
        {
            var listAction = _actions.GetOrAdd(typeof(T), (t) => new List<object>());
            lock (listAction)
            {
                // Adding the same delegate twice makes it run twice per Publish; each Unsubscribe
                // removes one of the copies.
                listAction.Add(action);
            }
        }

        public void Unsubscribe<T>(Action<T> action) where T : IApplicationEvent
        {
            if (_actions.TryGetValue(typeof(T), out var listAction))
            {
                lock (listAction)
                {
                    listAction.Remove(action); // Warning possible copy modified
                }
            }
        }

        public void Dispose()
        {
            _actions.Clear();
        }
    }
}
