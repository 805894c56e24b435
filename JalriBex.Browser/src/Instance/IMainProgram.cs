/*
 * The program's entry contract: Main takes the parsed command line and returns the process exit
 * code.
 */
namespace JalriBex.Browser.Instance
{
    interface IMainProgram
    {
        int Main(CommandLine cmdLine);
    }
}
