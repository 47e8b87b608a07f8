// Stand-in for the game's script host API: the two native functions that the script calls.
namespace GTA.Native
{
    public enum Hash
    {
        GET_HASH_KEY,
        SET_PED_RELATIONSHIP_GROUP_HASH
    }

    public static class Function
    {
        public static T Call<T>(Hash hash, params object[] arguments)
        {
            return (T)Run(hash, arguments);
        }

        public static void Call(Hash hash, params object[] arguments)
        {
            Run(hash, arguments);
        }

        static object Run(Hash hash, object[] arguments)
        {
            if (hash == Hash.SET_PED_RELATIONSHIP_GROUP_HASH)
            {
                ((Ped)arguments[0]).RelationshipGroup = (int)arguments[1];
                return null;
            }
            // GET_HASH_KEY: the game's hash of a name, Jenkins one-at-a-time over the lower-cased text.
            uint key = 0;
            foreach (char c in ((string)arguments[0]).ToLowerInvariant())
            {
                key += c;
                key += key << 10;
                key ^= key >> 6;
            }
            key += key << 3;
            key ^= key >> 11;
            key += key << 15;
            return unchecked((int)key);
        }
    }
}
