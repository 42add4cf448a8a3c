// Stands in for the game's HTTP API server: the handler of each v1/... path the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using LitJson;

namespace GameServer
{
    public partial class ServerStub
    {
        JsonData Handle(Req r)
        {
            User u = FindUser(r.Int("user_id"));
            switch (r.Path)
            {
                // ---- users and sign-in ----
                case "v1/user/send-captcha":
                    if (!Regex.IsMatch(r["mobile"] ?? "", "^1\\d{10}$")) return Err(1, "手机号码格式错误");
                    LastCaptcha = random.Next(1000, 10000).ToString();
                    Captchas[r["mobile"]] = LastCaptcha;
                    // No SMS goes out in this stub: the code is only printed to the console and
                    // kept in LastCaptcha and Captchas, where a send-captcha endpoint texts it to
                    // the phone.
                    Console.WriteLine("SMS captcha for " + r["mobile"] + ": " + LastCaptcha);
                    return Ok(true);
                case "v1/user/login-by-guest":
                    if (AllowGuest != 1) return Err(1, "暂不支持游客登录");
                    User g = Users.FirstOrDefault(x => x.Guest && x.DeviceId == r["device_id"]) ?? NewUser(null, true, r["device_id"]);
                    return Login(g);
                case "v1/user/verify-token":
                    if (u == null || u.Token == null || u.Token != r["token"]) return Err(401, "登录已失效，请重新登录");
                    return Login(u);
                case "v1/user/login-by-mobile":
                {
                    string mobile = r["mobile"];
                    if (string.IsNullOrEmpty(mobile) || !Captchas.ContainsKey(mobile) || Captchas[mobile] != r["captcha"]) return Err(1, "验证码错误");
                    return MobileLogin(mobile, r, r["sns_type"]);
                }
                case "v1/user/login-by-quick-mobile":
                {
                    if (string.IsNullOrEmpty(r["token"])) return Err(1, "一键登录失败");
                    // The carrier's token stands for a phone number; here the number is derived from it.
                    string mobile = "1" + ((uint)StableHash(r["token"]) % 10000000000L).ToString("D10");
                    return MobileLogin(mobile, r, null);
                }
                case "v1/user/login-by-sns":
                {
                    string key = SnsKey(r);
                    if (key == null) return Err(1, "第三方登录信息不完整");
                    int id;
                    if (SnsBindings.TryGetValue(key, out id) && FindUser(id) != null) return Login(FindUser(id));
                    return Ok(O("need_bind_mobile", true));
                }
                case "v1/user/real-verify":
                    if (u == null) return Err(1, "用户不存在");
                    string bad = CheckIdentity(r);
                    if (bad != null) return Err(1, bad);
                    u.RealVerified = true;
                    return Ok(O("real_verify", 1));
                case "v1/user/profile":
                    return u == null ? Err(1, "用户不存在") : Ok(UserJson(u));
                case "v1/user/update-profile":
                    if (u == null) return Err(1, "用户不存在");
                    if (r["nickname"] != null) u.Nickname = r["nickname"];
                    if (r["avatar"] != null) u.Avatar = r["avatar"];
                    if (r["avatar_type"] != null) u.AvatarType = r["avatar_type"] == "system" ? 0 : 1;
                    u.Gender = r.Int("gender"); u.Age = r.Int("age");
                    u.Birthday = r["birthday"] ?? u.Birthday; u.PostName = r["post_name"] ?? u.PostName;
                    u.PostMobile = r["post_mobile"] ?? u.PostMobile; u.PostAddress = r["post_address"] ?? u.PostAddress;
                    return Ok(UserJson(u));
                case "v1/user/update-avatar":
                    if (u == null) return Err(1, "用户不存在");
                    if (!r.Files.ContainsKey("data")) return Err(1, "没有上传图片");
                    string name = "avatar_u" + u.Id + "_" + Now() + ".png";
                    files[name] = r.Files["data"];
                    u.Avatar = BaseUrl + "files/" + name; u.AvatarType = 1;
                    return Ok(u.Avatar);
                case "v1/user/avatar-list":
                    return Ok(A(Enumerable.Range(1, 6).Select(i => O("image", BaseUrl + "files/avatar/" + i + ".png"))));
                case "v1/user/bind-mobile":
                    if (u == null) return Err(1, "用户不存在");
                    if (!Captchas.ContainsKey(r["mobile"] ?? "") || Captchas[r["mobile"]] != r["captcha"]) return Err(1, "验证码错误");
                    if (Users.Any(x => x != u && x.Mobile == r["mobile"])) return Err(1, "该手机号已绑定其他账号");
                    u.Mobile = r["mobile"]; u.Guest = false;
                    return Ok(true);
                case "v1/user/vip-status":
                    return u == null ? Err(1, "用户不存在") : Ok(O("vip", u.Vip, "vip_expire_at", (int)u.VipExpire));
                case "v1/name/list":
                    string[] names = r["gender"] == "1" ? new[] { "乐乐", "豆豆", "壮壮" } : new[] { "朵朵", "甜甜", "悦悦" };
                    return Ok(A(names.Select((n, i) => O("name", n, "audio", BaseUrl + "files/name/" + r["gender"] + "_" + i + ".mp3"))));

                // ---- settings and cache times ----
                case "v1/server/setting":
                    return Ok(Setting());
                case "v1/server/china-client":
                    return Ok(1);
                case "v1/server/last-updated-at":
                    return Ok(O(CacheTimes.SelectMany(kv => new object[] { kv.Key, kv.Value }).ToArray()));
                case "v1/app-update/last":
                    return Ok(O("version", r["version"] ?? "", "content", "", "file_url", "", "force_update", false));

                // ---- levels, exams and packages ----
                case "v1/scene/category":
                    return Ok(A(new[] { O("category_id", 1, "name", "数与计算", "audio", ""), O("category_id", 2, "name", "图形与空间", "audio", "") }));
                case "v1/scene/list":
                    return Ok(A(Enumerable.Range(1, LevelCount).Select(i => O("category_id", i <= LevelCount / 2 ? 1 : 2, "scene_id", i,
                        "name", "第" + i + "课", "image", BaseUrl + "files/img/level_" + i + ".png", "scene_status", i <= ProdLevels ? "prod" : "test"))));
                case "v1/res/package":
                    return Ok(A(Packages.Where(p => p.Kind == "game" || p.Kind == "video").Select(PackageJson)));
                case "v1/test/package":
                    return Ok(A(Packages.Where(p => p.Kind == "test").Select(PackageJson)));
                case "v1/module/package":
                    return Ok(A(Packages.Where(p => p.Kind == "module").Select(PackageJson)));
                case "v1/test/list":
                    return Ok(A(Enumerable.Range(1, ExamCount).Select(i => O("test_id", i, "name", "第" + i + "课测试",
                        "image", BaseUrl + "files/img/test_" + i + ".png", "scene_id", i.ToString(), "test", Prog(u, i)[2].ToString()))));
                case "v1/test/detail":
                    return Ok(A(new JsonData[0]));
                case "v1/test/link":
                    return Ok(A(new[] { O("module", "Game", "scene_id", Math.Max(1, r.Int("content_id"))) }));
                case "v1/achievement/stats":
                {
                    Func<JsonData> t = () => O("total", 0, "good", 0, "bad", 0);
                    return Ok(O("word", 0, "sentence", 0, "listen", O("word", t(), "sentence", t()), "read", O("word", t(), "sentence", t())));
                }

                // ---- progress ----
                case "v1/progress/user-progress":
                    if (u == null) return Err(1, "用户不存在");
                    JsonData list = Ok(A(u.Progress.Select(kv => ProgressJson(u, kv.Key))));
                    list["user_id"] = u.Id;
                    return list;
                case "v1/progress/progress":
                {
                    if (u == null) return Err(1, "用户不存在");
                    int scene = r.Int("scene_id");
                    int[] p = Prog(u, scene, true);
                    p[0] = Math.Max(p[0], r.Int("game")); p[1] = Math.Max(p[1], r.Int("star")); p[2] = Math.Max(p[2], r.Int("test"));
                    return Ok(ProgressJson(u, scene));
                }
                case "v1/progress/user-progress-detail":
                    return u == null ? Err(1, "用户不存在") : Ok(A(u.SceneDetail.Values));
                case "v1/progress/progress-detail":
                {
                    if (u == null) return Err(1, "用户不存在");
                    JsonData items;
                    try { items = JsonMapper.ToObject(r["data"] ?? ""); } catch { items = null; }
                    if (items == null || !items.IsArray) return Err(1, "数据格式错误");
                    foreach (JsonData it in items)
                    {
                        int scene = GetInt(it, "scene_id");
                        u.SceneDetail[scene] = O("user_id", u.Id, "scene_id", scene, "name", it.ContainsKey("name") ? it["name"].ToString() : "第" + scene + "课",
                            "total_num", GetInt(it, "total_num"), "finish_num", GetInt(it, "finish_num"));
                    }
                    return Ok(true);
                }
                case "v1/progress/reset":
                    if (u == null) return Err(1, "用户不存在");
                    u.Progress.Clear(); u.SceneDetail.Clear();
                    return Ok(true);
                case "v1/progress/progress-statistics":
                {
                    if (u == null) return Err(1, "用户不存在");
                    JsonData reply = Ok(A(Enumerable.Range(1, ProdLevels).Where(i => u.Progress.ContainsKey(i) || u.SceneDetail.ContainsKey(i)).Select(i =>
                    {
                        int total = u.SceneDetail.ContainsKey(i) ? GetInt(u.SceneDetail[i], "total_num") : 4;
                        int done = u.SceneDetail.ContainsKey(i) ? GetInt(u.SceneDetail[i], "finish_num") : Math.Min(Prog(u, i)[0], total);
                        return O("user_id", u.Id, "scene_id", i, "finish_num", done, "total_num", total, "finish_percent", total > 0 ? (double)done / total : 0.0);
                    })));
                    reply["register_time"] = u.Registered;
                    reply["days"] = (int)((Now() - u.Registered) / 86400) + 1;
                    return reply;
                }

                // ---- gold ----
                case "v1/credit/add":
                    return u == null ? Err(1, "用户不存在") : AddCredit(u, r["type"], r["sn"], 0);
                case "v1/credit/add-number":
                    return u == null ? Err(1, "用户不存在") : AddCredit(u, r["type"], r["sn"], Math.Max(0, r.Int("number")));
                case "v1/credit/batch":
                {
                    if (u == null) return Err(1, "用户不存在");
                    JsonData items;
                    try { items = JsonMapper.ToObject(r["data"] ?? ""); } catch { items = null; }
                    if (items == null || !items.IsArray) return Err(1, "数据格式错误");
                    int sum = 0;
                    foreach (JsonData it in items)
                        sum += GetInt(AddCredit(u, Str(it, "type"), Str(it, "sn") ?? Str(it, "scene_id"), Math.Max(0, GetInt(it, "number")))["data"], "num");
                    return Ok(O("num", sum, "balance", u.Credit));
                }

                // ---- checkout, orders and coupons ----
                case "v1/order/checkout":
                    return u == null ? Err(1, "用户不存在") : Ok(Checkout(u, 0));
                case "v1/order/create":
                    return u == null ? Err(1, "请先登录") : CreateOrder(u, r);
                case "v1/order/paid":
                {
                    Order o = Orders.FirstOrDefault(x => x.Id == r["order_id"]);
                    if (o == null) return Err(404, "订单不存在");
                    return o.Paid ? Ok(PaidJson(o)) : Err(1, "订单未支付");
                }
                case "v1/order/huawei-verify":
                case "v1/order/huawei-lost":
                {
                    Order o = Orders.FirstOrDefault(x => x.Id == r["order_id"]);
                    return o != null && o.Paid ? Ok(PaidJson(o)) : Err(1, "支付校验失败");
                }
                case "v1/order/apple-subscribe":
                    return Err(1, "订阅校验失败");
                case "v1/order/apple-receipt":
                {
                    Order o = Orders.FirstOrDefault(x => x.Id == r["order_id"]);
                    if (o == null || !o.Paid) return Err(1, "支付校验失败");
                    JsonData ok = Ok(true); ok["user_id"] = o.UserId.ToString();
                    return ok;
                }
                case "v1/coupon/use":
                {
                    if (u == null) return Err(1, "请先登录");
                    string code = (r["code"] ?? "").ToUpperInvariant();
                    int days;
                    if (!Coupons.TryGetValue(code, out days)) return Err(1, "兑换码无效");
                    if (u.CouponsUsed.Contains(code)) return Err(1, "兑换码已使用");
                    if (days > 0 && u.Vip && r["is_cover"] != "1")
                    {
                        JsonData c = Checkout(u, 0); c["cover_code"] = 1; c["cover_tip"] = "您已是会员，兑换后将覆盖当前会员，是否继续？";
                        return Ok(c);
                    }
                    u.CouponsUsed.Add(code);
                    if (days > 0) GrantVip(u, days, "coupon");
                    return Ok(Checkout(u, days > 0 ? 0 : 20));
                }

                // ---- activities, app family, gift ----
                case "v1/activity/list":
                    // 1: for everyone, a mini program; 2: for members only; 3: for non-members only.
                    return Ok(A(Enumerable.Range(1, 3).Select(i => O("image", BaseUrl + "files/img/activity_" + i + ".png", "show_rule", new[] { "always", "vip", "default" }[i - 1],
                        "link_type", i == 1 ? "mina" : "url", "activity_id", i.ToString(), "enable_mina", i == 1 ? 1 : 0,
                        "link_data", O("link_url", BaseUrl + "activity/" + i, "app_id", i == 1 ? "gh_activity" : "", "page", i == 1 ? "pages/activity/index" : "")))));
                case "v1/app-family/list":
                    return Ok(A(Enumerable.Range(1, 2).Select(i => O("app_id", i, "name", "家族应用" + i, "image", BaseUrl + "files/img/app_" + i + ".png",
                        "intro", "适合孩子的学习应用", "status", 1, "file_url", "", "video_url", BaseUrl + "files/app_" + i + ".mp4", "ios_download_url", "",
                        "android_download_url", BaseUrl + "files/app_" + i + ".apk", "self", 0, "package_name", "com.example.family" + i,
                        "images1", A(new[] { V(BaseUrl + "files/img/app_" + i + "_1.png") }), "images2", A(new JsonData[0]), "images3", A(new JsonData[0])))));
                case "mina/promotion/gen-invite-qr":
                    return string.IsNullOrEmpty(r["invite_id"]) ? Err(1, "邀请信息不完整") : Ok(TinyPng);

                // ---- stats and exceptions ----
                case "v1/stats/access":
                case "v1/stats/active-user":
                case "v1/stats/app-feedback":
                case "v1/stats/activity-click":
                case "v1/stats/module-click":
                case "v1/stats/app-click":
                    Stats.Add(r.Path + "?" + r.Query);
                    return Ok(true);
                case "v1/app-exception/create":
                    Exceptions.Add(r["module"] + " " + r["scene"] + ": " + r["title"] + "\n" + r["content"]);
                    return Ok(true);
            }
            return null;
        }

