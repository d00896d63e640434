/*
 * Runs the registered operations in order, passing each one's result to the next, and throws as
 * soon as one sets Error. Register returns the pipeline so calls can be chained.
 */
using System;
using System.Collections.Generic;

namespace QuareTix.MeteoSyn.Api
{
    public class Pipeline<T>
    {
        private readonly List<IOperation<T>> operations = new List<IOperation<T>>();

        public Pipeline<T> Register(IOperation<T> operation)
        {
            operations.Add(operation);

            return this;
        }

        public T Execute(T current)
        {
            foreach (var operation in operations)
            {
                current = operation.Execute(current);

                if (operation.Error)
                {
                    // The message names only the operation's type, and the value it returned is
                    // dropped.
                    throw new Exception("pipeline exception at " + operation.GetType()?.ToString());
                }
            }

            return current;
        }
    }
}
