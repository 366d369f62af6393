/*
 * Stand-in for the account, pay and plugin service that Dorlatra.CyteLor's API class (014 API/API.9.cs)
 * calls at https://plugins.service.example. It listens on 127.0.0.1 only and keeps everything in
 * memory: users registered and signed in by phone + password or SMS code (the code it "sends" is
 * written to its log), bearer tokens it issues and checks, user info, avatar upload and rename, VIP
 * plans, coin packages and balance, pay orders (created and polled, they stay unpaid: a billing
 * stand-in), redeem codes (refused), plugin groups and components from data/catalog.json, component
 * acquire and download of the files under data/files. The plugin-authorisation (licence) endpoint
 * api/plugins/getUserAvailablePlugins always refuses. WeChat QR sign-in can't be had: a QR session is
 * issued and always reads "not scanned". Every reply is HTTP 200 with {code, success, message, data}.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace IxtaVan.Stubs.ApiServer
{
    public sealed class ApiStandIn : IDisposable
    {
        // ResultCode values of Dorlatra.CyteLor.Common.ResultCode
        const int Success = 200, Failure = 400, Unauthorized = 401, ParamNotValid = 1001, OrderNotFind = 1005, OrderNotPaid = 1007,
            CredentialsError = 2003, AccountNotExist = 2007, AccountExists = 2008, NoPermission = 2010, SmsCodeExpire = 2011,
            FileNotExist = 2012, UnscanCode = 2014;

        class User
        {
            public string Id, UID, Phone, Password, Name, Avatar, OpenId, Introduce = "";
            public DateTime CreateTime = DateTime.Now;
            public decimal Coins;
            public HashSet<int> Plugins = new HashSet<int>();
            // Never set here: orders stay unpaid and redeem codes are refused, so nobody becomes a member.
            public DateTime? MemberExpiredDate;
        }
        class Order { public string PayOrderId, MchOrderId, Phone, Item; public decimal Price; }

        readonly HttpListener _listener = new HttpListener();
        readonly TextWriter _log;
        readonly JsonObject _catalog;
        readonly object _gate = new object();
        readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        readonly Dictionary<string, string> _tokens = new Dictionary<string, string>();
        readonly Dictionary<string, string> _smsCodes = new Dictionary<string, string>();
        readonly Dictionary<string, Order> _orders = new Dictionary<string, Order>();
        readonly ConcurrentDictionary<string, byte[]> _files = new ConcurrentDictionary<string, byte[]>();
        readonly HashSet<string> _qrSessions = new HashSet<string>();
        readonly Random _random = new Random();

        public string BaseAddress { get; }

        /// <summary>Starts listening on 127.0.0.1:port (0 picks a free port); SMS codes and requests go to log.</summary>
        public ApiStandIn(int port, TextWriter log)
        {
            _log = log ?? TextWriter.Null;
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseAddress = $"http://127.0.0.1:{port}/";
            var asm = Assembly.GetExecutingAssembly();
            foreach (var name in asm.GetManifestResourceNames())
            {
                using var s = asm.GetManifestResourceStream(name);
                using var m = new MemoryStream();
                s.CopyTo(m);
                if (name.EndsWith("catalog.json")) _catalog = JsonNode.Parse(m.ToArray()).AsObject();
                else _files[name.Substring(name.IndexOf("files.") + 6)] = m.ToArray();
            }
            _listener.Prefixes.Add(BaseAddress);
            _listener.Start();
            Task.Run(Loop);
        }

        public void Dispose() => _listener.Close();

        async Task Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await _listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            try
            {
                var path = ctx.Request.Url.AbsolutePath.Trim('/');
                _log.WriteLine($"{ctx.Request.HttpMethod} /{path}{ctx.Request.Url.Query}");
                if (path.StartsWith("files/"))
                {
                    if (_files.TryGetValue(path.Substring(6), out var bytes)) Write(res, bytes, "application/octet-stream");
                    else { res.StatusCode = 404; res.Close(); }
                    return;
                }
                var req = new Request(ctx.Request);
                JsonObject reply;
                lock (_gate) reply = Handle(path, req);
                Write(res, Encoding.UTF8.GetBytes(reply.ToJsonString()), "application/json; charset=utf-8");
            }
            catch (Exception e)
            {
                _log.WriteLine(e);
                try { res.StatusCode = 500; res.Close(); } catch (Exception) { }
            }
        }

        static void Write(HttpListenerResponse res, byte[] body, string type)
        {
            res.ContentType = type;
            res.ContentLength64 = body.Length;
            res.OutputStream.Write(body, 0, body.Length);
            res.Close();
        }

        static JsonObject Reply(int code, string message, JsonNode data = null) =>
            new JsonObject { ["code"] = code, ["success"] = code == Success, ["message"] = message, ["data"] = data };
        static JsonObject Ok(JsonNode data = null) => Reply(Success, "操作成功", data);

        JsonObject Handle(string path, Request r)
        {
            switch (path)
            {
                case "api/user/sendSms": return SendSms(r.Json("phoneNumber"), r.Json("smsType"));
                case "api/user/register": return Register(r);
                case "api/user/login": return Login(r.Json("phoneNumber"), r.Json("password"));
                case "api/user/phoneNumberLogin":
                    return !TakeCode(r.Json("phoneNumber"), "login", r.Json("code")) ? Reply(SmsCodeExpire, "验证码错误或已过期")
                        : !_users.ContainsKey(r.Json("phoneNumber")) ? Reply(AccountNotExist, "账号不存在") : Ok(Token(r.Json("phoneNumber")));
                case "api/user/modifyPassword": return ModifyPassword(r.Json("phoneNumber"), r.Json("code"), r.Json("newPassword"));
                case "api/user/upload": return Upload(r);
                case "api/wx/getLoginQrCode":
                    var uuid = Guid.NewGuid().ToString("N");
                    _qrSessions.Add(uuid);
                    // The returned codeUrl is just the avatar image served under files/, not a
                    // sign-in QR code, so there is nothing to scan.
                    return Ok(new JsonObject { ["codeUrl"] = BaseAddress + "files/avatar.png", ["uuid"] = uuid });
                case "api/wx/wechatOpenIdLogin":
                    return _qrSessions.Contains(r.Form("uuid") ?? "") ? Reply(UnscanCode, "未扫码") : Reply(Failure, "二维码已失效");
                case "api/plugins/getPluginGroup": return Ok(_catalog["groups"].DeepClone());
                case "api/plugins/getComponentsList": return ComponentsList(r, false);
                case "api/plugins/getProPluginsList": return ComponentsList(r, true);
                case "api/plugins/getPluginById":
                    var c = Component(r.Query("pluginId"));
                    return c == null ? Reply(FileNotExist, "组件不存在") : Ok(c);
            }
            // Everything below needs a signed-in user.
            var user = UserOf(r);
            if (user == null) return Reply(Unauthorized, "未登录或登录已过期");
            switch (path)
            {
                case "api/user/getUserInfo": return Ok(UserInfo(user));
                case "api/user/modifyUsername":
                    var name = r.Form("userName");
                    if (string.IsNullOrWhiteSpace(name)) return Reply(ParamNotValid, "用户名为空");
                    user.Name = name;
                    return Ok();
                case "api/user/modifyAvatar":
                    if (!Uri.TryCreate(r.Form("avatarUrl"), UriKind.Absolute, out _)) return Reply(ParamNotValid, "头像地址无效");
                    user.Avatar = r.Form("avatarUrl");
                    return Ok();
                case "api/vip/getVipList": return Ok(_catalog["vipPlans"].DeepClone());
                case "api/vip/getCoinPackageList": return Ok(_catalog["coinPackages"].DeepClone());
                case "api/vip/getMemberInfo":
                    return user.MemberExpiredDate is DateTime expired
                        ? Ok(new JsonObject { ["userId"] = user.Id, ["expiredDate"] = expired.ToString("s") })
                        : Reply(Failure, "未开通会员");
                case "api/vip/redeemVip": return Reply(ParamNotValid, "兑换码无效");
                case "api/account/getAccountCoin": return Ok(user.Coins);
                case "api/pay/createMemberPayOrder":
                    var plan = _catalog["vipPlans"].AsArray().FirstOrDefault(p => p["vipCode"].ToString() == r.Form("vipCode"));
                    if (plan == null) return Reply(ParamNotValid, "会员套餐不存在");
                    if (!int.TryParse(r.Form("amount"), out var amount) || amount < 1) return Reply(ParamNotValid, "购买数量不合法");
                    return CreateOrder(user, "vip:" + plan["vipCode"], plan["discountPrice"].GetValue<decimal>() * amount);
                case "api/pay/createCoinPayOrder":
                    var pack = _catalog["coinPackages"].AsArray().FirstOrDefault(p => (string)p["id"] == r.Form("coinPackageId"));
                    return pack == null ? Reply(ParamNotValid, "星辰币套餐不存在") : CreateOrder(user, "coin:" + pack["id"], pack["packagePrice"].GetValue<decimal>());
                case "api/pay/getPayOrderState":
                    return _orders.TryGetValue(r.Query("payOrderId") ?? "", out var o) && o.Phone == user.Phone
                        ? Reply(OrderNotPaid, "订单未支付") : Reply(OrderNotFind, "订单不存在");
                case "api/pay/getUserOrderState":
                    var order = _orders.Values.FirstOrDefault(x => x.MchOrderId == r.Query("orderId") && x.Phone == user.Phone);
                    return order == null ? Reply(OrderNotFind, "订单不存在")
                        : Ok(new JsonObject { ["orderAmount"] = order.Price, ["actualPayment"] = order.Price, ["orderState"] = "UNPAID" });
                case "api/plugins/getComponents": return Acquire(user, Component(r.Query("pluginId")));
                case "api/plugins/getUserPlugins":
                    return Ok(new JsonArray(Components().Where(x => user.Plugins.Contains((int)x["pluginId"]) || (string)x["pluginType"] == "PRESET_FUNCTION").ToArray()));
                case "api/plugins/getUserAvailablePlugins": return Reply(NoPermission, "未获得插件授权");
            }
            return Reply(Failure, "接口不存在: " + path);
        }

        JsonObject SendSms(string phone, string type)
        {
            if (string.IsNullOrEmpty(phone) || !phone.All(char.IsAsciiDigit)) return Reply(ParamNotValid, "手机号不合法");
            if (type != "login" && type != "register" && type != "modify_password") return Reply(ParamNotValid, "短信类型不合法");
            if (type != "register" && !_users.ContainsKey(phone)) return Reply(AccountNotExist, "账号不存在");
            var code = _random.Next(100000, 1000000).ToString();
            _smsCodes[phone + "|" + type] = code;
            _log.WriteLine($"SMS to {phone} ({type}): {code}");
            return Ok();
        }

        bool TakeCode(string phone, string type, string code) =>
            code != null && _smsCodes.TryGetValue(phone + "|" + type, out var sent) && sent == code && _smsCodes.Remove(phone + "|" + type);

        JsonObject Register(Request r)
        {
            var phone = r.Json("phoneNumber");
            var password = r.Json("password");
            if (_users.ContainsKey(phone ?? "")) return Reply(AccountExists, "账号已存在");
            if (string.IsNullOrEmpty(r.Json("openId")) && (password == null || password.Length < 6 || password.Length > 60))
                return Reply(ParamNotValid, "密码长度不合法");
            if (!TakeCode(phone, "register", r.Json("code"))) return Reply(SmsCodeExpire, "验证码错误或已过期");
            var n = _users.Count + 1;
            _users[phone] = new User
            {
                Id = n.ToString(), UID = (100000 + n).ToString(), Phone = phone, Password = password, OpenId = r.Json("openId"),
                Name = string.IsNullOrWhiteSpace(r.Json("username")) ? "用户" + phone.Substring(Math.Max(0, phone.Length - 4)) : r.Json("username"),
                Avatar = BaseAddress + "files/avatar.png",
            };
            return Ok();
        }

        JsonObject Login(string phone, string password)
        {
            if (phone == null || !_users.TryGetValue(phone, out var u)) return Reply(AccountNotExist, "账号不存在");
            return u.Password != null && u.Password == password ? Ok(Token(phone)) : Reply(CredentialsError, "用户名或密码错误");
        }

        JsonObject ModifyPassword(string phone, string code, string password)
        {
            if (phone == null || !_users.TryGetValue(phone, out var u)) return Reply(AccountNotExist, "账号不存在");
            if (password == null || password.Length < 6 || password.Length > 60) return Reply(ParamNotValid, "密码长度不合法");
            if (!TakeCode(phone, "modify_password", code)) return Reply(SmsCodeExpire, "验证码错误或已过期");
            u.Password = password;
            return Ok();
        }

        JsonObject Token(string phone)
        {
            var token = Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant();
            _tokens[token] = phone;
            return new JsonObject { ["token"] = token };
        }

        User UserOf(Request r)
        {
            var auth = r.Header("Authorization");
            return auth != null && auth.StartsWith("Bearer ") && _tokens.TryGetValue(auth.Substring(7), out var phone) ? _users[phone] : null;
        }

        JsonObject UserInfo(User u) => new JsonObject
        {
            ["birthday"] = null, ["introduce"] = u.Introduce, ["sex"] = 0, ["avatar"] = u.Avatar, ["passwordIsNull"] = u.Password == null,
            ["isMember"] = u.MemberExpiredDate > DateTime.Now, ["userName"] = u.Name, ["userId"] = u.Id, ["uId"] = u.UID, ["phoneNumber"] = u.Phone,
            ["createTime"] = u.CreateTime.ToString("s"), ["userRole"] = "USER", ["wechatName"] = null, ["badges"] = new JsonArray(),
        };

        JsonObject Upload(Request r)
        {
            if (r.File == null || r.File.Length == 0) return Reply(ParamNotValid, "文件为空");
            var name = "upload/" + Guid.NewGuid().ToString("N") + Path.GetExtension(r.FileName ?? "");
            _files[name] = r.File;
            return Ok(new JsonObject { ["url"] = BaseAddress + "files/" + name });
        }

        JsonObject CreateOrder(User user, string item, decimal price)
        {
            var order = new Order { PayOrderId = "P" + (_orders.Count + 1).ToString("D8"), MchOrderId = "M" + Guid.NewGuid().ToString("N").Substring(0, 12), Phone = user.Phone, Item = item, Price = price };
            _orders[order.PayOrderId] = order;
            _log.WriteLine($"order {order.PayOrderId} for {user.Phone}: {item} {price} (stays unpaid)");
            // The returned payUrl points at that same avatar image instead of a payment page, so
            // the order cannot be paid through it.
            return Ok(new JsonObject { ["mchOrderId"] = order.MchOrderId, ["payUrl"] = BaseAddress + "files/avatar.png", ["payOrderId"] = order.PayOrderId });
        }

        JsonObject Acquire(User user, JsonObject c)
        {
            if (c == null) return Reply(FileNotExist, "组件不存在");
            var id = (int)c["pluginId"];
            if (user.Plugins.Contains(id)) return Ok();
            if ((string)c["pluginType"] == "PRO_FUNCTION" && !(user.MemberExpiredDate > DateTime.Now)) return Reply(NoPermission, "该组件仅PRO会员可获取");
            if ((double)c["starsStone"] > 0) return Reply(NoPermission, "星石不足");
            var coins = (decimal)(double)c["starsCoin"];
            if (coins > user.Coins) return Reply(NoPermission, "星辰币余额不足");
            user.Coins -= coins;
            user.Plugins.Add(id);
            return Ok();
        }

        IEnumerable<JsonObject> Components() => _catalog["components"].AsArray().Select(c =>
        {
            var o = c.DeepClone().AsObject();
            o["url"] = BaseAddress + "files/" + (string)o["file"];
            o.Remove("file");
            return o;
        });

        JsonObject Component(string id) => Components().FirstOrDefault(c => c["pluginId"].ToString() == id);

        JsonObject ComponentsList(Request r, bool proOnly)
        {
            var page = Math.Max(1, int.TryParse(r.Query("currentPage"), out var p) ? p : 1);
            var size = Math.Max(1, int.TryParse(r.Query("pageSize"), out var s) ? s : 30);
            var keyword = r.Query("keyword");
            var group = int.TryParse(r.Query("groupType"), out var g) ? g : -1;
            var rows = Components().Where(c => (string)c["pluginType"] != "PRESET_FUNCTION"
                && (!proOnly || (string)c["pluginType"] == "PRO_FUNCTION")
                && (group < 0 || (int?)c["pluginGroup"] == group)
                && (string.IsNullOrEmpty(keyword) || ((string)c["pluginName"]).Contains(keyword) || ((string)c["introduce"]).Contains(keyword)));
            rows = r.Query("sortType") switch
            {
                "FREE_FIRST" => rows.OrderBy(c => (double)c["starsCoin"] + (double)c["starsStone"]),
                "COIN_FIRST" => rows.OrderByDescending(c => (double)c["starsCoin"]),
                "STONE_FIRST" => rows.OrderByDescending(c => (double)c["starsStone"]),
                "PRO_COMPONENTS_FIRST" => rows.OrderByDescending(c => (string)c["pluginType"] == "PRO_FUNCTION"),
                "MORE_GET" => rows.OrderByDescending(c => _users.Values.Count(u => u.Plugins.Contains((int)c["pluginId"]))),
                _ => rows.OrderByDescending(c => (string)c["updateTime"]),
            };
            var list = rows.ToList();
            return Ok(new JsonObject { ["total"] = list.Count, ["rows"] = new JsonArray(list.Skip((page - 1) * size).Take(size).ToArray()) });
        }

        /// <summary>The parts of a request the handlers read: query, JSON body fields, multipart fields and file.</summary>
        class Request
        {
            readonly HttpListenerRequest _req;
            readonly JsonObject _json;
            readonly Dictionary<string, string> _form = new Dictionary<string, string>();
            public byte[] File;
            public string FileName;

            public Request(HttpListenerRequest req)
            {
                _req = req;
                if (!req.HasEntityBody) return;
                using var m = new MemoryStream();
                req.InputStream.CopyTo(m);
                var body = m.ToArray();
                var type = req.ContentType ?? "";
                if (type.StartsWith("application/json"))
                    _json = JsonNode.Parse(body) as JsonObject;
                else if (type.StartsWith("multipart/form-data"))
                    ReadMultipart(body, "--" + type.Substring(type.IndexOf("boundary=") + 9).Trim('"'));
            }

            public string Query(string name) => _req.QueryString[name];
            public string Header(string name) => _req.Headers[name];
            public string Json(string name) => _json?[name]?.GetValueKind() == JsonValueKind.String ? (string)_json[name] : _json?[name]?.ToString();
            public string Form(string name) => _form.TryGetValue(name, out var v) ? v : null;

            void ReadMultipart(byte[] body, string boundary)
            {
                var mark = Encoding.ASCII.GetBytes(boundary);
                var at = body.AsSpan().IndexOf(mark);
                while (at >= 0)
                {
                    var start = at + mark.Length + 2; // past boundary and CRLF
                    var next = body.AsSpan(start).IndexOf(mark);
                    if (next < 0) break;
                    var part = body.AsSpan(start, next - 2); // drop the CRLF before the next boundary
                    var split = part.IndexOf("\r\n\r\n"u8);
                    if (split >= 0)
                    {
                        var head = Encoding.UTF8.GetString(part.Slice(0, split));
                        var content = part.Slice(split + 4).ToArray();
                        var name = Between(head, "name=", ";").Trim('"');
                        var fileName = head.Contains("filename=") ? Between(head, "filename=", ";").Trim('"') : null;
                        if (fileName != null) { File = content; FileName = fileName; }
                        else _form[name] = Encoding.UTF8.GetString(content);
                    }
                    at = start + next;
                }
            }

            static string Between(string text, string from, string to)
            {
                var i = text.IndexOf(from) + from.Length;
                var end = text.IndexOfAny(new[] { to[0], '\r', '\n' }, i);
                return end < 0 ? text.Substring(i) : text.Substring(i, end - i);
            }
        }
    }
}
