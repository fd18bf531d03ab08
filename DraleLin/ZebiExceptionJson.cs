/*
 * Packs an error's message, code, details and extra key/value data into a plain object that can be
 * serialized.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;

namespace DraleLin
{
    /// <summary>
    /// Zebi exception packaged for transmission via JSON
    /// </summary>
    public class ZebiExceptionJson
    {
        public string                       message;
        public string                       code;
        public string                       details;
        public Dictionary<string, string>   extendedData;

        public ZebiExceptionJson(string messageIn, string codeIn, string detailsIn)
        {
            InitializeZebiException();
            message = messageIn;
            code = codeIn;
            details = detailsIn;
        }

        public ZebiExceptionJson(string messageIn)
        {
            InitializeZebiException();
            message = messageIn;
        }

        public ZebiExceptionJson()
        {
            InitializeZebiException();
        }

        /// <summary>
        /// Every constructor calls this first, so any field the caller doesn't supply gets "Unknown
        /// error", an empty code, empty details and an empty dictionary. Because it is public, it
        /// can also reset an existing instance.
        /// </summary>
        public void InitializeZebiException()
        {
            message = "Unknown error";
            code = String.Empty;
            details = String.Empty;
            extendedData = new Dictionary<string, string>();
        }
    }
}
