/*
 * Static argument checks that throw standard exceptions: a null check that reads the captured
 * member's name from a lambda, and a file-existence check.
 */
using System;
using System.IO;
using System.Linq.Expressions;

namespace Guards
{
    internal static class GuardHelpers
    {
        public static class ArgumentGuard
        {
            public static void ThrowIfNull<T>(Expression<Func<T>> expression) where T : class
            {
                if (expression.Compile().Invoke() == null)
                {
                    throw new ArgumentNullException(GetMemberName<T>(expression));
                }
            }
            public static void ThrowIfFileMissing(string path)
            {
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException(path);
                }
            }
            private static string GetMemberName<T>(Expression<Func<T>> expression)
            {
                // For () => settings the body is a member access, which gives "settings". Any
                // other body shape makes this cast throw.
                return ((MemberExpression)expression.Body).Member.Name;
            }
        }
    }
}
