// Stand-in for the maker's CommonLib.LogExceptionError, which can't be had. The game only
// names it in `using static`, so it holds nothing.
namespace CommonLib
{
    public static class LogExceptionError
    {
    }
}