        // ---- sign-in helpers ----
        User NewUser(string mobile, bool guest, string deviceId)
        {
            User n = new User { Id = 10000 + Users.Count + 1, Mobile = mobile, Guest = guest, DeviceId = deviceId };
            Users.Add(n);
            return n;
        }

        JsonData Login(User u)
        {
            if (u.Token == null) u.Token = Guid.NewGuid().ToString("N");
            JsonData reply = Ok(UserJson(u));
            u.FirstLogin = false;
            return reply;
        }

        /// <summary>
        /// A mobile account signs in only once real-name checked: without name and id_card it is asked
        /// for them (need_real_verify 1); a passed check is answered with real_verify 1 and the user.
        /// </summary>
        JsonData MobileLogin(string mobile, Req r, string snsType)
        {
            User u = Users.FirstOrDefault(x => x.Mobile == mobile);
            if (u == null || !u.RealVerified)
            {
                if (r["name"] == null && r["id_card"] == null) return Ok(O("need_real_verify", 1, "real_verify", 0));
                string bad = CheckIdentity(r);
                if (bad != null) return Err(1, bad);
                if (u == null) u = NewUser(mobile, false, r["device_id"]);
                u.RealVerified = true;
            }
            if (!string.IsNullOrEmpty(snsType))
            {
                string key = SnsKey(r);
                if (key != null) SnsBindings[key] = u.Id;
            }
            return Login(u);
        }

