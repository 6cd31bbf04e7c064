// Stand-in for the game's REST server: the data model (the JSON shapes the game reads) and the in-memory state seeded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace GameServer
{
    /// <summary>Read from the seed but never sent to the game.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class ServerOnlyAttribute : Attribute { }

    public class Img { public int id; public string description = ""; }
    public class Descriptions { public string it = ""; public string en = ""; }
    public class LanguagePK { public string id = ""; public string code = ""; }
    public class Language { public LanguagePK languagePK = new LanguagePK(); public string word = ""; }

    public class Level
    {
        public int id, order;
        public Img imageId = new Img(), foregroundId = new Img();
        [ServerOnly] public int minPoints;   // historyPoints needed to reach this level
        [ServerOnly] public int badgeId;     // experience badge given on reaching it
    }

    public class PlatformParam { public string pkey = ""; public string pvalue = ""; }

    public class Platform
    {
        public int id;
        public Img imageId = new Img();
        public string title = "", description = "";
        public PlatformParam[] platformParamList = new PlatformParam[0];
    }

    public class PlatformCategory
    {
        public int id;
        public bool hasParent;
        public Img imageId = new Img();
        public string categoryName = "";
        public Language[] categoryNames = new Language[0];
        public PlatformCategory[] platformCategories = new PlatformCategory[0];
        public Platform[] platforms = new Platform[0];
    }

    public class Sponsor { public int id; public string name = ""; }

    public class SponsorContent
    {
        public int id;
        public string sponsorContentType = "";
        public int duration;
        public string url = "";
        public Img bannerImageId = new Img();
        public Sponsor sponsorId = new Sponsor();
    }

    public class AdsEngine { public int id; public string adsType; public string configParams = ""; }
    public class TourItemParam { public int id; public string tkey = ""; public string tvalue = ""; public int[] tblob = new int[0]; }
    public class TourItemAnswer { public int id; public Img imageId = new Img(); public Descriptions descriptions = new Descriptions(); }

    public class TourItem
    {
        public int id;
        public string type = "";
        public int questionNumber, difficult, tdollars, points, order;
        public Img imageId = new Img();
        public SponsorContent sponsorContentId = new SponsorContent();
        public TourItemParam[] tourItemParamList = new TourItemParam[0];
        public TourItemAnswer[] tourItemAnswerList = new TourItemAnswer[0];
        public AdsEngine adsEngineId = new AdsEngine();
        public Descriptions descriptions = new Descriptions();
        [ServerOnly] public int[] right = new int[0];   // right answer ids; mini-games: answer [0]
    }

    public class Tour
    {
        public int id, tdollarsToplay, lifeInitial = 3;
        public bool published = true, bonus, canBeSkipped;
        public int skipPoints;
        public Img imageId = new Img(), imageBackgroundId = new Img();
        public Level levelId = new Level();
        public Descriptions descriptions = new Descriptions();
        [ServerOnly] public int platformId, badgeId;
        [ServerOnly] public TourItem[] items = new TourItem[0];
    }

    public class UserTour
    {
        public int idTour;
        public bool completed, skipped;
        public int lastTourItemId, points, tdollars;
        public bool isInvalid;
        [ServerOnly] public int livesGained;
    }

    public class SurveyAnwser { public int id; public Descriptions descriptions = new Descriptions(); }
    public class Survey { public int id; public Descriptions descriptions = new Descriptions(); public SurveyAnwser[] surveyAnswerList = new SurveyAnwser[0]; }

    public class SurveyPackItemAnswer
    {
        public int id;
        public bool lastItemAnswer;
        public Descriptions descriptions = new Descriptions();
        [ServerOnly] public int next;   // id of the item this answer leads to; 0 ends the pack
    }

    public class SurveyPackItem
    {
        public int id, tdollars, points;
        public bool initialItem;
        public SurveyPackItemAnswer[] surveyPackItemAnswerList = new SurveyPackItemAnswer[0];
        public Descriptions descriptions = new Descriptions();
    }

    public class SurveyPack
    {
        public int id;
        public Level levelId = new Level();
        public Img imageId = new Img(), imageBackgroundId = new Img();
        public Descriptions descriptions = new Descriptions();
        public bool bonus;
        [ServerOnly] public int platformId;
        [ServerOnly] public SurveyPackItem[] items = new SurveyPackItem[0];
    }

    public class UserSurveyPack
    {
        public int tdollars, points;
        public bool completed;
        public int idSurveyPack, lastSurveyPackItemId, lastTDollarsWon, lastPointsWon;
    }

    public class BadgeType { public int id; public string type = ""; }

    public class Badge
    {
        public int id;
        public BadgeType badgeTypeId = new BadgeType();
        public Descriptions descriptions = new Descriptions();
        public Img imageId = new Img();
        public int points, tdollars;
    }

    public class UserBadge { public Badge badgeId; public int count; }
    public class PositionRanking { public string username = ""; public int imageid, tourCompleted, tDollars, points, position; }
    public class ContestVoucher { public int id, voucherValue; }
    public class FormField { public int id; public string name = "", dataType = ""; public Descriptions descriptionsMap = new Descriptions(); }
    public class ContestFormField { public int id; public FormField formFieldId = new FormField(); }

    public class Contest
    {
        public int id, slotCost;
        public Descriptions descriptionsMap = new Descriptions(), descriptionConfirmsMap = new Descriptions();
        public ContestFormField[] contestFormFieldList = new ContestFormField[0];
        public int plays;          // plays so far; every winEvery-th play wins
        public int winEvery = 3;
        public float prizeMoney;   // money added on a win
        public int prizesLeft;     // no prizes left: contest not available (141)
        public Descriptions winDescriptions = new Descriptions(), loseDescriptions = new Descriptions();
    }

    public class PushNotification { public int id; public string title = "", message = "", data = ""; public long timestamp; }
    public class Banner { public string view = "", type = ""; public AdsEngine adsEngineId = new AdsEngine(); [ServerOnly] public int platformId; }
    public class PromoCode { public string code = ""; public int points, tdollars; public int[] platformIds = new int[0]; public Language[] descriptions = new Language[0]; }
    public class ImageInfo { public int id, w = 256, h = 256; public bool missing; }
    public class Rewards { public bool hasSurvey = true, hasAds = true, hasSponsorContent = true; }

    public class Settings
    {
        public int startTDollars = 100, gainTDollars = 20, gainLife = 1, maxLivesToGain = 2;
        public string moneyCurrency = "EUR";
    }

    /// <summary>What a user earned at one moment; the ranking sums these per period.</summary>
    public class Gain
    {
        public double daysAgo;   // seed only: age of the entry
        public int points, tdollars, tours;
        [JsonIgnore] public DateTime at;
    }

    public class UserAccount
    {
        public int id;
        public string username = "", password = "", email = "", name = "", surname = "", gender = "", birthDate = "", city = "";
        public bool initialSurveyDone, slotDisabled;
        public string fbUsername = "", fbToken = "";
        public int life, tdollars, points, historyPoints, historyTdollars, levelId;
        public float money, historyMoney;
        /// <summary>When the lives were last refilled, in epoch milliseconds (0: never).</summary>
        public long lastRefillTimestampMs;
        public List<UserTour> tours = new List<UserTour>();
        public List<UserSurveyPack> packs = new List<UserSurveyPack>();
        public Dictionary<int, int> badges = new Dictionary<int, int>();
        public List<Gain> gains = new List<Gain>();
        public Dictionary<int, int> initialAnswers = new Dictionary<int, int>();
        public HashSet<int> rewardSurveysDone = new HashSet<int>();
        public HashSet<int> notificationsSeen = new HashSet<int>();
        public HashSet<string> promoCodesUsed = new HashSet<string>();
        public Dictionary<int, int> sponsorViews = new Dictionary<int, int>();
        public List<int> vouchersRequested = new List<int>();
        public bool contestAccepted;
        public Dictionary<string, string> contestForm = new Dictionary<string, string>();
        public string deviceToken = "";

        public UserTour Tour(int tourId) { return tours.Find(t => t.idTour == tourId); }
        public UserSurveyPack Pack(int packId) { return packs.Find(p => p.idSurveyPack == packId); }
    }

    /// <summary>The whole server state; seed.json has the same shape.</summary>
    public class State
    {
        public Settings settings = new Settings();
        public Rewards rewards = new Rewards();
        public Level[] levels = new Level[0];
        public ImageInfo[] images = new ImageInfo[0];
        public PlatformCategory[] categories = new PlatformCategory[0];
        public Tour[] tours = new Tour[0];
        public Survey[] initialSurveys = new Survey[0], rewardSurveys = new Survey[0];
        public SurveyPack[] surveyPacks = new SurveyPack[0];
        public Badge[] badges = new Badge[0];
        public ContestVoucher[] vouchers = new ContestVoucher[0];
        public PromoCode[] promoCodes = new PromoCode[0];
        public Contest contest;
        public PushNotification[] notifications = new PushNotification[0];
        public SponsorContent[] sponsorContents = new SponsorContent[0];
        public Banner[] banners = new Banner[0];
        public List<UserAccount> users = new List<UserAccount>();

        public static State Load(string path)
        {
            var options = new JsonSerializerOptions { IncludeFields = true, ReadCommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            State s = JsonSerializer.Deserialize<State>(File.ReadAllText(path), options);
            DateTime now = DateTime.UtcNow;
            // References in the seed name only an id; they are replaced by the full objects.
            foreach (Tour t in s.tours)
            {
                t.levelId = s.LevelById(t.levelId.id);
                int questions = t.items.Count(i => !IsAds(i)), before = 0;
                for (int k = 0; k < t.items.Length; k++)
                {
                    TourItem i = t.items[k];
                    i.order = k;
                    if (i.questionNumber == 0) i.questionNumber = Math.Min(before + 1, questions);
                    if (!IsAds(i)) before++;
                    if (i.sponsorContentId.id != 0) i.sponsorContentId = s.sponsorContents.First(c => c.id == i.sponsorContentId.id);
                    if (i.right.Length == 0 && IsGame(i) && i.tourItemAnswerList.Length > 0) i.right = new[] { i.tourItemAnswerList[0].id };
                }
            }
            foreach (SurveyPack p in s.surveyPacks)
            {
                p.levelId = s.LevelById(p.levelId.id);
                for (int k = 0; k < p.items.Length; k++) p.items[k].initialItem = k == 0;
            }
            foreach (UserAccount u in s.users)
            {
                foreach (Gain g in u.gains) g.at = now.AddDays(-g.daysAgo);
                if (u.levelId == 0) u.levelId = s.LevelFor(u.historyPoints).id;
            }
            return s;
        }

        public static bool IsAds(TourItem i) { return i.type == "tour_item_type.ads_engine" || i.type == "tour_item_type.sponsor_content"; }

        public static bool IsGame(TourItem i)
        {
            return i.type.EndsWith("_game") || i.type == "tour_item_type.avoid_obstacles";
        }

        public Level LevelById(int id) { return levels.FirstOrDefault(l => l.id == id) ?? levels.OrderBy(l => l.order).First(); }
        public Level LevelFor(int historyPoints) { return levels.Where(l => l.minPoints <= historyPoints).OrderBy(l => l.order).Last(); }
        public Badge BadgeById(int id) { return badges.FirstOrDefault(b => b.id == id); }
        public Tour TourById(int id) { return tours.FirstOrDefault(t => t.id == id); }
        public SurveyPack PackById(int id) { return surveyPacks.FirstOrDefault(p => p.id == id); }

        public UserAccount FindUser(string username)
        {
            string name = (username ?? "").Trim().ToLowerInvariant();
            return users.Find(u => u.username == name);
        }

        public IEnumerable<Platform> AllPlatforms()
        {
            var stack = new Stack<PlatformCategory>(categories);
            while (stack.Count > 0)
            {
                PlatformCategory c = stack.Pop();
                foreach (Platform p in c.platforms) yield return p;
                foreach (PlatformCategory child in c.platformCategories) stack.Push(child);
            }
        }
    }
}
