/*
 * Holds the HTML shown for one article and prepares it for display. Callers set Type first, then
 * Body, then call FormatBodyUrl. The Body setter reads Type to decide whether the incoming text is
 * kept as it is or parsed as JSON into an image gallery. FormatBodyUrl then rewrites embedded
 * video objects and album-image links, in string bodies only. BodyUrl records the address the body
 * came from, so a cached instance can be matched to a request.
 */
using System;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Text.RegularExpressions;
using System.IO;

namespace DorvaZo.Modal
{
    public class Detail
    {
        public string BodyUrl { get; set; }
        public ResultType Type;
        public enum ResultType
        {
            String,Lists
        }

        /// <summary>
        /// Lists bodies are already generated HTML, so they are left untouched. For string bodies
        /// _body must not be null, because Regex.IsMatch throws on null input.
        /// </summary>
        public void FormatBodyUrl()
        {
            if (Type==ResultType.Lists)
            {
                return;
            }
            
            Regex removeAHrefMatch = new Regex("<a[^>]+href=[^>]+album_image[^>]+>", RegexOptions.IgnoreCase);
            Regex youtubeRegex = new Regex("<object.*?src=\"(http://www.youtube.com/[^\"]+)\".*?</object>", RegexOptions.IgnoreCase);
            if (youtubeRegex.IsMatch(_body))
            {
                // Takes the segment after /v/ up to any query string. For example, a src ending in
                // /v/abc123?fs=1 yields abc123, which becomes the watch link for abc123.
                Regex videoIdRegex = new Regex(@"/v/([^?]*)?", RegexOptions.IgnoreCase);
                string value = youtubeRegex.Match(_body).Groups[1].Value;
                if (videoIdRegex.IsMatch(value))
                {
                    string watchUrl = "http://www.youtube.com/watch?v=" + videoIdRegex.Match(value).Groups[1].Value;
                    string replacement = string.Format("&nbsp;&nbsp;<a href='{0}'>查看視頻</a>", watchUrl);
                    // Replaces every object element in the body with the same link, not only the
                    // one matched above.
                    Regex youtubeReplaceRegex = new Regex("<object.*?</object>", RegexOptions.IgnoreCase);
                    _body = youtubeReplaceRegex.Replace(_body, replacement);
                }
                
            }
            // Strips all attributes from any anchor tag whose href contains album_image, leaving a
            // bare <a> so the image no longer links anywhere.
            _body = removeAHrefMatch.Replace(_body, "<a>");
            return;
        }

        private string _body;
        public string Body
        {
            get { return this._body; }
            set
            {
                if (_body != value)
                {
                    // Type must be assigned before Body, since the branch is chosen here at
                    // assignment time.
                    switch (Type)
                    {
                        case ResultType.String:
                            this._body = value;
                            break;
                        case ResultType.Lists:
                            JsonSerializer sz = new JsonSerializer();
                            JsonTextReader re = new JsonTextReader(new System.IO.StringReader(value));
                            Result r = sz.Deserialize<Result>(re);
                            // When the JSON yields no items, _body keeps its previous value
                            // instead of being replaced.
                            if (r != null && r.list != null && r.list.Count>0)
                            {
                                StringBuilder sb = new StringBuilder();
                                foreach (Item i in r.list)
                                {
                                    // Each item becomes a centred image at 95% width followed by a
                                    // paragraph with its caption. The trailing breaks add space
                                    // after the last item.
                                    sb.Append(string.Format("<center><img style='width:95%' src=\"{0}\"/></center>", i.image));
                                    sb.Append(string.Format("<p>{0}</p>", i.caption));
                                }
                                
                                sb.Append("<br><br><br><br>");
                                this._body = sb.ToString();
                            }
                            break;
                        default:
                            break;
                    }
                }

            }
        }
    }

}
