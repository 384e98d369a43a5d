using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace CourseRegistration.Tests
{
    /// <summary>
    /// A browser for the running site: keeps the cookie, follows redirects and posts a page back
    /// with its hidden fields. Controls are named by their ID; the full posted name is looked up
    /// in the last page.
    /// </summary>
    public class WebSession
    {
        public const string Site = "http://127.0.0.1:8080";

        private readonly HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() });

        public string Html { get; private set; }
        public string Path { get; private set; }
        public string ContentType { get; private set; }

        public string Get(string path)
        {
            return Read(client.GetAsync(Site + path).Result);
        }

        /// <summary>
        /// Posts the last page back with its fields, as a browser does; a given empty value leaves
        /// a field out, as an unchecked box is.
        /// </summary>
        public string PostBack(IDictionary<string, string> fields, string fileField = null, string fileName = null, byte[] file = null)
        {
            MultipartFormDataContent content = new MultipartFormDataContent();
            Dictionary<string, string> values = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string type = Attribute(input.Value, "type");
                bool notChecked = (type == "checkbox" || type == "radio") && Attribute(input.Value, "checked").Length == 0;
                if (type == "submit" || type == "file" || notChecked || Attribute(input.Value, "disabled").Length > 0) continue;
                string value = WebUtility.HtmlDecode(Attribute(input.Value, "value"));
                values[Attribute(input.Value, "name")] = value.Length == 0 && type == "checkbox" ? "on" : value;
            }
            foreach (Match area in Regex.Matches(Html, "<textarea[^>]*\\sname=\"([^\"]*)\"[^>]*>([^<]*)</textarea>"))
            {
                values[area.Groups[1].Value] = WebUtility.HtmlDecode(area.Groups[2].Value).TrimStart('\r', '\n');
            }
            foreach (Match select in Regex.Matches(Html, "<select[^>]*\\sname=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match option = Regex.Match(select.Groups[2].Value, "<option[^>]*selected[^>]*>");
                if (!option.Success) option = Regex.Match(select.Groups[2].Value, "<option[^>]*>");
                values[select.Groups[1].Value] = WebUtility.HtmlDecode(Attribute(option.Value, "value"));
            }
            values.Remove("");
            foreach (KeyValuePair<string, string> field in fields)
            {
                values[field.Key.StartsWith("__") || field.Key.Contains("$") ? field.Key : Name(field.Key)] = field.Value;
            }
            foreach (KeyValuePair<string, string> value in values)
            {
                if (!string.IsNullOrEmpty(value.Value)) content.Add(new StringContent(value.Value), value.Key);
            }
            if (file != null)
            {
                content.Add(new ByteArrayContent(file), Name(fileField), fileName);
            }
            return Read(client.PostAsync(Site + Action(), content).Result);
        }

        public string Post(string path, IDictionary<string, string> fields)
        {
            return Read(client.PostAsync(Site + path, new FormUrlEncodedContent(fields)).Result);
        }

        /// <summary>
        /// The posted name of the first control whose name ends in the given ID, after the given
        /// text where one is given (a repeater row's own button).
        /// </summary>
        public string Name(string id, string after = null)
        {
            int start = after == null ? 0 : Html.IndexOf(after, StringComparison.Ordinal);
            Match match = new Regex("(?:name=\"|__doPostBack\\(&#39;)([^\"&]*\\$" + Regex.Escape(id) + "|" + Regex.Escape(id) + ")[\"&]").Match(Html, Math.Max(start, 0));
            if (start < 0 || !match.Success) throw new InvalidOperationException("No control " + id + " on " + Path);
            return match.Groups[1].Value;
        }

        /// <summary>
        /// Clicks a link button, which posts the page back with its name as the event target.
        /// </summary>
        public string Click(string id, string after = null)
        {
            return PostBack(new Dictionary<string, string> { { "__EVENTTARGET", Name(id, after) } });
        }

        private string Action()
        {
            string action = WebUtility.HtmlDecode(Attribute(Regex.Match(Html, "<form[^>]*>").Value, "action"));
            return action.StartsWith("/") ? action : Path.Substring(0, Path.LastIndexOf('/') + 1) + action.TrimStart('.', '/');
        }

        private static string Attribute(string tag, string name)
        {
            return Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"").Groups[1].Value;
        }

        private string Read(HttpResponseMessage response)
        {
            Html = response.Content.ReadAsStringAsync().Result;
            Path = response.RequestMessage.RequestUri.PathAndQuery;
            ContentType = response.Content.Headers.ContentType.MediaType;
            return Html;
        }
    }
}
