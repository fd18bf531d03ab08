using System;
using System.Collections.Generic;

namespace DraleLin
{
    public static class TMarshal
    {
        /// <summary>
        /// The array answers a property list with one value per name asked, in the same order. A
        /// missing or empty value gives the fallback.
        /// </summary>
        public static string GetIndexedSystemProperty(int index, string[] values, string fallback)
        {
            if (null != values && index < values.Length && !String.IsNullOrEmpty(values[index]))
            {
                return values[index];
            }
            return fallback;
        }

        /// <summary>
        /// The messages of every inner exception, outermost first; empty when there is none.
        /// </summary>
        public static string GetExceptionInnerMessage(Exception exception)
        {
            List<string> messages = new List<string>();
            for (Exception inner = (null != exception) ? exception.InnerException : null; null != inner; inner = inner.InnerException)
            {
                messages.Add(inner.Message);
            }
            return String.Join(" ", messages.ToArray());
        }
    }
}
