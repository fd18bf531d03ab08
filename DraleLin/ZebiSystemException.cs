using System;

namespace DraleLin
{
    /// <summary>
    /// A failure the storage array reported. m_zebiException holds the array's own message, code
    /// and details; a wrapper takes them over from the exception it wraps.
    /// </summary>
    public class ZebiSystemException : Exception
    {
        public ZebiExceptionJson m_zebiException;

        public ZebiSystemException(string message, Exception innerException)
            : base(message, innerException)
        {
            ZebiSystemException inner = innerException as ZebiSystemException;
            m_zebiException = (null != inner) ? inner.m_zebiException : new ZebiExceptionJson(message);
        }
    }

    /// <summary>
    /// The storage array could not be reached: no http(s) reply came back.
    /// </summary>
    public class TdpsHttpConnectionException : Exception
    {
        public TdpsHttpConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
