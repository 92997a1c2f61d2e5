/*
 * Fetches web pages over HTTP and pulls image addresses out of their HTML with one regular
 * expression for img src attributes. GetImagesFromGoogle runs an image search, downloads each
 * matched thumbnail and saves it to disk. It also appends each saved path to a static list shared
 * by every call. The other methods open streams, test whether a URL can be opened, or return a
 * page's raw src values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Diagnostics;

namespace ThemedTestApp
{
    static class WebUtilities
    {
        /// <summary>
        /// Grows across calls and is never cleared here, so it holds the saved paths from every
        /// search in the process, in download order.
        /// </summary>
        public static ArrayList GoogleResultsLowRess = new ArrayList();
        public static List<string> GetImagesFromGoogle(string search,int StartFrom) { 
            
            // search and StartFrom go into the query string as given, without any encoding.
            string url = "http://images.google.com/images?q=" + search + "&start=" + StartFrom;

            List<string> links = new List<string>();
            string html = GetHtml(url);
            
            // Create the regular expression.
            string regex = "< \\s* img [^\\>]* src \\s* = \\s* [\\\"\\']? ( [^\\\"\\'\\s>]* )";
            // IgnorePatternWhitespace drops the literal spaces in the pattern. It matches '<',
            // optional whitespace, 'img', anything up to 'src =' and an optional quote, then
            // captures the address up to the next quote, whitespace or '>'.
            Regex imgUrl = new Regex(regex, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

            // Run the matches.
            MatchCollection mc = imgUrl.Matches(html);

            int c = 0;
            // Get the matched string.
            foreach (Match m in mc)
            {
                // Only src values containing /images? are kept, and they are treated as paths on
                // the same host, so the host is put in front.
                if ((m.Groups[1].Value.IndexOf("/images?") != -1)) { 
                    //CONVERT FOUND PATH
                    string str = "http://images.google.com" + m.Groups[1].Value;
                    // ADD URL to the GLOBAL list
                    links.Add(str);

                    // File numbers continue from StartFrom: with StartFrom 20, the first kept
                    // image is saved as number 21.
                    c = StartFrom + links.Count;
                    Stream stream = new WebClient().OpenRead(str);
                    Bitmap bitmap;
                    // An image loaded from a stream needs that stream open while it lives. Copying
                    // it into a new Bitmap lets the decoded image be disposed and the stream be
                    // closed.
                    using (System.Drawing.Image decoded = System.Drawing.Image.FromStream(stream)) { bitmap = new Bitmap(decoded); }
                    // Closing frees the connection for the next thumbnail.
                    stream.Close();
                    bitmap.Save("c:/GTemp/GoogleResult_" + c);
                    bitmap.Dispose();
                    GoogleResultsLowRess.Add("c:/GTemp/GoogleResult_" + c);
           
                }
            }

            return links;
        }
        public static string ConvertToHighResGoogleUrl(string url) { 
            // Drops the first 53 characters and puts the scheme in front. A url shorter than 53
            // characters throws ArgumentOutOfRangeException.
            return "http://" + url.Substring(53);

        }

        /// <summary>
        /// The caller owns the returned stream and must close it.
        /// </summary>
        public static Stream GetStreamFromUrl(string url)
        {
            return new WebClient().OpenRead(url);
        }

        public static bool ValidUrl(string url)
        {
            try
            {
                // The stream is opened and then disposed at once; whether it opens at all decides
                // the result.
                using (new WebClient().OpenRead(url))
                    return true;
                }
                catch (System.Net.WebException exception)
                {
                    Debug.WriteLine("Message: " + exception.Message);
                    Debug.WriteLine("Status: " + exception.Status);

                    //You get here if you opened a file or any http transfer that is not a live page or valid webpage
                    return false;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine("Message: " + ex.Message);
                    //Catch any other sort of exception 
                    return false;
                }
        }

        public static List<string> GetAllImagesFromUrl(string url)
        {
            List<string> list = new List<string>();

            MatchCollection mc = GetImageMatches(url);
            foreach (Match m in mc)
            {
                // Values are kept as found, whether relative or absolute, and duplicates are not
                // removed.
                list.Add(m.Groups[1].Value);
            }

            return list;
        }

        public static string GetHtml(string url)
        {
            // Disposing the reader also closes the web stream.
            using (StreamReader reader = new StreamReader(GetStreamFromUrl(url)))
                return reader.ReadToEnd();
        }

        private static MatchCollection GetImageMatches(string url)
        {
            string html = GetHtml(url);

            // Create the regular expression.
            string regex = "< \\s* img [^\\>]* src \\s* = \\s* [\\\"\\']? ( [^\\\"\\'\\s>]* )";

            Regex imgUrl = new Regex(regex, RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

            // Run the matches.
            MatchCollection mc = imgUrl.Matches(html);
            return mc;
        }

    }
}