        static string CheckIdentity(Req r)
        {
            if (string.IsNullOrWhiteSpace(r["name"])) return "请输入真实姓名";
            if (!Regex.IsMatch(r["id_card"] ?? "", "^\\d{17}[\\dXx]$")) return "身份证号码格式错误";
            return null;
        }

        static readonly string[] SnsIdFields = { "openid", "open_id", "unionid", "uid", "user_id", "access_token", "token", "code" };
        static string SnsKey(Req r)
        {
            string type = r["sns_type"];
            foreach (string f in SnsIdFields)
                if (!string.IsNullOrEmpty(r.Form[f])) return type + ":" + r.Form[f];
            return null;
        }

        static int StableHash(string s)
        {
            int h = 17;
            foreach (char c in s) h = unchecked(h * 31 + c);
            return h & 0x7fffffff;
        }

        JsonData UserJson(User u)
        {
            return O("user_id", u.Id, "nickname", u.Nickname, "avatar", u.Avatar, "avatar_type", u.AvatarType, "user_token", u.Token ?? "",
                "too_many_device", false, "gender", u.Gender, "mobile", u.Mobile ?? "", "birthday", u.Birthday, "vip", u.Vip,
                "vip_expire_at", (int)u.VipExpire, "guest", u.Guest, "age", u.Age, "first_login", u.FirstLogin ? 1 : 0, "en_nickname", "",
                "nickname_audio", "", "credit", u.Credit, "post_name", u.PostName, "post_mobile", u.PostMobile, "post_address", u.PostAddress,
                "real_verify", u.RealVerified ? 1 : 0);
        }

