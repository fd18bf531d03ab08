#pragma warning disable 1591

using System;
using System.Runtime.InteropServices;

namespace DraleLin
{
    /// <summary>
    /// Used internally to determine what happens with the results of executing ZEBI commands.
    /// In the case of HTTP post, ZebiResult is used to determine whether HTTP post completed without error
    /// regardless of what happens with the ZEBI command.
    /// </summary>
    class ZebiResult
    {
        /// <summary>
        /// Reply text from the command; stays empty until a reply is stored.
        /// </summary>
        public String   m_result;
        public Exception m_exception;
        public bool     m_errorOnPost;

        public ZebiResult()
        {
            m_result = String.Empty;
            m_exception = null;
            m_errorOnPost = false;
        }

        /// <summary>
        /// U1 marshals the result as a single byte for native callers. A result counts as failed
        /// only when an exception was recorded.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsFailed()
        {
            return null != m_exception;
        }

        /// <summary>
        /// A post failure needs both the post flag and an exception; the flag alone does not count.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsFailedPost()
        {
            return (m_errorOnPost && null != m_exception);
        }
    }

}
