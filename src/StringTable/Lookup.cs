// Stand-in for the program's string table. The program keeps its own strings hidden behind
// numbered lookups; they stay hidden, so this class decodes nothing and every lookup answers
// the empty string.
namespace StringTable
{
    internal static class Lookup
    {
        internal static string Get(int id)
        {
            return GetDefault();
        }

        internal static string GetDefault()
        {
            return "";
        }
    }
}
