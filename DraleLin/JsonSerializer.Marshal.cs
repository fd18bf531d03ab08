namespace DraleLin
{
    partial class JsonSerializer
    {
        /// <summary>
        /// Booleans travel as quoted strings, e.g. "true".
        /// </summary>
        public string MarshalBool(bool value)
        {
            return Module1.ToQuotedBoolean(value);
        }
    }
}