        JsonData Setting()
        {
            Func<JsonData> popup = () => O("app_id", "", "page", "", "link_url", "", "bg_image", "", "btn_confirm_image", "", "btn_close_image", "");
            return O("server_time", Now(), "share_url", BaseUrl + "share?", "share_image", BaseUrl + "files/img/share.png", "share_title", "和孩子一起学数学",
                "share_description", "趣味数学课", "auditing", 0, "payment_type", 0, "service_email", "service@example.com", "service_wechat", "math_service",
                "publicity_video", BaseUrl + "files/publicity.mp4", "invite_share_image", BaseUrl + "files/img/invite_share.png", "credit_game", 10, "credit_achievement", 20, "allow_guest", AllowGuest, "coupon_image", 0,
                "invite_url", "", "enable_invite", 1, "vip_banner_link", BaseUrl + "invite?from=vip", "vip_banner_image", "", "activity_bg_image", "",
                "product", popup(), "price", popup(), "dialog", O("enable", 1, "bg_image", "", "radio_checked_image", "", "radio_default_image", "",
                "btn_confirm_image", "", "btn_close_image", ""));
        }

        // ---- progress and gold helpers ----
        static int[] Prog(User u, int scene, bool create = false)
        {
            int[] p;
            if (u != null && u.Progress.TryGetValue(scene, out p)) return p;
            p = new int[3];
            if (u != null && create) u.Progress[scene] = p;
            return p;
        }

