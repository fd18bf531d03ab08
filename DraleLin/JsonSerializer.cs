/*
 * Turns call arguments into the UTF-8 bytes of a JSON array that holds the arguments in order, and
 * turns JSON response text back into status and response objects. Every SerializeCallBytes
 * overload wraps its values in square brackets. Strings and string arrays go through the one
 * JavaScriptSerializer, and each flag is added as the text MarshalBool returns for it. The
 * deserializers pass the text to that same serializer with a target type. The constructor creates
 * the serializer and the encoding once, and every later call reuses them.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Web.Script.Serialization;

namespace DraleLin
{
    /// <summary>
    /// Converts an object of type request or response into a JSON formatted string or a byte array.
    /// Converts a JSON formatted string into a response object.
    /// </summary>
    partial class JsonSerializer
	{
        /// <summary>
        /// UTF-8, JSON's encoding: ASCII text gives the same bytes, and other characters reach
        /// the storage system as they are.
        /// </summary>
        private   Encoding                          m_ascii;
        /// <summary>
        /// Used in both directions. Serializing a string argument escapes quotes, backslashes and
        /// control characters, so a"b is written as "a\"b" and can't break the array's structure.
        /// </summary>
        private   JavaScriptSerializer              m_msftSerializer;

        public JsonSerializer()
		{
            m_msftSerializer = new JavaScriptSerializer();
            if (null == m_msftSerializer)
            {
                throw new Exception( "Failed to allocate JSON script serializer");
            }
            // The false argument only leaves the byte order mark out of GetPreamble. GetBytes
            // never adds one, so each request's bytes start with the '[' byte.
            m_ascii = new UTF8Encoding(false);
            if (null == m_ascii)
            {
                throw new Exception("Failed to allocate JSON ascii serializer");
            }
		}

        #region APIs for serializing TDP API.
        /// <summary>
        /// The whole request object becomes the only element of the argument array, so its JSON
        /// object text is sent as [{...}].
        /// </summary>
        public byte[] SerializeCallBytes(DisconnectSnapshotRequest disconnectRequest)
        {
            String   serializedObject = m_msftSerializer.Serialize( disconnectRequest );
            serializedObject = "[" + serializedObject + "]";
            return m_ascii.GetBytes(serializedObject);
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <param name="param3Bool"></param>
        /// <param name="param4Bool"></param>
        /// <param name="param5Bool"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String param1, 
                                        String param2, 
                                        [MarshalAs(UnmanagedType.U1)] bool param3Bool, 
                                        [MarshalAs(UnmanagedType.U1)] bool param4Bool, 
                                        [MarshalAs(UnmanagedType.U1)] bool param5Bool)
        {
            // Each value is tied to its parameter by position, not by name, so the order of the
            // appends is the order of the arguments. For example, ("pool/ds", "snap", ...) gives
            // ["pool/ds","snap",f3,f4,f5], where each f is MarshalBool's text for that flag. A
            // null string is written as null.
            StringBuilder    stringBuilder = new StringBuilder();
            String  serializedObject;
            
            stringBuilder.Append("[");
            // This overload appends straight into the builder and produces the same text as the
            // string-returning overload used for param2.
            m_msftSerializer.Serialize(param1, stringBuilder);
            stringBuilder.Append(",");
            serializedObject = m_msftSerializer.Serialize(param2);
            stringBuilder.Append(serializedObject);
            stringBuilder.Append(",");
            stringBuilder.Append(MarshalBool(param3Bool));
            stringBuilder.Append(",");
            stringBuilder.Append(MarshalBool(param4Bool));
            stringBuilder.Append(",");
            stringBuilder.Append(MarshalBool(param5Bool));
            stringBuilder.Append("]");
            serializedObject = stringBuilder.ToString();
            return m_ascii.GetBytes(serializedObject);
        }
           
        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2Bool"></param>
        /// <param name="param3Bool"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String param1,
                                        [MarshalAs(UnmanagedType.U1)] bool param2Bool,
                                        [MarshalAs(UnmanagedType.U1)] bool param3Bool)
        {
            // Gives a three-element array: the quoted string, then the two flag texts in parameter
            // order.
            StringBuilder stringBuilder = new StringBuilder();
            String serializedObject;

            stringBuilder.Append("[");
            m_msftSerializer.Serialize(param1, stringBuilder);
            stringBuilder.Append(",");
            stringBuilder.Append(MarshalBool(param2Bool));
            stringBuilder.Append(",");
            stringBuilder.Append(MarshalBool(param3Bool));
            stringBuilder.Append("]");
            serializedObject = stringBuilder.ToString();
            return m_ascii.GetBytes(serializedObject);
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param1Array"></param>
        /// <param name="param2Bool"></param>
        /// <param name="param3Bool"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String[] param1Array, 
                                        [MarshalAs(UnmanagedType.U1)] bool param2Bool,
                                        [MarshalAs(UnmanagedType.U1)] bool param3Bool)
        {
            // The array stays nested rather than being flattened into the list. For example,
            // {"a","b"} with two flags gives [["a","b"],f2,f3], which has three elements.
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("[" + m_msftSerializer.Serialize(param1Array));
            stringBuilder.Append("," + MarshalBool(param2Bool) + "," + MarshalBool(param3Bool) + "]");
            String serializedObject = stringBuilder.ToString();
            return m_ascii.GetBytes(serializedObject.ToString());
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param1Array"></param>
        /// <param name="param2Bool"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String[] param1Array,
                                        [MarshalAs(UnmanagedType.U1)] bool param2Bool)
        {
            // Same layout as the overload above, but without the last flag: [["a","b"],f2].
            StringBuilder stringBuilder = new StringBuilder();

            stringBuilder.Append("[" + m_msftSerializer.Serialize(param1Array));
            stringBuilder.Append("," + MarshalBool(param2Bool) + "]");
            String serializedObject = stringBuilder.ToString();
            return m_ascii.GetBytes(serializedObject.ToString());
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param1"></param>
        /// <param name="param2"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String param1, String param2)
        {
            // The private SerializeCall builds the text ["p1","p2"], which is then encoded to
            // bytes.
            string serializedObject = SerializeCall(param1, param2);
            return m_ascii.GetBytes(serializedObject.ToString());
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String param)
        {
            // A single string becomes a one-element list, so abc gives ["abc"].
            string serializedObject = "[" + m_msftSerializer.Serialize(param) + "]";
            return m_ascii.GetBytes(serializedObject.ToString());
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="paramArray"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String[] paramArray)
        {
            // The array is one argument, so {"x","y"} gives [["x","y"]]. An empty array gives
            // [[]], and a null array gives [null].
            string serializedObject = "[" + m_msftSerializer.Serialize(paramArray) + "]";
            return m_ascii.GetBytes(serializedObject);
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param1String"></param>
        /// <param name="param2Array"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String param1String, String[] param2Array)
        {
            // For example, ("pool", {"a","b"}) gives ["pool",["a","b"]].
            string serializedObject = "[" + m_msftSerializer.Serialize(param1String);
            string paramArray = m_msftSerializer.Serialize(param2Array);

            serializedObject += "," + paramArray;
            serializedObject += "]";

            return m_ascii.GetBytes(serializedObject.ToString());
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <param name="param1String"></param>
        /// <param name="param2String"></param>
        /// <param name="param3String"></param>
        /// <param name="param4Array"></param>
        /// <returns></returns>
        public byte[] SerializeCallBytes(String param1String, String param2String, String param3String, String[] param4Array)
        {
            // Gives four elements, the last one a nested array: ["s1","s2","s3",["x"]].
            string serializedObject = "["   + m_msftSerializer.Serialize(param1String) + ",";
            serializedObject +=               m_msftSerializer.Serialize(param2String) + ",";
            serializedObject +=               m_msftSerializer.Serialize(param3String);
            string paramArray =               m_msftSerializer.Serialize(param4Array);

            serializedObject += "," + paramArray;
            serializedObject += "]";

            return m_ascii.GetBytes(serializedObject.ToString());
        }

        /// <summary>
        /// Serialize API to be passed to the storage system
        /// </summary>
        /// <returns></returns>
        public byte[] SerializeCallBytes()
        {
            // An empty argument list, which encodes to just the two bytes of [].
            string serializedObject = "[]";
            return m_ascii.GetBytes(serializedObject);
        }
        #endregion

        #region APIs for deserializing the Agent API responses.
        /// <summary>
        /// The serializer builds the result through the type's parameterless constructor and then
        /// sets the public fields named in the JSON, so any field missing from the text keeps its
        /// constructor default. Text that isn't valid JSON makes Deserialize throw an
        /// ArgumentException.
        /// </summary>
        public DisconnectSnapshotResponse DeserializeDisconnectSnapshot(string disconnectResponseStr)
        {
            DisconnectSnapshotResponse disconnectResponse = new DisconnectSnapshotResponse();
            // The value returned is the one the serializer builds. The JSON text null gives a null
            // result.
            disconnectResponse = m_msftSerializer.Deserialize<DisconnectSnapshotResponse>(disconnectResponseStr);
            return disconnectResponse;
        }

        /// <summary>
        /// Expects a JSON array of strings, for example ["a","b"] gives { "a", "b" }.
        /// </summary>
        public string[] DeserializeStringArray(string stringArray)
        {
            string[] stringArrayResponse = { };
            stringArrayResponse = m_msftSerializer.Deserialize<string[]>(stringArray);
            return stringArrayResponse;
        }

        /// <summary>
        /// Expects a JSON array of LUN status objects, each one filled field by field as described
        /// for DeserializeDisconnectSnapshot.
        /// </summary>
        public List<ZebiLunStatus> DeserializeLunArray(string lunArray)
        {
            List<ZebiLunStatus> luns = new List<ZebiLunStatus>();
            luns = m_msftSerializer.Deserialize<List<ZebiLunStatus>>(lunArray);
            return luns;
        }

        public List<ZebiDatasetStatus> DeserializeDatasetArray(string datasetArray)
        {
            List<ZebiDatasetStatus> datasets = new List<ZebiDatasetStatus>();
            datasets = m_msftSerializer.Deserialize<List<ZebiDatasetStatus>>(datasetArray);
            return datasets;
        }
       
        /// <summary>
        /// Inside this method the parameter's name shadows the type's name. The expression argument
        /// to Deserialize is the string parameter, while new and the type argument still refer to
        /// the class.
        /// </summary>
        public TDPSInstallableVersion DeserializeTDPSInstallableVersion(string TDPSInstallableVersion)
        {
            TDPSInstallableVersion version = new TDPSInstallableVersion();
            version = m_msftSerializer.Deserialize<TDPSInstallableVersion>(TDPSInstallableVersion);
            return version;
        }

        /// <summary>
        /// Builds the error object. If the text has no message, it keeps the "Unknown error"
        /// default set by InitializeZebiException.
        /// </summary>
        public ZebiExceptionJson DeserializeZebiExceptionJson(string zebiExceptionStr)
        {
            ZebiExceptionJson zebiException = new ZebiExceptionJson();
            zebiException = m_msftSerializer.Deserialize<ZebiExceptionJson>(zebiExceptionStr);
            return zebiException;
        }

        public SyncReplicationStatus_V2_5 DeserializeSyncReplicationStatus(string responseStr)
        {
            SyncReplicationStatus_V2_5 response;

            response = m_msftSerializer.Deserialize<SyncReplicationStatus_V2_5>(responseStr);
            return response;
        }

        /// <summary>
        /// Expects a JSON array and returns one configuration object for each element.
        /// </summary>
        public List<SyncReplicationPoolPairConfig_V2_5> DeserializeSyncReplicationPools(string responseStr)
        {
            List<SyncReplicationPoolPairConfig_V2_5> replicationPoolPairs;

            replicationPoolPairs = m_msftSerializer.Deserialize<List<SyncReplicationPoolPairConfig_V2_5>>(responseStr);
            return replicationPoolPairs;
        }

        public ZebiException DeserializeZebiException(string responseStr)
        {
            ZebiException    zebiEx;
            zebiEx = m_msftSerializer.Deserialize<ZebiException>(responseStr);
            return zebiEx;
        }
        #endregion

        /// <summary>
        /// Any single object becomes the only element of the argument list. For a string x it gives
        /// ["x"], the same bytes as SerializeCallBytes(string).
        /// </summary>
        public byte[] SerializeCallBytesTemplate<ItemType>(ItemType objectToSerialize)
        {
            string serializedObject = m_msftSerializer.Serialize(objectToSerialize);
            serializedObject = "[" + serializedObject + "]";
            return m_ascii.GetBytes(serializedObject);
        }

        #region Private Helpers
        /// <summary>
        /// Returns the bare JSON array text, with no outer argument brackets.
        /// </summary>
        private string SerializeStringArray (string[] paramArray)
        {
            string testString =   m_msftSerializer.Serialize(paramArray);
            return testString;
        }

        /// <summary>
        /// String-returning form of the public overload that takes an array and two flags. It
        /// produces the same [[...],f2,f3] layout.
        /// </summary>
        private string SerializeCall ( String[] param1Array, [MarshalAs (UnmanagedType.U1)] bool param2Bool, [MarshalAs(UnmanagedType.U1)] bool param3Bool)
        {
            String serializedobj =   m_msftSerializer.Serialize(param1Array);
            return "[" + serializedobj + "," + MarshalBool(param2Bool) + "," + MarshalBool(param3Bool) + "]";
        }

        private string SerializeCall(string[] paramArray)
        {
            return "[" + m_msftSerializer.Serialize(paramArray) + "]";
        }

        /// <summary>
        /// The SerializeCallBytes(string, string) overload relies on this helper for its text.
        /// </summary>
        private string SerializeCall (String param1, String param2)
        {
            return "[" + m_msftSerializer.Serialize(param1) + "," + m_msftSerializer.Serialize(param2) + "]";
        }

        private string SerializeCall(string param)
        {
            return "[" + m_msftSerializer.Serialize(param) + "]";
        }
        #endregion
    }
}
