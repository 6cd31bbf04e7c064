// Stand-in for the game's REST server: HTTP on 127.0.0.1 (HttpListener), the route table and every endpoint NorvoTorService calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization.Metadata;
using System.Threading.Tasks;

namespace GameServer
{
    /// <summary>
    /// Serves the game's REST calls on loopback from an in-memory State loaded from the seed file.
    /// An accept loop hands each request to its own task. Handle serves images, placeholder videos
    /// and bundle lists directly; for other paths it reads the body as JSON or form fields (plus
    /// query fields), runs the routed handler under one lock and serializes the reply, replacing
    /// "{server}" with the request's host. Application errors come back as success false with a
    /// code under HTTP 200, exceptions give 500 and unknown paths 404. Wrapped endpoints first
    /// check the Basic header against the plain or Facebook credentials of the user id named in the
    /// request.
    /// </summary>
    public class Server
    {
        // Application errors go in the body ({success:false, errorMessageCode}) with HTTP 200.
        public const int WrongCredentials = 1, TDollarsShort = 3, NotAuthorized = 4, NotAuthorizedItem = 5,
            UsernameTaken = 100, EmailTaken = 101, EmailUnknown = 102, WrongPassword = 103, MissingField = 104,
            TourNotPublishedLife = 106, TourItemUnknown = 107, NoLivesToGain = 108, OtherTourInProgress = 112,
            NoSurvey = 120, BadSurveyAnswer = 121, NoContest = 126, SlotDisabled = 131, NoPoints = 133,
            TourNotPublished = 136, ContestNotAvailable = 141, ContestNotAccepted = 143, ContestFormInvalid = 144,
            AlreadyAnswered = 147, OtherPackInProgress = 150, PackNotPublished = 154, PackNotAuthorized = 157,
            MoneyShort = 160, VoucherUnknown = 161, PromoUnknown = 162, PromoUsed = 163, NoSponsorContent = 165, NoTours = 167;