        static JsonData ProgressJson(User u, int scene)
        {
            int[] p = Prog(u, scene);
            return O("user_id", u.Id, "scene_id", scene, "game", p[0], "star", p[1], "test", p[2]);
        }

        /// <summary>A fixed amount (number 0) is given once per type and sn; an explicit number is always added.</summary>
        static JsonData AddCredit(User u, string type, string sn, int number)
        {
            if (string.IsNullOrEmpty(type)) return Err(1, "奖励类型错误");
            int num = number;
            if (number == 0)
            {
                num = u.CreditGiven.Add(type + ":" + sn) ? (type == "game" ? 10 : type == "achievement" ? 20 : 5) : 0;
            }
            u.Credit += num;
            return Ok(O("num", num, "balance", u.Credit));
        }

        static int GetInt(JsonData d, string key)
        {
            if (d == null || !d.IsObject || !d.ContainsKey(key) || d[key] == null) return 0;
            int n;
            return d[key].IsInt ? (int)d[key] : int.TryParse(d[key].ToString(), out n) ? n : 0;
        }
        static string Str(JsonData d, string key)
        {
            return d != null && d.IsObject && d.ContainsKey(key) && d[key] != null ? d[key].ToString() : null;
        }

        // ---- orders ----
        // By order_type: 1 month, 2 year, 3 quarter, 4 the Apple in-app purchase (apple_product_price).
        static readonly double[] Prices = { 0, 30, 198, 88, 198 };

