/*
 * Turns exit codes into short English messages from either a raw int or an ExitCode; the int
 * overload casts and defers to the enum overload, which picks the text with a switch.
 */
namespace JalriBex.Consts
{
    /// <summary>
    /// Stateless: both members are static, so no instance is needed.
    /// </summary>
    public class ExitMsg
    {
        /// <summary>
        /// The cast never fails on an undefined value, so an int with no ExitCode member
        /// falls through the switch and yields an empty string.
        /// </summary>
        public static string Translate(int code)
        {
            // An int such as 12 casts to FAILURE_DESKTOP_SWITCHING and gets that case's text,
            // while 9 has no member and gets an empty string.
            return ExitMsg.Translate((ExitCode)code);
        }

        /// <summary>
        /// Every ExitCode member has a case here, so only values outside the enum come back empty;
        /// a member added without a case would also come back empty.
        /// </summary>
        public static string Translate(ExitCode code)
        {
            // Stays empty when no case matches, which is the result for undefined values.
            string str = "";
            switch (code)
            {
                case ExitCode.TROUBLE:
                    str = "Unknown error";
                    break;
                case ExitCode.OK:
                    str = "Success";
                    break;
                case ExitCode.REQUEST_CHILD_MODE:
                    str = "Change mode: to Child mode";
                    break;
                case ExitCode.REQUEST_PARENT_MODE:
                    str = "Change mode: to Parent mode";
                    break;
                case ExitCode.STEAM_DLL_NOT_FOUND:
                    str = "Steam: dll-files not found";
                    break;
                case ExitCode.STEAM_CLIENT_NO_STARTED:
                    str = "Steam: Steam-client not started";
                    break;
                case ExitCode.STEAM_API_INITIALIZATION_FAILED:
                    str = "Steam: API not initialized";
                    break;
                case ExitCode.STEAM_USER_NOT_LOGGED_IN:
                    str = "Steam: Steam-user not logged in";
                    break;
                case ExitCode.VERIFY_AUTH_COOKIE_CHECK_ERROR:
                    str = "Authenticated cookie: check error";
                    break;
                case ExitCode.VERIFY_AUTH_COOKIE_RETRIEVING_ERROR:
                    str = "Authenticated cookie: verification error";
                    break;
                case ExitCode.FAILURE_DESKTOP_CREATION:
                    str = "Panda desktop: can't created";
                    break;
                case ExitCode.FAILURE_DESKTOP_OPENING:
                    str = "Panda desktop: can't opened";
                    break;
                case ExitCode.FAILURE_DESKTOP_SWITCHING:
                    str = "Panda desktop: can't switch to";
                    break;
                case ExitCode.FAILURE_NO_INIT_DESKTOP:
                    str = "Panda desktop: can't initialize";
                    break;
            }
            return str;
        }
    }
}
