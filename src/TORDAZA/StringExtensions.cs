/*
 * String extensions for paths and escapes; each returns a new string, and neither accepts null, on
 * which Replace throws.
 */
using System;
using System.Text.RegularExpressions;

namespace TORDAZA
{
    public static class StringExtensions
    {
        public static string CleanPath(this string path)
        {
            return path.Replace('\\', '/');
        }

        // Turns each \uXXXX escape into its character.
        public static string GetStringFromUnicode(this string text)
        {
            return Regex.Replace(text, @"\\u([0-9a-fA-F]{4})", m => ((char)Convert.ToInt32(m.Groups[1].Value, 16)).ToString());
        }
    }
}