        JsonData Checkout(User u, int discount)
        {
            JsonData goods = A(new[]
            {
                O("image", "", "price", (Prices[1] - discount).ToString(), "order_type", "1", "type", "month", "tip", "月度会员", "discount_image", "", "show_discount_image", "0"),
                O("image", "", "price", (Prices[2] - discount).ToString(), "order_type", "2", "type", "year", "tip", "年度会员", "discount_image", "", "show_discount_image", "0"),
            });
            return O("price", Prices[2] - discount, "apple_product_price", Prices[2], "vip_raw_price", "298", "price_label", "全部课程",
                "checkout_bottom_image", "", "in_app_product_id", "math.vip.year", "in_app_product_type", "inapp",
                "month_raw_price", "45", "month_price", (Prices[1] - discount).ToString(), "month_label", "月度会员",
                "quarter_raw_price", "120", "quarter_price", "88", "quarter_label", "季度会员",
                "permanent_raw_price", "298", "permanent_price", (Prices[2] - discount).ToString(), "permanent_label", "年度会员",
                "vip", u.Vip ? 1 : 0, "vip_expire_at", u.Vip ? u.VipExpire.ToString() : "0", "vip_type", u.VipType,
                "share_price", "", "share_finish", 0, "cover_code", 0, "cover_tip", "", "vip_banner_image", "", "goods", goods);
        }

        JsonData CreateOrder(User u, Req r)
        {
            int type = r.Int("order_type");
            string pay = r["payment_name"] ?? "";
            if (type < 1 || type >= Prices.Length) return Err(1, "商品不存在");
            if (!new[] { "wechat", "ali", "xiaomi", "huawei", "oppo", "apple" }.Contains(pay)) return Err(1, "不支持的支付方式");
            Order o = new Order { Id = "M" + DateTime.Now.ToString("yyyyMMddHHmmss") + (++orderSeq).ToString("D4"), Payment = pay, UserId = u.Id, Type = type, Amount = Prices[type] };
            Orders.Add(o);
            string product = type == 1 ? "数学课程月度会员" : "数学课程年度会员";
            string nonce = Guid.NewGuid().ToString("N").Substring(0, 16);
            // prepayid and sign are made up locally, as prepay_ plus the order id and a StableHash
            // of the order id and nonce, whereas WeChat Pay issues the prepay id from its own
            // order API and the sign is computed with the merchant's key.
            return Ok(O("user_id", u.Id.ToString(), "amount", o.Amount, "payment_name", pay, "order_id", o.Id, "product_name", product,
                "notify_url", BaseUrl + "v1/order/notify/" + pay, "in_app_product_id", "math.vip." + (type == 1 ? "month" : "year"),
                "in_app_product_type", type == 1 ? "subs" : "inapp",
                "wechatPay", O("appid", "wx_stub_app", "partnerid", "stub_partner", "prepayid", "prepay_" + o.Id, "package", "Sign=WXPay",
                    "noncestr", nonce, "timestamp", Now().ToString(), "sign", StableHash(o.Id + nonce).ToString("x8"),
                    "image_url", BaseUrl + "files/img/qr_" + o.Id + ".png"),
                "aliPay", "out_trade_no=" + o.Id + "&total_amount=" + o.Amount + "&subject=" + product,
                "xiaomiPay", O("productName", product, "orderDesc", product + " " + o.Id),
                "apple", O("product_id", "math.vip." + (type == 1 ? "month" : "year"))));
        }

        JsonData PaidJson(Order o)
        {
            User u = FindUser(o.UserId);
            return O("user_id", o.UserId, "vip", u != null && u.Vip, "vip_expire", u == null ? 0 : (int)u.VipExpire, "status", 1);
        }
    }
}
