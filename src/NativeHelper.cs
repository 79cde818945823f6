/*
 * Extracts the first key made of five hyphen-separated five-character word groups, returning an
 * empty string when none matches.
 */
using System.Text.RegularExpressions;

namespace LicenseCheck
{
    class NativeHelper
    {
        public static string MatchLicenseKey(string key)
        {

            Regex reg = new Regex(@"\b\w{5}-\w{5}-\w{5}-\w{5}-\w{5}\b");

            MatchCollection mc = reg.Matches(key);
            if (mc.Count == 0)
                return "";

            return mc[0].Value;
        }




    }
}
