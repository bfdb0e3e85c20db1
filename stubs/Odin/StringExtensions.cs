// Stand-in for Odin Inspector (Sirenix.Utilities): the string helper the game calls.
namespace Sirenix.Utilities
{
    public static class StringExtensions
    {
        /// <summary>
        /// True for null, "" or a string of only white space.
        /// </summary>
        public static bool IsNullOrWhitespace(this string str)
        {
            return string.IsNullOrWhiteSpace(str);
        }
    }
}
