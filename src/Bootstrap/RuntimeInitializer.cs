namespace Bootstrap
{
    internal static class RuntimeInitializer
    {
        /// <summary>
        /// Readies what the runtime needs before use: the CRC-32 table, which Crc32.ComputeHash
        /// refuses to run without. The table is built once, so any number of calls is safe.
        /// </summary>
        internal static void Initialize()
        {
            IniConfig.IniDocument.Crc32.InitializeDefault();
        }
    }
}