        static readonly JsonSerializerOptions Out = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { HideServerOnly } }
        };

        readonly object sync = new object();
        readonly State st;
        readonly Dictionary<string, Func<Req, object>> routes;
        readonly Dictionary<int, byte[]> pngCache = new Dictionary<int, byte[]>();
        HttpListener listener;

        public State State { get { return st; } }
        public int Port { get; private set; }
        /// <summary>When set, one line per request is written here.</summary>
        public TextWriter Log;
        /// <summary>Set by a test: doPlaySlot's errors come with an empty data array.</summary>
        public bool SlotErrorsWithoutData;

        public Server(string seedPath)
        {
            st = State.Load(seedPath);
            routes = new Dictionary<string, Func<Req, object>>
            {
                ["/rest/guest/user/doLogin"] = Login,
                ["/rest/guest/user/doFBLogin"] = FBLogin,
                ["/rest/guest/register/doRegister"] = Register,
                ["/rest/guest/survey/doGetInitialSurvey"] = r => Ok(st.initialSurveys),
                ["/rest/guest/user/doRecovery"] = r => st.users.Any(u => u.email == Low(r.Str("user_mail"))) ? Ok() : Err(EmailUnknown),
                ["/rest/guest/ads/doGetBanner"] = r => Ok(st.banners.Where(b => b.platformId == 0 || b.platformId == r.Int("platform_id")).ToArray()),
                ["/rest/user/doPostSurveyAnswer"] = A(PostSurveyAnswer, "userId"),
                ["/rest/user/doModifyProfile"] = A(ModifyProfile, "id"),
                ["/rest/user/doModifyPassword"] = A(ModifyPassword),
                ["/rest/user/doGetUserBadges"] = A((r, u) => Ok(u.badges.Where(b => st.BadgeById(b.Key) != null)
                    .Select(b => new UserBadge { badgeId = st.BadgeById(b.Key), count = b.Value }).ToArray())),
                ["/rest/user/doGetRanking"] = A(Ranking),
                ["/rest/user/doGetUserScore"] = A((r, u) => Ok(Score(u))),
                ["/rest/user/doGainTDollars"] = A((r, u) => { Award(u, 0, st.settings.gainTDollars); return Ok(Score(u)); }),
                ["/rest/user/doGainLife"] = A(GainLife),
                ["/rest/user/doGetRewardsType"] = A(RewardsType),
                ["/rest/user/doGetSponsorContent"] = A(GetSponsorContent),
                ["/rest/user/doPostSponsorContent"] = A(PostSponsorContent),
                ["/rest/survey/doGetSurvey"] = A((r, u) => Ok(NextRewardSurvey(u) ?? (object)new { id = 0 })),   // none left: a survey with no answer list
                ["/rest/survey/canPurchaseSurveyPack"] = A((r, u) => { SurveyPack p; int e = CheckPack(r, u, out p); return e == 0 ? Ok() : Err(e); }),
                ["/rest/survey/doPurchaseSurveyPack"] = A(PurchasePack),
                ["/rest/survey/doGetSurveyPackItem"] = A(GetPackItem),
                ["/rest/survey/doPostSurveyPackItemAnswer"] = A(PostPackAnswer),
                ["/rest/survey/doCancelSurveyPack"] = A(CancelPack),
                ["/rest/tour/doGetTours"] = A(GetTours),
                ["/rest/tour/canPurchaseTour"] = A((r, u) => { Tour t; int e = CheckTour(r, u, out t); return e == 0 ? Ok() : Err(e); }),
                ["/rest/tour/doPurchaseTour"] = A(PurchaseTour),
                ["/rest/tour/doGetTourItems"] = A(GetTourItems),
                ["/rest/tour/doPostTourItemAnswer"] = A(PostAnswer, "userId"),
                ["/rest/tour/doSkipTour"] = A(SkipTour),
                ["/rest/contest/doGetContestVoucher"] = A((r, u) => Ok(st.vouchers.Where(v => v.voucherValue <= u.money).ToArray())),
                ["/rest/contest/doRequestVoucher"] = A(RequestVoucher),
                ["/rest/promocode/doRequestPromoCode"] = A(RequestPromo),
                ["/rest/push/doRegister"] = A((r, u) => { u.deviceToken = r.Str("device_token"); return Ok(); }),
                ["/rest/push/doGetAllNotifications"] = A(GetNotifications),
                ["/rest/slot/canPlaySlot"] = A(CanPlaySlot),
                // A refused user gets a play entry, as PlaySlot's own refusals do.
                ["/rest/slot/doPlaySlot"] = A(PlaySlot, "user_id", new { won = false, descriptions = new Descriptions() }),
                ["/rest/slot/saveUserContestFormField"] = A(SaveContestForm, "userId"),
            };
        }

        /// <summary>Starts listening on 127.0.0.1; port 0 picks a free one. Returns the port.</summary>
        public int Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Port = port;
            HttpListener l = listener;
            Task.Run(() => Loop(l));
            return port;
        }

        public void Stop()
        {
            if (listener == null) return;
            listener.Close();
            listener = null;
        }

        public UserAccount FindUser(string username)
        {
            lock (sync) return st.FindUser(username);
        }

        async Task Loop(HttpListener l)
        {
            while (l.IsListening)
            {
                HttpListenerContext c;
                try { c = await l.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(c));
            }
        }

        void Handle(HttpListenerContext c)
        {
            HttpListenerRequest q = c.Request;
            string path = q.Url.AbsolutePath.TrimEnd('/');
            int status = 200;
            string type = "application/json; charset=utf-8";
            byte[] body;
            Func<Req, object> handler;
            try
            {
                if (path == "/rest/image/getImage")
                {
                    body = Image(int.Parse(q.QueryString["id"]));
                    type = "image/png";
                    if (body == null) { status = 404; type = "text/plain"; body = Encoding.UTF8.GetBytes("no image"); }
                }
                else if (path.StartsWith("/video/"))
                {
                    body = Encoding.UTF8.GetBytes("placeholder video " + path);   // sponsor videos: only their bytes count
                    type = "video/mp4";
                }
                else if (path.StartsWith("/bundles/") && path.EndsWith("/Versions.txt"))
                {
                    body = Encoding.UTF8.GetBytes("{\"bundles\":[]}");   // no asset bundles are served
                }
                else if (routes.TryGetValue(path, out handler))
                {
                    var r = new Req { Http = q };
                    string text = new StreamReader(q.InputStream, Encoding.UTF8).ReadToEnd();
                    if (text.TrimStart().StartsWith("{")) r.Json = JsonNode.Parse(text);
                    else ParseForm(text, r.Form);
                    ParseForm(q.Url.Query.TrimStart('?'), r.Form);
                    object reply;
                    lock (sync) reply = handler(r);
                    // Seed strings may hold "{server}" for this server's own address.
                    body = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(reply, Out).Replace("{server}", "http://" + q.Url.Authority));
                }
                else
                {
                    status = 404;
                    type = "text/plain";
                    body = Encoding.UTF8.GetBytes("not found");
                }
            }
            catch (Exception e)
            {
                status = 500;
                type = "text/plain";
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            if (Log != null) Log.WriteLine("{0} {1} -> {2}", q.HttpMethod, q.Url.PathAndQuery, status);
            try
            {
                c.Response.StatusCode = status;
                c.Response.ContentType = type;
                c.Response.ContentLength64 = body.Length;
                c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
            catch (Exception) { }
        }

        byte[] Image(int id)
        {
            ImageInfo info = st.images.FirstOrDefault(i => i.id == id) ?? new ImageInfo { id = id };
            if (info.missing) return null;   // the game then falls back to its built-in atlas
            lock (pngCache)
            {
                byte[] png;
                if (!pngCache.TryGetValue(id, out png))
                    pngCache[id] = png = Png.Make(info.w, info.h, (byte)(90 + id * 53 % 150), (byte)(90 + id * 97 % 150), (byte)(90 + id * 31 % 150));
                return png;
            }
        }

        static void ParseForm(string text, Dictionary<string, string> form)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
                form[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
        }

        static void HideServerOnly(JsonTypeInfo ti)
        {
            if (ti.Kind != JsonTypeInfoKind.Object) return;
            for (int i = ti.Properties.Count - 1; i >= 0; i--)
                if (ti.Properties[i].AttributeProvider != null && ti.Properties[i].AttributeProvider.IsDefined(typeof(ServerOnlyAttribute), false))
                    ti.Properties.RemoveAt(i);
        }

        /// <summary>The request: form fields (body and query) or the JSON body.</summary>
        class Req
        {
            public HttpListenerRequest Http;
            public Dictionary<string, string> Form = new Dictionary<string, string>();
            public JsonNode Json;

            public string Str(string key)
            {
                if (Json != null) return Json[key] == null ? "" : Json[key].ToString();
                string v;
                return Form.TryGetValue(key, out v) ? v : "";
            }

            public int Int(string key) { return int.Parse(Str(key)); }
            public bool Bool(string key) { return Str(key) == "true"; }
            public int[] Ints(string key) { return Json[key] is JsonArray a ? a.Select(n => (int)n).ToArray() : new int[0]; }
            public string[] Strs(string key) { return Json[key] is JsonArray a ? a.Select(n => n == null ? "" : n.ToString()).ToArray() : new string[0]; }
        }

        static object Ok(params object[] data) { return new { success = true, data, errorMessage = "", errorMessageCode = 0 }; }
        static object Err(int code, params object[] data) { return new { success = false, data, errorMessage = "error " + code, errorMessageCode = code }; }
        static string Low(string s) { return (s ?? "").Trim().ToLowerInvariant(); }

        /// <summary>Wraps an endpoint that needs the Basic header of the user the request names.</summary>
        Func<Req, object> A(Func<Req, UserAccount, object> handler, string idKey = "user_id", object failData = null)
        {
            return r =>
            {
                UserAccount u = Auth(r.Http.Headers["Authorization"], r.Int(idKey));
                if (u == null) return failData == null ? Err(NotAuthorized) : Err(NotAuthorized, failData);
                return handler(r, u);
            };
        }

        UserAccount Auth(string header, int userId)
        {
            if (header == null || !header.StartsWith("Basic ")) return null;
            string pair;
            try { pair = Encoding.ASCII.GetString(Convert.FromBase64String(header.Substring(6).Trim())); }
            catch (FormatException) { return null; }
            int colon = pair.IndexOf(':');
            if (colon < 0) return null;
            string name = Low(pair.Substring(0, colon)), pass = pair.Substring(colon + 1);
            UserAccount u = st.users.Find(x => x.id == userId);
            if (u == null) return null;
            bool plain = u.password != "" && name == u.username && pass == u.password;
            bool fb = u.fbToken != "" && name == u.fbUsername && pass == u.fbToken;
            return plain || fb ? u : null;
        }

        // ---- replies built from the state

        object UserJson(UserAccount u)
        {
            return new { u.id, u.username, u.email, u.name, u.surname, u.gender, u.birthDate, u.city, u.initialSurveyDone };
        }

        object Score(UserAccount u)
        {
            return new
            {
                u.life, u.tdollars, u.points, u.money, st.settings.moneyCurrency, u.historyPoints, u.historyTdollars, u.historyMoney,
                u.lastRefillTimestampMs, levelsId = st.LevelById(u.levelId)
            };
        }

        object LoginData(UserAccount u) { return new { user = UserJson(u), platformCategoryList = st.categories }; }

        object TourResponse(UserAccount u, int platformId, out bool empty)
        {
            int order = st.LevelById(u.levelId).order;
            Tour[] tours = st.tours.Where(t => t.platformId == platformId && t.published && t.levelId.order <= order).ToArray();
            SurveyPack[] packs = st.surveyPacks.Where(p => p.platformId == platformId && p.levelId.order <= order).ToArray();
            empty = tours.Length == 0 && packs.Length == 0;
            return new
            {
                userScore = Score(u), tourList = tours, userTourList = u.tours.ToArray(),
                surveyPackList = packs, userSurveyPackList = u.packs.ToArray(), levelExceeded = false
            };
        }

        void Award(UserAccount u, int points, int tdollars)
        {
            u.points += points;
            u.historyPoints += points;
            u.tdollars += tdollars;
            u.historyTdollars += tdollars;
            if (points != 0 || tdollars != 0) u.gains.Add(new Gain { at = DateTime.UtcNow, points = points, tdollars = tdollars });
        }

        UserBadge AwardBadge(UserAccount u, Badge b)
        {
            int n;
            u.badges.TryGetValue(b.id, out n);
            u.badges[b.id] = n + 1;
            Award(u, b.points, b.tdollars);
            return new UserBadge { badgeId = b, count = n + 1 };
        }

        /// <summary>Moves the user to the level their history points reach; true when it went up.</summary>
        bool LevelUp(UserAccount u, List<UserBadge> newBadges)
        {
            Level reached = st.LevelFor(u.historyPoints);
            if (reached.order <= st.LevelById(u.levelId).order) return false;
            u.levelId = reached.id;
            Badge b = st.BadgeById(reached.badgeId);
            if (b != null) newBadges.Add(AwardBadge(u, b));
            return true;
        }

        UserAccount NewUser(string username, string password, string email, string name, string surname, string gender, string birthDate, string city)
        {
            var u = new UserAccount
            {
                id = st.users.Count == 0 ? 1 : st.users.Max(x => x.id) + 1,
                username = username, password = password, email = email, name = name, surname = surname,
                gender = gender, birthDate = birthDate, city = city,
                tdollars = st.settings.startTDollars, levelId = st.LevelFor(0).id
            };
            st.users.Add(u);
            return u;
        }

        // ---- account

        object Login(Req r)
        {
            UserAccount u = st.FindUser(r.Str("username"));
            if (u == null || u.password == "" || u.password != r.Str("password")) return Err(WrongCredentials);
            return Ok(LoginData(u));
        }

        /// <summary>Finds the user by email (or Facebook name) or creates one; the session token becomes the Facebook password.</summary>
        object FBLogin(Req r)
        {
            string email = Low(r.Str("email")), fbName = Low(r.Str("username")), token = r.Str("token"), newToken = r.Str("newToken");
            if (fbName == "" || (token == "" && newToken == "")) return Err(MissingField);
            UserAccount u = st.users.Find(x => (email != "" && x.email == email) || x.fbUsername == fbName);
            if (u == null)
                u = NewUser(fbName, "", email, r.Str("firstName"), r.Str("lastName"), "", r.Str("birthDate"), "");
            else if (!r.Bool("deviceFirstAccess") && u.fbToken != "" && token != u.fbToken)
                return Err(NotAuthorized);
            u.fbUsername = fbName;
            u.fbToken = newToken != "" ? newToken : token;
            return Ok(LoginData(u));
        }

        object Register(Req r)
        {
            string name = Low(r.Str("username")), pass = r.Str("password"), email = Low(r.Str("email")), code = r.Str("redeemCode").Trim();
            if (name == "" || pass == "" || email == "") return Err(MissingField);
            if (st.FindUser(name) != null) return Err(UsernameTaken);
            if (st.users.Any(u => u.email == email)) return Err(EmailTaken);
            PromoCode promo = null;
            if (code != "" && (promo = FindPromo(code)) == null) return Err(PromoUnknown);
            UserAccount user = NewUser(name, pass, email, r.Str("name"), r.Str("surname"), r.Str("gender"), r.Str("birthDate"), r.Str("city"));
            return promo == null ? Ok() : Ok(ApplyPromo(user, promo));
        }

        /// <summary>Initial survey answers (all of them mark initialSurveyDone) or one reward survey answer.</summary>
        object PostSurveyAnswer(Req r, UserAccount u)
        {
            var answers = new List<(bool initial, int survey, int answer)>();
            if (r.Json["userSurveyAnswerValues"] is JsonArray values)
                foreach (JsonNode v in values)
                {
                    int sid = (int)v["surveyId"], aid = (int)v["surveyAnswerId"];
                    Survey s = st.initialSurveys.FirstOrDefault(x => x.id == sid);
                    bool initial = s != null;
                    if (s == null) s = st.rewardSurveys.FirstOrDefault(x => x.id == sid);
                    if (s == null || !s.surveyAnswerList.Any(a => a.id == aid)) return Err(BadSurveyAnswer);
                    answers.Add((initial, sid, aid));
                }
            if (answers.Count == 0) return Err(BadSurveyAnswer);
            foreach (var a in answers)
                if (a.initial) u.initialAnswers[a.survey] = a.answer;
                else u.rewardSurveysDone.Add(a.survey);
            if (st.initialSurveys.All(s => u.initialAnswers.ContainsKey(s.id))) u.initialSurveyDone = true;
            return Ok();
        }

        object ModifyProfile(Req r, UserAccount u)
        {
            string name = Low(r.Str("username")), email = Low(r.Str("email"));
            if (name == "" || email == "") return Err(MissingField);
            if (name != u.username && st.FindUser(name) != null) return Err(UsernameTaken);
            if (st.users.Any(x => x != u && x.email == email)) return Err(EmailTaken);
            if (u.username == u.fbUsername) u.fbUsername = name;
            u.username = name;
            u.email = email;
            u.name = r.Str("name");
            u.surname = r.Str("surname");
            u.gender = r.Str("gender");
            u.birthDate = r.Str("birthDate");
            u.city = r.Str("city");
            return Ok();
        }

        object ModifyPassword(Req r, UserAccount u)
        {
            if (r.Str("old_password") != u.password) return Err(WrongPassword);
            if (r.Str("new_password") == "") return Err(MissingField);
            u.password = r.Str("new_password");
            return Ok();
        }

        object Ranking(Req r, UserAccount u)
        {
            DateTime day = DateTime.UtcNow.Date;
            return Ok(new
            {
                daily = Podium(u, day),
                weekly = Podium(u, day.AddDays(-(((int)day.DayOfWeek + 6) % 7))),
                monthly = Podium(u, new DateTime(day.Year, day.Month, 1, 0, 0, 0, DateTimeKind.Utc))
            });
        }

        /// <summary>Users ordered by the points they earned since the given time; the podium is the top three with points.</summary>
        object Podium(UserAccount me, DateTime since)
        {
            List<PositionRanking> rows = st.users.Select(x => new PositionRanking
            {
                username = x.username,
                points = x.gains.Where(g => g.at >= since).Sum(g => g.points),
                tDollars = x.gains.Where(g => g.at >= since).Sum(g => g.tdollars),
                tourCompleted = x.gains.Where(g => g.at >= since).Sum(g => g.tours)
            }).OrderByDescending(p => p.points).ThenBy(p => p.username).ToList();
            for (int i = 0; i < rows.Count; i++) rows[i].position = i + 1;
            return new { podium = rows.Where(p => p.points > 0).Take(3).ToArray(), userPosition = rows.First(p => p.username == me.username) };
        }

        // ---- tours

        object GetTours(Req r, UserAccount u)
        {
            bool empty;
            object reply = TourResponse(u, r.Int("platform_id"), out empty);
            return empty ? Err(NoTours, reply) : Ok(reply);
        }

        /// <summary>0 when the user may buy the tour (or already has it running), else the error code.</summary>
        int CheckTour(Req r, UserAccount u, out Tour t)
        {
            t = st.TourById(r.Int("tour_id"));
            if (t == null || !t.published) return TourNotPublished;
            if (t.levelId.order > st.LevelById(u.levelId).order) return NotAuthorized;
            UserTour ut = u.Tour(t.id);
            if (ut != null && !ut.completed) return 0;
            if (ut != null && !t.bonus) return NotAuthorized;   // only bonus tours can be played again
            int id = t.id;
            if (u.tours.Any(x => !x.completed && x.idTour != id)) return OtherTourInProgress;
            if (u.tdollars < t.tdollarsToplay) return TDollarsShort;
            return 0;
        }

        object PurchaseTour(Req r, UserAccount u)
        {
            Tour t;
            int e = CheckTour(r, u, out t);
            if (e != 0) return Err(e);
            UserTour ut = u.Tour(t.id);
            if (ut == null || ut.completed)
            {
                u.tours.Remove(ut);
                u.tdollars -= t.tdollarsToplay;
                ut = new UserTour { idTour = t.id, lastTourItemId = t.items.Length > 0 ? t.items[0].id : 0 };
                u.tours.Add(ut);
                u.life = t.lifeInitial;
            }
            return TourItems(u, t, ut);
        }

        object GetTourItems(Req r, UserAccount u)
        {
            Tour t = st.TourById(r.Int("tour_id"));
            if (t == null || !t.published) return Err(TourNotPublished);
            UserTour ut = u.Tour(t.id);
            return ut == null ? Err(NotAuthorized) : TourItems(u, t, ut);
        }

        object TourItems(UserAccount u, Tour t, UserTour ut) { return Ok(new { tourItems = t.items, userScore = Score(u), userTour = ut }); }

        /// <summary>Checks the answer to the user's current item. Right: points, T-dollars, next item (or completion,
        /// tour badge). Wrong or timeout (-1): one life less, same item. Ads, sponsor and skipped mini-games count as right.</summary>
        object PostAnswer(Req r, UserAccount u)
        {
            Tour t = st.TourById(r.Int("tourId"));
            if (t == null || !t.published) return Err(TourNotPublished);
            UserTour ut = u.Tour(t.id);
            if (ut == null) return Err(NotAuthorized);
            int itemId = r.Int("tourItemId");
            int index = Array.FindIndex(t.items, i => i.id == itemId), current = Array.FindIndex(t.items, i => i.id == ut.lastTourItemId);
            if (index < 0) return Err(NotAuthorizedItem);
            if (ut.completed || index < current) return Err(AlreadyAnswered);
            if (index > current) return Err(NotAuthorizedItem);
            TourItem item = t.items[index];
            bool ads = State.IsAds(item), skip = r.Bool("skipMiniGame") && State.IsGame(item), recipe = item.type == "tour_item_type.recipe";
            if (u.life <= 0 && !ads) return Err(NotAuthorizedItem);
            int[] ids = r.Ints("tourItemAnswerId");
            bool correct = ads || skip || (recipe ? ids.Length > 0 && new HashSet<int>(ids).SetEquals(item.right) : ids.Length == 1 && item.right.Contains(ids[0]));

            if (r.Json["userTourItemParams"] is JsonArray ps)
                foreach (JsonNode p in ps)
                {
                    int sc;
                    if (p != null && p["paramKey"] != null && p["paramKey"].ToString() == "SPONSOR_CONTENT" && int.TryParse(p["paramValue"].ToString(), out sc))
                        u.sponsorViews[sc] = u.sponsorViews.GetValueOrDefault(sc) + 1;
                }

            var newBadges = new List<UserBadge>();
            if (correct)
            {
                if (!skip)
                {
                    Award(u, item.points, item.tdollars);
                    ut.points += item.points;
                    ut.tdollars += item.tdollars;
                }
                if (index + 1 < t.items.Length) ut.lastTourItemId = t.items[index + 1].id;
                else
                {
                    ut.completed = true;
                    u.gains.Add(new Gain { at = DateTime.UtcNow, tours = 1 });
                    Badge b = st.BadgeById(t.badgeId);
                    if (b != null) newBadges.Add(AwardBadge(u, b));
                }
            }
            else u.life = Math.Max(0, u.life - 1);
            bool levelUp = LevelUp(u, newBadges);
            return Ok(new
            {
                livesToGain = Math.Max(0, st.settings.maxLivesToGain - ut.livesGained),
                userScore = Score(u), levelExceeded = levelUp, userBadgeList = newBadges.ToArray(), userTourList = new[] { ut },
                rightAnswerList = recipe && !correct ? ids.Where(item.right.Contains).ToArray() : new int[0],
                helpValid = recipe && !correct, correct
            });
        }

        object SkipTour(Req r, UserAccount u)
        {
            Tour t = st.TourById(r.Int("tour_id"));
            if (t == null || !t.published) return Err(TourNotPublished);
            if (!t.canBeSkipped) return Err(NotAuthorized);
            UserTour ut = u.Tour(t.id);
            if (ut != null && ut.completed) return Err(AlreadyAnswered);
            if (u.points < t.skipPoints) return Err(NoPoints);
            u.points -= t.skipPoints;
            if (ut == null) u.tours.Add(ut = new UserTour { idTour = t.id });
            ut.completed = ut.skipped = true;
            u.gains.Add(new Gain { at = DateTime.UtcNow, tours = 1 });
            return Ok(new
            {
                livesToGain = 0, userScore = Score(u), levelExceeded = false, userBadgeList = new UserBadge[0],
                userTourList = new[] { ut }, rightAnswerList = new int[0], helpValid = false, correct = true
            });
        }

        // ---- lives, T-dollars and rewards

        object GainLife(Req r, UserAccount u)
        {
            int itemId = r.Int("tour_item_id");
            Tour t = st.tours.FirstOrDefault(x => x.items.Any(i => i.id == itemId));
            if (t == null) return Err(TourItemUnknown);
            UserTour ut = u.Tour(t.id);
            if (!t.published || ut == null || ut.completed) return Err(TourNotPublishedLife);
            if (ut.livesGained >= st.settings.maxLivesToGain) return Err(NoLivesToGain);
            ut.livesGained++;
            u.life = Math.Min(t.lifeInitial, u.life + st.settings.gainLife);
            return Ok(new { userScore = Score(u), userTour = ut });
        }

        object RewardsType(Req r, UserAccount u)
        {
            int platform = r.Int("platform_id");
            return Ok(new
            {
                hasSurvey = st.rewards.hasSurvey && NextRewardSurvey(u) != null,
                hasAds = st.rewards.hasAds && st.banners.Any(b => b.view + "_" + b.type == "REWARD_INTERSTITIAL" && (b.platformId == 0 || b.platformId == platform)),
                hasSponsorContent = st.rewards.hasSponsorContent && st.sponsorContents.Length > 0
            });
        }

        Survey NextRewardSurvey(UserAccount u) { return st.rewardSurveys.FirstOrDefault(s => !u.rewardSurveysDone.Contains(s.id)); }

        /// <summary>The sponsor content this user has seen least.</summary>
        object GetSponsorContent(Req r, UserAccount u)
        {
            SponsorContent sc = st.sponsorContents.OrderBy(c => u.sponsorViews.GetValueOrDefault(c.id)).ThenBy(c => c.id).FirstOrDefault();
            return sc == null ? Err(NoSponsorContent) : Ok(sc);
        }

        object PostSponsorContent(Req r, UserAccount u)
        {
            int id = r.Int("sponsor_content_id");
            if (!st.sponsorContents.Any(c => c.id == id)) return Err(NoSponsorContent);
            u.sponsorViews[id] = u.sponsorViews.GetValueOrDefault(id) + 1;
            return Ok();
        }

        object RequestVoucher(Req r, UserAccount u)
        {
            int id = r.Int("contest_voucher_id");
            ContestVoucher v = st.vouchers.FirstOrDefault(x => x.id == id);
            if (v == null) return Err(VoucherUnknown);
            if (u.money < v.voucherValue) return Err(MoneyShort);
            u.money -= v.voucherValue;
            u.vouchersRequested.Add(v.id);
            return Ok(Score(u));
        }

        PromoCode FindPromo(string code)
        {
            return st.promoCodes.FirstOrDefault(p => string.Equals(p.code, code.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        object ApplyPromo(UserAccount u, PromoCode p)
        {
            u.promoCodesUsed.Add(p.code);
            Award(u, p.points, p.tdollars);
            LevelUp(u, new List<UserBadge>());
            return new
            {
                platformList = st.AllPlatforms().Where(x => p.platformIds.Contains(x.id)).ToArray(),
                p.points, p.tdollars, userScore = Score(u), descriptionLanguageList = p.descriptions
            };
        }

        object RequestPromo(Req r, UserAccount u)
        {
            PromoCode p = FindPromo(r.Str("redeem_code"));
            if (p == null) return Err(PromoUnknown);
            if (u.promoCodesUsed.Contains(p.code)) return Err(PromoUsed);
            return Ok(ApplyPromo(u, p));
        }

        /// <summary>Notifications not yet delivered to this user (the game appends every one it gets).</summary>
        object GetNotifications(Req r, UserAccount u)
        {
            PushNotification[] fresh = st.notifications.Where(n => !u.notificationsSeen.Contains(n.id)).ToArray();
            foreach (PushNotification n in fresh) u.notificationsSeen.Add(n.id);
            return Ok(fresh);
        }

        // ---- slot contest

        object ContestJson(UserAccount u)
        {
            Contest c = st.contest;
            return new { c.id, accepted = u.contestAccepted, c.slotCost, c.descriptionsMap, c.descriptionConfirmsMap, c.contestFormFieldList };
        }

        object CanPlaySlot(Req r, UserAccount u)
        {
            if (st.contest == null) return Err(NoContest);
            if (u.slotDisabled) return Err(SlotDisabled, ContestJson(u));
            if (u.points < st.contest.slotCost) return Err(NoPoints, ContestJson(u));
            return Ok(ContestJson(u));
        }

        /// <summary>Costs slotCost points; every winEvery-th play of the contest wins prizeMoney while prizes last.</summary>
        object PlaySlot(Req r, UserAccount u)
        {
            Contest c = st.contest;
            int e = c == null ? NoContest : u.slotDisabled ? SlotDisabled : !u.contestAccepted ? ContestNotAccepted
                : u.points < c.slotCost ? NoPoints : c.prizesLeft <= 0 ? ContestNotAvailable : 0;
            if (e != 0) return SlotErrorsWithoutData ? Err(e) : Err(e, new { won = false, userScore = Score(u), descriptions = new Descriptions() });
            u.points -= c.slotCost;
            c.plays++;
            bool won = c.plays % c.winEvery == 0;
            if (won)
            {
                c.prizesLeft--;
                u.money += c.prizeMoney;
                u.historyMoney += c.prizeMoney;
            }
            return Ok(new { won, userScore = Score(u), descriptions = won ? c.winDescriptions : c.loseDescriptions });
        }

        object SaveContestForm(Req r, UserAccount u)
        {
            Contest c = st.contest;
            if (c == null || r.Int("contestId") != c.id) return Err(NoContest);
            string[] keys = r.Strs("keysForm"), values = r.Strs("valuesForm");
            if (keys.Length != values.Length) return Err(ContestFormInvalid);
            var form = new Dictionary<string, string>();
            for (int i = 0; i < keys.Length; i++) form[keys[i]] = values[i];
            foreach (ContestFormField f in c.contestFormFieldList)
            {
                string v;
                form.TryGetValue(f.formFieldId.name, out v);
                if (string.IsNullOrEmpty(v) || (f.formFieldId.dataType == "form_field_type.privacy" && v != "1")) return Err(ContestFormInvalid);
            }
            u.contestForm = form;
            u.contestAccepted = true;
            return Ok();
        }

        // ---- survey packs

        int CheckPack(Req r, UserAccount u, out SurveyPack p)
        {
            p = st.PackById(r.Int("survey_pack_id"));
            if (p == null) return PackNotPublished;
            if (p.levelId.order > st.LevelById(u.levelId).order) return PackNotAuthorized;
            UserSurveyPack up = u.Pack(p.id);
            if (up != null && !up.completed) return 0;
            if (up != null && !p.bonus) return PackNotAuthorized;
            int id = p.id;
            if (u.packs.Any(x => !x.completed && x.idSurveyPack != id)) return OtherPackInProgress;
            return 0;
        }

        object PurchasePack(Req r, UserAccount u)
        {
            SurveyPack p;
            int e = CheckPack(r, u, out p);
            if (e != 0) return Err(e);
            UserSurveyPack up = u.Pack(p.id);
            if (up == null || up.completed)
            {
                u.packs.Remove(up);
                u.packs.Add(up = new UserSurveyPack { idSurveyPack = p.id, lastSurveyPackItemId = p.items.Length > 0 ? p.items[0].id : 0 });
            }
            return PackReply(u, p, up, false);
        }

        object PackReply(UserAccount u, SurveyPack p, UserSurveyPack up, bool levelExceeded)
        {
            SurveyPackItem item = up.completed ? null : p.items.FirstOrDefault(i => i.id == up.lastSurveyPackItemId);
            return Ok(new { userScore = Score(u), userSurveyPack = up, surveyPackItem = item ?? new SurveyPackItem(), levelExceeded });
        }

        object GetPackItem(Req r, UserAccount u)
        {
            SurveyPack p = st.PackById(r.Int("survey_pack_id"));
            if (p == null) return Err(PackNotPublished);
            UserSurveyPack up = u.Pack(p.id);
            return up == null ? Err(PackNotAuthorized) : PackReply(u, p, up, false);
        }

        /// <summary>Awards the item, then moves to the item the answer leads to, or completes the pack.</summary>
        object PostPackAnswer(Req r, UserAccount u)
        {
            SurveyPack p = st.PackById(r.Int("survey_pack_id"));
            if (p == null) return Err(PackNotPublished);
            UserSurveyPack up = u.Pack(p.id);
            int itemId = r.Int("survey_pack_item_id"), answerId = r.Int("survey_pack_item_answer_id");
            SurveyPackItem item = p.items.FirstOrDefault(i => i.id == itemId);
            SurveyPackItemAnswer a = item == null ? null : item.surveyPackItemAnswerList.FirstOrDefault(x => x.id == answerId);
            if (up == null || up.completed || a == null || item.id != up.lastSurveyPackItemId) return Err(PackNotAuthorized);
            Award(u, item.points, item.tdollars);
            up.points += item.points;
            up.tdollars += item.tdollars;
            up.lastPointsWon = item.points;
            up.lastTDollarsWon = item.tdollars;
            SurveyPackItem next = a.lastItemAnswer ? null : p.items.FirstOrDefault(i => i.id == a.next);
            if (next == null) up.completed = true;
            else up.lastSurveyPackItemId = next.id;
            return PackReply(u, p, up, LevelUp(u, new List<UserBadge>()));
        }

        object CancelPack(Req r, UserAccount u)
        {
            SurveyPack p = st.PackById(r.Int("survey_pack_id"));
            if (p == null) return Err(PackNotPublished);
            u.packs.RemoveAll(x => x.idSurveyPack == p.id);
            bool empty;
            return Ok(TourResponse(u, p.platformId, out empty));
        }
    }
}
