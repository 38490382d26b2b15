// Stand-in for the mailing-list service that the newsletter signup posts to (Mailchimp's Marketing
// API, POST /3.0/lists/{list_id}/members with `Authorization: apikey <key>`). A small HTTP server on
// 127.0.0.1, on a free port, that checks the API key, keeps the members of its lists and answers a
// repeated address with the service's "Member Exists" error (status 400, a JSON problem body). The
// key's data center, which the real service takes as its host name ({dc}.api.mailchimp.com), is the
// first part of the path here: {BaseUrl}{dc}/3.0/lists/{list_id}/members.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace MailingList
{
    public sealed class MailingListServer : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly string m_ApiKey;
        readonly Dictionary<string, List<JObject>> m_Lists = new Dictionary<string, List<JObject>>();

        /// <summary>http://127.0.0.1:port/</summary>
        public string BaseUrl { get; }

        /// <summary>Serves the given lists (audiences) to callers holding apiKey ("key-dc").</summary>
        public MailingListServer(string apiKey, params string[] listIds)
        {
            m_ApiKey = apiKey;
            foreach (var id in listIds) m_Lists[id] = new List<JObject>();
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            BaseUrl = "http://127.0.0.1:" + port + "/";
            m_Listener.Prefixes.Add(BaseUrl);
            m_Listener.Start();
            Task.Run(Serve);
        }

        /// <summary>The addresses stored in a list, in the order they joined.</summary>
        public IReadOnlyList<string> Members(string listId)
        {
            lock (m_Lists) return m_Lists[listId].Select(m => (string)m["email_address"]).ToList();
        }

        public void Dispose()
        {
            if (m_Listener.IsListening) m_Listener.Close();
        }

        async Task Serve()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await m_Listener.GetContextAsync().ConfigureAwait(false); }
                catch (Exception) { return; }
                try
                {
                    string body;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    var (code, reply) = Answer(ctx.Request.HttpMethod, ctx.Request.Url.AbsolutePath, ctx.Request.Headers["Authorization"], body);
                    var bytes = Encoding.UTF8.GetBytes(reply.ToString(Newtonsoft.Json.Formatting.None));
                    ctx.Response.StatusCode = code;
                    ctx.Response.ContentType = code == 200 ? "application/json; charset=utf-8" : "application/problem+json; charset=utf-8";
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
                catch (Exception) { ctx.Response.Abort(); }
            }
        }

        (int, JObject) Answer(string method, string path, string authorization, string body)
        {
            const string scheme = "apikey ";
            // Only the "apikey" scheme is accepted here, so a request using HTTP Basic auth with
            // the key as the password gets 401 from this stub, although the real service accepts
            // that form.
            if (string.IsNullOrEmpty(authorization) || !authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase))
                return Problem(401, "API Key Missing", "Your request did not include an API key.");
            var parts = path.Trim('/').Split('/');
            string key = authorization.Substring(scheme.Length).Trim();
            if (key != m_ApiKey || parts[0] != m_ApiKey.Substring(m_ApiKey.LastIndexOf('-') + 1))
                return Problem(401, "API Key Invalid", "Your API key may be invalid, or you've attempted to access the wrong datacenter.");
            List<JObject> members;
            lock (m_Lists)
                if (parts.Length != 5 || parts[1] != "3.0" || parts[2] != "lists" || parts[4] != "members" || !m_Lists.TryGetValue(parts[3], out members))
                    return Problem(404, "Resource Not Found", "The requested resource could not be found.");
            // Only POST is served, so a GET on the members path gets 405 here, whereas the real
            // service answers it with the list's members.
            if (method != "POST")
                return Problem(405, "Method Not Allowed", "The requested method and resource are not compatible.");

            JObject data;
            try { data = JObject.Parse(body); }
            catch (Exception) { return Problem(400, "JSON Parse Exception", "We encountered an unspecified JSON parsing error."); }
            var email = (string)data["email_address"];
            var status = (string)data["status"];
            if (string.IsNullOrEmpty(email) || !MailAddress.TryCreate(email, out _))
                return Problem(400, "Invalid Resource", "Please provide a valid email address.");
            if (!new[] { "subscribed", "unsubscribed", "cleaned", "pending", "transactional" }.Contains(status))
                return Problem(400, "Invalid Resource", "The resource submitted could not be validated.");

            lock (m_Lists)
            {
                if (members.Any(m => string.Equals((string)m["email_address"], email, StringComparison.OrdinalIgnoreCase)))
                    return Problem(400, "Member Exists", email + " is already a list member. Use PUT to insert or update list members.");
                var tags = (data["tags"] as JArray ?? new JArray()).Select(t => new JObject { ["name"] = (string)t });
                // The stored and returned member holds only these six fields, and any other field
                // in the body, such as merge fields, is dropped. The real service keeps those
                // fields and returns many more, such as timestamps.
                var member = new JObject
                {
                    ["id"] = SubscriberHash(email),
                    ["email_address"] = email,
                    ["status"] = status,
                    ["list_id"] = parts[3],
                    ["tags_count"] = tags.Count(),
                    ["tags"] = new JArray(tags),
                };
                members.Add(member);
                return (200, member);
            }
        }

        /// <summary>The service's member id: the MD5 of the lowercased address.</summary>
        static string SubscriberHash(string email)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(email.ToLowerInvariant())).Select(b => b.ToString("x2")));
        }

        static (int, JObject) Problem(int status, string title, string detail) =>
            (status, new JObject { ["title"] = title, ["status"] = status, ["detail"] = detail });
    }
}
