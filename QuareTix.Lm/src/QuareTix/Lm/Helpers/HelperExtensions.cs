using QuareTix.Lm.Models;
using Newtonsoft.Json;
using System;

namespace QuareTix.Lm.Helpers
{
    /// <summary>
    /// This class extends the base library functionality
    /// </summary>
    public static class HelperExtensions
    {
        /// <summary>
        /// converts the license object to json
        /// </summary>
        /// <param name="lic"></param>
        /// <returns></returns>
        public static string ToJson(this LicenseValues lic)
        {
            // https://www.tutorialsteacher.com/linq/linq-json
            return JsonConvert.SerializeObject(lic);
        }
        /// <summary>
        /// This function partial evaluates a function
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <typeparam name="T2"></typeparam>
        /// <typeparam name="R"></typeparam>
        /// <param name="f"></param>
        /// <param name="t1"></param>
        /// <returns></returns>
        public static Func<T2, R> Apply<T1, T2, R>(this Func<T1, T2, R> f, T1 t1) =>
            t2 => f(t1, t2);
    }
}
