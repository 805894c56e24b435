/*
 * Holds three string keys, each a constant, for local storage entries.
 */
namespace JalriBex.Consts
{
    public sealed class LocalStorage
    {
        public const string AUTH_COOKIE = "authCookie";
        public const string PIN_CODE = "PINCode";
        public const string INTER_URL = "intermediateURL";
    }
}
