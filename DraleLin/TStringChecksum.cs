/*
 * Collects strings as UTF-16 bytes in an in-memory buffer and hashes the whole buffer with MD5,
 * turning the digest into text through Module1.BytesToHexString. The checksum depends on both the
 * content and the order of appends; after Dispose the buffer is gone and later calls fail.
 */
using System;
using System.Text;
using System.Security;
using System.Security.Cryptography;
using System.IO;

namespace DraleLin
{
    internal class TStringChecksum : IDisposable 
    {
        private MemoryStream _memStream;

        public TStringChecksum()
        {
            _memStream = new MemoryStream(300);
        }

        public void AppendString(string stringToAdd)
        {
            try
            {
                // Two bytes per char, so "ab" adds 4 bytes; a null string throws here and is
                // rewrapped.
                byte[] szStrBytes = Encoding.Unicode.GetBytes(stringToAdd);

                _memStream.Write(szStrBytes, 0, szStrBytes.Length);
            }
            catch (Exception ex)
            {
                // Only the inner message is kept, not the original exception.
                throw new Exception(String.Format("Failed to append string to stream for checksum. error:{0}", ex.Message));
            }
        }

        public string CalculateChecksum()
        {
            string szChecksum = null;
            MD5 md5 = null;
            byte[] data;

            data = null;
            szChecksum = String.Empty;

            try 
            {
                md5 = MD5.Create();
                // Writes leave the position at the end, so without this rewind the hash would
                // cover no bytes.
                _memStream.Seek(0, SeekOrigin.Begin);
                data = md5.ComputeHash(_memStream);

                szChecksum = Module1.BytesToHexString(data);
            }
            catch(Exception ex)
            {
                throw new Exception(String.Format("Failed to calculate checksum for stream. error:{0}", ex.Message));
            }

            return szChecksum;
        }



        void CloseStream()
        {
            MemoryStream stream = _memStream;
            if(null != stream)
            {
                stream.Close();
                // Clearing the field makes a second Dispose do nothing.
                _memStream = null;
            }
        } 

        protected virtual void Dispose(bool disposing)
        {
            if(disposing)
            {
                CloseStream();
                return;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }



}
