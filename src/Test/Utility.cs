/*
 * Static helpers for loading and rendering pages: building web requests with fixed headers,
 * escaping non-ASCII text for HTML, and reading short day/month/year dates.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Text.RegularExpressions;


namespace DorvaZo.Test
{
    public class Utility
    {
        public static HttpWebRequest BuildRequest(string uri)
        {
            HttpWebRequest request = WebRequest.Create(uri) as HttpWebRequest;
            // Presents the request as coming from a mobile Safari browser and names the target
            // address itself as the referrer.
            request.Headers["user-agent"]="Mozilla/5.0 (iPhone; U; CPU like Mac OS X; en) AppleWebKit/420+ (KHTML, like Gecko) Version/3.0 Mobile/1A543a Safari/419.3";
            request.Headers["Referer"] = uri;
            return request;
        }

        /// <summary>
        /// Each UTF-16 code unit above 127 becomes a decimal character reference, so é (233)
        /// becomes &amp;#233;, while ASCII passes through unchanged. The input must not be null.
        /// </summary>
        public static string ConvertExtendedASCII(string HTML)
        {
            string retVal = "";
            char[] s = HTML.ToCharArray();
            foreach (char c in s)
            {
                if (Convert.ToInt32(c) > 127)
                    retVal += "&#" + Convert.ToInt32(c) + ";";
                else
                    retVal += c;
            }
            return retVal;
        }


        /// <summary>
        /// Reads the first digits/digits/digits group as day, month and two-digit year, so 05/03/12
        /// gives 5 March 2012. Null input gives the current time, and text without the pattern
        /// gives 1 January 2008. An impossible day or month makes the DateTime constructor throw.
        /// </summary>
        public static DateTime ParseFromHkString(object inputobj)
        {
            if (inputobj ==null)
            {
                return DateTime.Now;
            }
            string input = inputobj.ToString();
            Regex MatchExpression = new Regex("([\\d]+)/([\\d]+)/([\\d]+)");
            if (MatchExpression.IsMatch(input))
            {
                int day = int.Parse(MatchExpression.Match(input).Groups[1].Value);
                int month = int.Parse(MatchExpression.Match(input).Groups[2].Value);
                int year = 2000 + int.Parse(MatchExpression.Match(input).Groups[3].Value);
                return new DateTime(year, month, day);
            }
            return new DateTime(2008, 1, 1);
        }
    }
}
