/*
 * Process-wide publish/subscribe bus keyed by the exact message type. Configure appends a handler
 * to that type's list, Subscribe removes one, and Resolve2 calls every handler stored for the
 * type. A single static instance is shared through Instance(), and each list is locked on itself
 * while it is read or changed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Diagnostics;
using NwbqDLYCsRhOH9WR9Xh;
using Services;

namespace Messaging.Bus
{
    internal class EventBus : IServiceHost
    {
        private static readonly IServiceHost instance;

        private readonly ConcurrentDictionary<Type, List<Delegate>> handlers;

        public EventBus()
        {
            handlers = new ConcurrentDictionary<Type, List<Delegate>>();
        }

        static EventBus()
        {
            instance = new EventBus();
        }

        internal static IServiceHost Instance()
        {
            return instance;
        }

        [DebuggerStepThrough]
        public void Resolve2<TMessage>(TMessage message) where TMessage : ModelBase
        {
            // Lookup uses the static type argument, so handlers registered for a base type are not
            // called for messages of a derived type.
            if (handlers.TryGetValue(typeof(TMessage), out var value))
            {
                Delegate[] array;
                lock (value)
                {
                    // The snapshot is taken under the lock and invoked outside it, so handlers may
                    // add or remove handlers without deadlock. An exception from one handler stops
                    // the ones after it.
                    array = value.ToArray();
                }
                for (int i = 0; i < array.Length; i++)
                {
                    Action<TMessage> action = (Action<TMessage>)array[i];
                    action(message);
                }
            }
        }

        public void Configure<TMessage>(Action<TMessage> handler) where TMessage : ModelBase
        {
            List<Delegate> orAdd = handlers.GetOrAdd(typeof(TMessage), (Type t) => new List<Delegate>());
            lock (orAdd)
            {
                orAdd.Add(handler);
            }
        }

        public void Subscribe<TMessage>(Action<TMessage> handler) where TMessage : ModelBase
        {
            if (handlers.TryGetValue(typeof(TMessage), out var value))
            {
                lock (value)
                {
                    value.Remove(handler);
                }
            }
        }

        public void Dispose()
        {
            handlers.Clear();
        }
    }

}
