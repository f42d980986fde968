// Stand-in for the Evtenix web service's API: the routes WebServiceClient calls (paths of the add-in's
// urls.resx, under /api/v1), answered from what it keeps in memory, plus test hooks /__state, /__revoke, /__fail.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evtenix.StandIn
{
    internal sealed class Service
    {
        private const string Api = "/api/v1/";
        private static readonly string[] Kinds = { "sharings", "servings", "consent_requests", "filings" };

        private readonly JObject data;
        private readonly Blobs blobs;
        private readonly string baseUrl, updateVersion, updateFile;
        private readonly HashSet<string> tokens = new HashSet<string>();
        private readonly Dictionary<string, int> failures = new Dictionary<string, int>();
        private readonly JArray lists = new JArray(), documents = new JArray();
        private readonly Dictionary<string, JArray> submitted = Kinds.ToDictionary(k => k, k => new JArray());
        private int lastId = 1000;

        public Service(JObject data, Blobs blobs, string baseUrl, string updateVersion, string updateFile)
        {
            this.data = data; this.blobs = blobs; this.baseUrl = baseUrl;
            this.updateVersion = updateVersion; this.updateFile = updateFile;
        }

        private string NewId() => (++lastId).ToString();
        private JObject User => (JObject)data["user"];

        public Reply Handle(string method, Uri url, string token, string body)
        {
            string path = url.AbsolutePath.TrimEnd('/');
            Dictionary<string, string> query = url.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => Uri.UnescapeDataString(p[0]), p => p.Length > 1 ? Uri.UnescapeDataString(p[1].Replace('+', ' ')) : "");

            switch (path)
            {
                case "/__state":
                    var state = new JObject(Kinds.Select(k => new JProperty(k, submitted[k])));
                    state["documents"] = documents;
                    state["recipient_lists"] = lists;
                    return Reply.Json(state);
                case "/__revoke":
                    tokens.Clear();
                    return Reply.Json(new JObject());
                case "/__fail":
                    failures[query["route"]] = query.TryGetValue("count", out string count) ? int.Parse(count) : 1;
                    return Reply.Json(new JObject());
            }
            if (updateFile != null && path == "/downloads/" + Path.GetFileName(updateFile))
                return new Reply { ContentType = "application/octet-stream", Body = File.ReadAllBytes(updateFile) };
            if (!path.StartsWith(Api))
                return Reply.Error(404, "Not found", path);

            string[] parts = path.Substring(Api.Length).Split('/');
            string route = parts[0];
            if (failures.TryGetValue(route, out int left) && left > 0)
            {
                failures[route] = left - 1;
                return Reply.Error(422, "Request refused", "The service refused this " + route + " request (forced by /__fail).");
            }

            if (route == "addin_updates")
                return Reply.Json(new JObject
                {
                    ["version"] = updateVersion ?? "0.0.0.0",
                    ["url"] = updateFile == null ? "" : baseUrl + "downloads/" + Uri.EscapeDataString(Path.GetFileName(updateFile)),
                });
            if (route == "session" && method == "POST")
                return SignIn(Parse(body));
            if (token == null || !tokens.Contains(token))
                return Reply.Error(401, "Unauthorized", "A valid X-Authorization-Token is required.");

            switch (method + " " + route + (parts.Length > 1 ? "/id" : ""))
            {
                case "GET recipient_lists": return Reply.Json(new JObject { ["recipient_lists"] = lists });
                case "POST recipient_lists": return AddList(Root(Parse(body), "recipient_list"));
                case "PUT recipient_lists/id": return UpdateList(parts[1], Root(Parse(body), "recipient_list"));
                case "GET courthouses": return Reply.Json(new JObject { ["courthouses"] = data["courthouses"] });
                case "GET filing_methods": return Reply.Json(new JObject { ["filing_methods"] = data["filing_methods"] });
                case "GET collaborators": return Reply.Json(new JObject { ["users"] = data["collaborators"] });
                case "GET signed_uri":
                    if (!query.TryGetValue("client_id", out string clientId) || clientId.Length == 0)
                        throw new RequestError("Invalid request", "client_id is required.");
                    return Reply.Text(blobs.SignedUri(clientId, query.TryGetValue("extension", out string ext) ? ext : ""));
                case "POST document_uploads": return Upload(Parse(body));
                case "POST sharings": return Submit(Parse(body), "sharing", "recipients", "sharings");
                case "POST servings": return Submit(Parse(body), "serving", "recipients", "servings");
                case "POST consent_requests": return Submit(Parse(body), "consent_request", "consentors", "consent_requests");
                case "POST filings": return Submit(Parse(body), "filing", "recipients", "filings");
            }
            return Reply.Error(404, "Not found", method + " " + path);
        }

        private static JObject Parse(string body) =>
            JsonConvert.DeserializeObject<JObject>(body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None })
            ?? throw new RequestError("Invalid request", "The request has no JSON body.");

        private static JObject Root(JObject body, string name) =>
            body[name] as JObject ?? throw new RequestError("Invalid request", $"'{name}' is missing.");

        private static IEnumerable<JObject> Items(JToken array) =>
            (array as JArray ?? new JArray()).Select(t => t as JObject ?? throw new RequestError("Invalid request", "An array item is not an object."));

        private static string Str(JToken t) => t == null || t.Type == JTokenType.Null ? null : t.ToString();

        private Reply SignIn(JObject body)
        {
            if (!string.Equals(Str(body["email"])?.Trim(), Str(User["email"]), StringComparison.OrdinalIgnoreCase)
                || Str(body["password"]) != Str(User["password"]))
                return Reply.Error(401, "Invalid credentials", "Wrong email or password.");

            string token = Guid.NewGuid().ToString("N");
            tokens.Add(token);
            var user = (JObject)User.DeepClone();
            user.Remove("password");
            var session = new JObject
            {
                ["user"] = user,
                ["api_token"] = new JObject { ["id"] = token, ["created_at"] = DateTime.UtcNow.ToString("o") },
            };
            foreach (var flag in (JObject)data["session"]) session[flag.Key] = flag.Value;
            return Reply.Json(new JObject { ["session"] = session });
        }

        private JObject NewRecipient(JObject r)
        {
            if (string.IsNullOrWhiteSpace(Str(r["email"])))
                throw new RequestError("Invalid recipient", "Every recipient needs an email address.");
            var copy = (JObject)r.DeepClone();
            copy.Remove("_destroy");
            copy["id"] = NewId();
            return copy;
        }

        private static JObject CountList(JObject list)
        {
            list["recipients_count"] = ((JArray)list["recipients"]).Count;
            return list;
        }

        private Reply AddList(JObject p)
        {
            if (string.IsNullOrWhiteSpace(Str(p["name"])))
                throw new RequestError("Invalid recipient list", "The list needs a name.");
            var list = new JObject
            {
                ["id"] = NewId(), ["name"] = Str(p["name"]), ["errors"] = null, ["deleted_at"] = null,
                ["recipients"] = new JArray(Items(p["recipients"]).Select(NewRecipient)),
            };
            lists.Add(CountList(list));
            return Reply.Json(new JObject { ["recipient_list"] = list });
        }

        private Reply UpdateList(string id, JObject p)
        {
            var old = lists.FirstOrDefault(l => Str(l["id"]) == id)
                ?? throw new RequestError("Recipient list not found", $"No recipient list {id}.");
            var list = (JObject)old.DeepClone();
            var recipients = (JArray)list["recipients"];
            if (!string.IsNullOrWhiteSpace(Str(p["name"]))) list["name"] = Str(p["name"]);
            foreach (JObject r in Items(p["recipients"]))
            {
                string rid = Str(r["id"]), email = Str(r["email"]);
                bool destroy = string.Equals(Str(r["_destroy"]), "true", StringComparison.OrdinalIgnoreCase);
                JToken existing = !string.IsNullOrEmpty(rid)
                    ? recipients.FirstOrDefault(x => Str(x["id"]) == rid) ?? throw new RequestError("Recipient not found", $"No recipient {rid} in list {id}.")
                    : recipients.FirstOrDefault(x => string.Equals(Str(x["email"]), email, StringComparison.OrdinalIgnoreCase));
                if (destroy && existing == null)
                    throw new RequestError("Recipient not found", $"No recipient {email} in list {id}.");
                if (destroy) existing.Remove();
                else if (existing == null) recipients.Add(NewRecipient(r));
                else foreach (string f in new[] { "full_name", "email" }) if (Str(r[f]) != null) existing[f] = Str(r[f]);
            }
            old.Replace(CountList(list));
            return Reply.Json(new JObject { ["recipient_list"] = list });
        }

        private Reply Upload(JObject p)
        {
            var blob = blobs.Find(Str(p["bloburi"]) ?? Str(p["blob"]))
                ?? throw new RequestError("Invalid document", "No uploaded blob at this URI.");
            var doc = new JObject
            {
                ["id"] = NewId(),
                ["file_name"] = string.IsNullOrEmpty(Str(p["name"])) ? blob.Name : Str(p["name"]),
                ["file_content_type"] = blob.Properties.ContentType ?? "application/octet-stream",
                ["file_size"] = blob.Properties.Length,
            };
            var answer = (JObject)doc.DeepClone();
            doc["uuid"] = Str(p["uuid"]);
            doc["blob"] = blob.Name;
            documents.Add(doc);
            return Reply.Json(new JObject { ["document"] = answer });
        }

        // A sharing, serving, consent request or filing: the request's root object with an id, counts, recipients, documents.
        private Reply Submit(JObject body, string root, string recipientsKey, string kind)
        {
            var req = Root(body, root);
            var recipients = new JArray();
            string listId = Str(req["recipient_list_id"]);
            if (!string.IsNullOrEmpty(listId))
            {
                var list = lists.FirstOrDefault(l => Str(l["id"]) == listId)
                    ?? throw new RequestError("Recipient list not found", $"No recipient list {listId}.");
                var pins = req["recipient_list_pins"] as JObject;
                foreach (JObject r in list["recipients"])
                {
                    var copy = (JObject)r.DeepClone();
                    if (pins?[Str(r["email"])] != null) copy["pin"] = pins[Str(r["email"])];
                    recipients.Add(copy);
                }
            }
            else
            {
                foreach (JObject r in Items(req[recipientsKey])) recipients.Add(NewRecipient(r));
            }
            if (recipients.Count == 0 && kind != "filings")
                throw new RequestError("No recipients", "Add at least one recipient or a recipient list.");

            var docs = new JArray();
            foreach (JToken id in req["document_ids"] as JArray ?? new JArray())
            {
                var doc = documents.FirstOrDefault(d => Str(d["id"]) == Str(id))
                    ?? throw new RequestError("Document not found", $"No document {id}.");
                docs.Add(new JObject { ["id"] = doc["id"], ["file_name"] = doc["file_name"], ["file_content_type"] = doc["file_content_type"], ["file_size"] = doc["file_size"] });
            }
            foreach (JToken id in req["collaborator_user_ids"] as JArray ?? new JArray())
                if (!data["collaborators"].Any(c => Str(c["id"]) == Str(id)))
                    throw new RequestError("Collaborator not found", $"No collaborator {id}.");

            var result = (JObject)req.DeepClone();
            if (kind == "filings")
            {
                result["courthouse"] = data["courthouses"].FirstOrDefault(c => Str(c["id"]) == Str(req["courthouse_id"]))
                    ?? throw new RequestError("Courthouse not found", "A filing needs a known courthouse.");
                if (!string.IsNullOrEmpty(Str(req["filing_method_id"])))
                    result["filing_method"] = data["filing_methods"].FirstOrDefault(c => Str(c["id"]) == Str(req["filing_method_id"]))
                        ?? throw new RequestError("Filing method not found", $"No filing method {req["filing_method_id"]}.");
            }
            result["id"] = NewId();
            result["owner_id"] = User["id"];
            result["type"] = root;
            result["created_at"] = DateTime.UtcNow.ToString("o");
            result["errors"] = null;
            result[recipientsKey] = recipients;
            result["recipients_count"] = recipients.Count;
            result["documents"] = docs;
            result["documents_count"] = docs.Count;
            submitted[kind].Add(result);
            return Reply.Json(new JObject { [root] = result });
        }
    }
}
