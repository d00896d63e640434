/*
 * Keeps a process-wide list of typed callbacks; Raise calls, in registration order, each one whose
 * delegate type fits Action<T>, and ClearCallbacks drops them all.
 */
using System;
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public static class DomainEvents
    {
        private static List<Delegate> actions;

        public static void ClearCallbacks()
        {
            actions = null;
        }

        public static void Raise<T>(T args) where T : IDomainEvent
        {
            // Before any Register, or after ClearCallbacks, raising does nothing.
            if (actions != null)
                foreach (var action in actions)
                {
                    if (action is Action<T>)
                        ((Action<T>)action)(args);
                }
        }

        public static void Register<T>(Action<T> callback) where T : IDomainEvent
        {
            if (actions == null)
                actions = new List<Delegate>();

            actions.Add(callback);
        }
    }
}
