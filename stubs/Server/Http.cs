// Stand-in for the game's servers: the content server, the login server and the admin path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace ServerStub
{
    /// <summary>The login server's accounts: names, the passwords it issued, tokens of logins.</summary>
    sealed class Accounts
    {
        sealed class Account
        {
            public string Password;
            public int Uid;
        }

        readonly Dictionary<string, Account> byName = new Dictionary<string, Account>();
        readonly Dictionary<string, int> tokens = new Dictionary<string, int>();
        readonly HashSet<string> boundPhones = new HashSet<string>();
        readonly Dictionary<string, int> bindCodes = new Dictionary<string, int>();
        int nextUid = 100001;

        /// <summary>Registers name if new (with a fresh password); returns its password.</summary>
        public string Register(string name, out bool isNew)
        {
            lock (this)
            {
                Account a;
                isNew = !byName.TryGetValue(name, out a);
                if (isNew)
                {
                    a = new Account { Password = RandomNumberGenerator.GetHexString(8, true), Uid = nextUid++ };
                    byName[name] = a;
                }
                return a.Password;
            }
        }

        /// <summary>0 with a token and uid, 3 for an unknown name, 2 for a wrong password (null: not checked).</summary>
        public int Login(string name, string password, out string token, out int uid)
        {
            lock (this)
            {
                token = null;
                uid = 0;
                Account a;
                if (!byName.TryGetValue(name, out a))
                {
                    return 3;
                }
                if (password != null && password != a.Password)
                {
                    return 2;
                }
                token = RandomNumberGenerator.GetHexString(32, true);
                uid = a.Uid;
                tokens[token] = uid;
                return 0;
            }
        }

        public bool CheckToken(string token, int uid)
        {
            lock (this)
            {
                int owner;
                return token != null && tokens.TryGetValue(token, out owner) && owner == uid;
            }
        }

        public bool HasUid(int uid)
        {
            lock (this)
            {
                return byName.Values.Any(a => a.Uid == uid);
            }
        }

        /// <summary>smsService: 1 bad phone; codeType 1 binds (3 past three binds of a phone); other types need a bound phone (4).</summary>
        public int SmsCode(string phone, int codeType)
        {
            lock (this)
            {
                if (phone == null || phone.Length != 11 || !phone.All(char.IsDigit))
                {
                    return 1;
                }
                if (codeType == 1)
                {
                    int n = bindCodes.GetValueOrDefault(phone) + 1;
                    bindCodes[phone] = n;
                    boundPhones.Add(phone);
                    return n > 3 ? 3 : 0;
                }
                return boundPhones.Contains(phone) ? 0 : 4;
            }
        }
    }

    /// <summary>The content server, the login server and the admin path, on one HTTP port.</summary>
    public sealed partial class StubServer
    {
        const string MaintenanceInfo = "服务器维护中，请稍后再试";
        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        void HttpLoop()
        {
            try
            {
                while (true)
                {
                    HttpListenerContext ctx = http.GetContext();
                    Background(() => HandleHttp(ctx));
                }
            }
            catch (Exception) { }
        }

        void HandleHttp(HttpListenerContext ctx)
        {
            string path = string.Join("/", ctx.Request.Url.AbsolutePath.Split('/').Where(s => s.Length > 0));
            int status = 200;
            byte[] reply;
            try
            {
                string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                Dictionary<string, string> form = ParseQuery(body);
                reply = Route(path, body, form, ParseQuery(ctx.Request.Url.Query.TrimStart('?')));
                if (reply == null)
                {
                    status = 404;
                    reply = Encoding.UTF8.GetBytes("not found");
                }
            }
            catch (Exception ex)
            {
                status = 400;
                reply = Encoding.UTF8.GetBytes(ex.Message);
            }
            Console.WriteLine("[http] " + ctx.Request.HttpMethod + " /" + path + " " + status);
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        byte[] Route(string path, string body, Dictionary<string, string> form, Dictionary<string, string> query)
        {
            string file = Path.GetFileName(path);
            if (file == "serverlist.txt")
            {
                Dictionary<string, object> channels = new Dictionary<string, object>();
                foreach (string name in new[] { "Main", "Second" }.Take(Channels))
                {
                    channels[name] = new Dictionary<string, object>
                    {
                        { "loginUrl", BaseUrl }, { "entryAddr", "127.0.0.1:" + EntryPort }, { "payResultUrl", BaseUrl + "/payResult" },
                    };
                }
                return Json(new Dictionary<string, object> { { "url", channels } });
            }
            if (file == "logintype.txt")
            {
                return Json(new Dictionary<string, object> { { "bind", Bind } });
            }
            string luaDir = Path.Combine(AppContext.BaseDirectory, "Lua");
            if (path == "update/files.txt")
            {
                StringBuilder sb = new StringBuilder();
                if (Directory.Exists(luaDir))
                {
                    foreach (string f in Directory.GetFiles(luaDir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
                    {
                        byte[] bytes = File.ReadAllBytes(f);
                        sb.Append(Path.GetRelativePath(luaDir, f).Replace('\\', '/') + "|" + Convert.ToHexStringLower(MD5.HashData(bytes)) + "|" + bytes.Length + "\n");
                    }
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
            if (path.StartsWith("update/"))
            {
                string f = Path.GetFullPath(Path.Combine(luaDir, path.Substring("update/".Length)));
                return f.StartsWith(luaDir + Path.DirectorySeparatorChar) && File.Exists(f) ? File.ReadAllBytes(f) : null;
            }
            switch (path)
            {
                case "quickLogin": return QuickLogin(Data(form));
                case "login": return Login(Data(form));
                case "quickLogin/channel.js": return ChannelQuickLogin(Data(form));
                case "passport": return Passport(JsonDocument.Parse(body).RootElement);
                case "smsService":
                    {
                        JsonElement d = Data(form);
                        return Json(new Dictionary<string, object> { { "result", Accounts.SmsCode(Str(d, "phone"), int.Parse(Str(d, "codeType") ?? "0")) } });
                    }
                case "checkProxy":
                    {
                        int uid;
                        bool ok = int.TryParse(form.GetValueOrDefault("proxyId"), out uid) && Accounts.HasUid(uid);
                        return Json(new Dictionary<string, object> { { "code", ok ? 0 : 1 }, { "msg", ok ? uid.ToString() : "非法的编号" } });
                    }
                case "admin/push":
                    return Encoding.UTF8.GetBytes(Room.Push(query));
            }
            return Content(path);
        }

        /// <summary>
        /// The start-up loaders' files from content/ (by path, else by file name). Text files may
        /// contain {{http}}, replaced by this server's base URL.
        /// </summary>
        byte[] Content(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "content");
            string f = Path.GetFullPath(Path.Combine(dir, path));
            if (!f.StartsWith(dir + Path.DirectorySeparatorChar) || !File.Exists(f))
            {
                f = Path.Combine(dir, Path.GetFileName(path));
            }
            if (Path.GetFileName(path).Length == 0 || !File.Exists(f))
            {
                return null;
            }
            return Encoding.UTF8.GetBytes(File.ReadAllText(f).Replace("{{http}}", BaseUrl));
        }

        byte[] QuickLogin(JsonElement d)
        {
            if (Maintenance)
            {
                return MaintenanceReply();
            }
            bool isNew;
            string password = Accounts.Register(Str(d, "UN"), out isNew);
            return Json(new Dictionary<string, object> { { "result", 0 }, { "data", password }, { "isNew", isNew ? 1 : 0 } });
        }

        byte[] Login(JsonElement d)
        {
            return Maintenance ? MaintenanceReply() : LoginReply(Str(d, "UN"), Str(d, "PW") ?? "", null);
        }

        /// <summary>A device account registered before logs in; otherwise result 1 (go the SDK's way).</summary>
        byte[] ChannelQuickLogin(JsonElement d)
        {
            if (Maintenance)
            {
                return MaintenanceReply();
            }
            string token;
            int uid;
            if (Accounts.Login(Str(d, "UN"), null, out token, out uid) != 0)
            {
                return Json(new Dictionary<string, object> { { "result", 1 }, { "sdkKind", 1 } });
            }
            return LoginReply(Str(d, "UN"), null, null);
        }

        /// <summary>The SDK passport: the channel's user id is the account (registered on first use).</summary>
        byte[] Passport(JsonElement passport)
        {
            if (Maintenance)
            {
                return MaintenanceReply();
            }
            JsonElement info;
            string userId = passport.TryGetProperty("loginInfo", out info) ? Str(info, "userId") : null;
            if (string.IsNullOrEmpty(userId))
            {
                return Json(new Dictionary<string, object> { { "result", 1 }, { "extra", "{}" } });
            }
            string name = "ch_" + Str(info, "channelId") + "_" + userId;
            bool isNew;
            Accounts.Register(name, out isNew);
            return LoginReply(name, null, JsonSerializer.Serialize(new Dictionary<string, object> { { "userId", userId } }));
        }

        byte[] LoginReply(string name, string password, string extra)
        {
            string token;
            int uid;
            int result = Accounts.Login(name ?? "", password, out token, out uid);
            Dictionary<string, object> reply = new Dictionary<string, object> { { "result", result } };
            if (result == 0)
            {
                reply["token"] = token;
                reply["uid"] = uid.ToString();
            }
            if (extra != null)
            {
                reply["extra"] = extra;
            }
            return Json(reply);
        }

        byte[] MaintenanceReply()
        {
            return Json(new Dictionary<string, object> { { "result", 10 }, { "mainInfo", MaintenanceInfo }, { "extra", "{}" } });
        }

        static JsonElement Data(Dictionary<string, string> form)
        {
            return JsonDocument.Parse(form["data"]).RootElement;
        }

        static string Str(JsonElement e, string key)
        {
            JsonElement v;
            return e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out v) && v.ValueKind != JsonValueKind.Null ? v.ToString() : null;
        }

        static byte[] Json(object o)
        {
            return Encoding.UTF8.GetBytes(JsonSerializer.Serialize(o, JsonOptions));
        }

        static Dictionary<string, string> ParseQuery(string text)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            foreach (string pair in text.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0)
                {
                    d[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }
            return d;
        }
    }
}
