// Stand-in for the Prime31 plug-ins (namespace Prime31): in-app billing (IAP, GoogleIAB,
// GoogleIABManager) and Play Games services (PlayGameServices, GPGManager). Billing answers
// unpaid: products asked for are known, purchases fail and nothing is owned, unless a test marks
// a product paid (or sets the device without billing). Play Games signs in locally and keeps
// scores in memory. Callbacks come at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prime31
{
    public class IAPProduct
    {
        public string productId, title, price, description, currencyCode;
    }

    public class GooglePurchase
    {
        public string productId, orderId, packageName, developerPayload, signature;
        public long purchaseTime;
    }

    public class GoogleSkuInfo
    {
        public string productId, title, price, description, type, priceCurrencyCode;
    }

    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        internal static void BillingSupported() { billingSupportedEvent?.Invoke(); }
        internal static void BillingNotSupported(string e) { billingNotSupportedEvent?.Invoke(e); }
        internal static void QueryInventorySucceeded(List<GooglePurchase> p, List<GoogleSkuInfo> s) { queryInventorySucceededEvent?.Invoke(p, s); }
        internal static void ConsumeSucceeded(GooglePurchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
        internal static void ConsumeFailed(string e) { consumePurchaseFailedEvent?.Invoke(e); }

        /// <summary>Engine.Reset drops the handlers of the objects it destroyed and forgets what tests marked.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            UnityEngine.Engine.ResetStatics += () =>
            {
                billingSupportedEvent = null; billingNotSupportedEvent = null;
                queryInventorySucceededEvent = null; queryInventoryFailedEvent = null;
                consumePurchaseSucceededEvent = null; consumePurchaseFailedEvent = null;
                IAP.resetForTest();
            };
        }
    }

    public static class IAP
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

        /// <summary>Test-only: the next purchase of this product goes through, as if the player paid.</summary>
        public static void markPaidForTest(string productId) { paid.Add(productId); }
        /// <summary>Test-only: the product is owned already, as a purchase made earlier.</summary>
        public static void markOwnedForTest(string productId) { owned.Add(new GooglePurchase { productId = productId }); }
        /// <summary>Test-only: set, the device has no billing and init reports it unsupported.</summary>
        public static bool billingUnavailableForTest;
        /// <summary>Forgets what tests marked.</summary>
        public static void resetForTest() { paid.Clear(); owned.Clear(); billingUnavailableForTest = false; }

        public static List<GooglePurchase> androidPurchasedItems { get { return owned.ToList(); } }

        public static void init(string androidPublicKey)
        {
            if (billingUnavailableForTest) GoogleIABManager.BillingNotSupported("billing unavailable");
            else GoogleIABManager.BillingSupported();
        }

        /// <summary>
        /// In this stub, every SKU asked for comes back as a product titled by its own id with an
        /// empty price, and the handler runs before this method returns. The real plug-in answers
        /// later, once the store replies, with the titles and prices the store holds.
        /// </summary>
        public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
        {
            var products = androidSkus.Distinct().Select(id => new IAPProduct { productId = id, title = id, price = "", currencyCode = "" }).ToList();
            completionHandler?.Invoke(products);
            GoogleIABManager.QueryInventorySucceeded(owned.ToList(), products.Select(p => new GoogleSkuInfo { productId = p.productId, title = p.title, price = p.price }).ToList());
        }

        static void purchase(string productId, Action<bool, string> completionHandler)
        {
            bool ok = paid.Remove(productId);
            if (ok) owned.Add(new GooglePurchase { productId = productId, purchaseTime = DateTime.UtcNow.Ticks });
            completionHandler(ok, ok ? productId : "payment declined");
        }
        public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler) { purchase(productId, completionHandler); }
        public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler) { purchase(productId, completionHandler); }

        internal static GooglePurchase take(string productId)
        {
            var p = owned.FirstOrDefault(x => x.productId == productId);
            if (p != null) owned.Remove(p);
            return p;
        }
    }

    public static class GoogleIAB
    {
        public static void consumeProduct(string sku)
        {
            var p = IAP.take(sku);
            if (p != null) GoogleIABManager.ConsumeSucceeded(p);
            else GoogleIABManager.ConsumeFailed("item not owned: " + sku);
        }
    }

    public enum GPGLeaderboardTimeScope { Today = 1, ThisWeek = 2, AllTime = 3 }

    public class GPGScore
    {
        public string leaderboardId, playerId, displayName, formattedScore, formattedRank, scoreTag;
        public long rank, value, writeTimestamp;
    }

    public static class GPGManager
    {
        public static event Action<string> authenticationSucceededEvent;
        public static event Action<string> authenticationFailedEvent;
        public static event Action<string, Dictionary<string, object>> submitScoreSucceededEvent;
        public static event Action<string, string> submitScoreFailedEvent;
        public static event Action<List<GPGScore>> loadScoresSucceededEvent;
        public static event Action<string, string> loadScoresFailedEvent;

        internal static void AuthSucceeded(string id) { authenticationSucceededEvent?.Invoke(id); }
        internal static void AuthFailed(string e) { authenticationFailedEvent?.Invoke(e); }
        internal static void SubmitSucceeded(string id, Dictionary<string, object> m) { submitScoreSucceededEvent?.Invoke(id, m); }
        internal static void SubmitFailed(string id, string e) { submitScoreFailedEvent?.Invoke(id, e); }
        internal static void LoadSucceeded(List<GPGScore> s) { loadScoresSucceededEvent?.Invoke(s); }
        internal static void LoadFailed(string id, string e) { loadScoresFailedEvent?.Invoke(id, e); }

        /// <summary>Engine.Reset drops the handlers of the objects it destroyed and forgets the scores and sign-in.</summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Hook()
        {
            UnityEngine.Engine.ResetStatics += () =>
            {
                authenticationSucceededEvent = authenticationFailedEvent = null;
                submitScoreSucceededEvent = null; submitScoreFailedEvent = null;
                loadScoresSucceededEvent = null; loadScoresFailedEvent = null;
                PlayGameServices.resetForTest();
            };
        }
    }

    public static class PlayGameServices
    {
        /// <summary>The local player; set by the host or a test.</summary>
        public static string playerId = "local-player";
        public static string playerName = "Player";
        /// <summary>When set, every sign-in fails, as with no network or a refused sign-in.</summary>
        public static bool signInFails;
        /// <summary>When set, score loads fail while signed in, as when the network drops.</summary>
        public static bool loadsFail;

        static bool signedIn, signedInBefore;
        /// <summary>Scores per leaderboard, per player: (name, best score).</summary>
        static readonly Dictionary<string, Dictionary<string, KeyValuePair<string, long>>> boards = new Dictionary<string, Dictionary<string, KeyValuePair<string, long>>>();

        /// <summary>Test-only: another player's score on a board.</summary>
        public static void addScoreForTest(string leaderboardId, string id, string name, long score) { post(leaderboardId, id, name, score); }
        /// <summary>Test-only: a player's score on a board, -1 when none was posted.</summary>
        public static long scoreForTest(string leaderboardId, string id)
        {
            Dictionary<string, KeyValuePair<string, long>> board;
            KeyValuePair<string, long> s;
            return boards.TryGetValue(leaderboardId, out board) && board.TryGetValue(id, out s) ? s.Value : -1;
        }
        public static void resetForTest() { signedIn = signedInBefore = signInFails = loadsFail = false; boards.Clear(); playerId = "local-player"; playerName = "Player"; }

        public static bool isSignedIn() { return signedIn; }

        /// <summary>Signs in without asking only when the player signed in before.</summary>
        public static void attemptSilentAuthentication()
        {
            if (signInFails || !signedInBefore) GPGManager.AuthFailed(signInFails ? "sign-in failed" : null);
            else { signedIn = true; GPGManager.AuthSucceeded(playerId); }
        }

        public static void authenticate()
        {
            if (signInFails) { GPGManager.AuthFailed("sign-in failed"); return; }
            signedIn = signedInBefore = true;
            GPGManager.AuthSucceeded(playerId);
        }

        public static void signOut() { signedIn = false; }

        static void post(string leaderboardId, string id, string name, long score)
        {
            Dictionary<string, KeyValuePair<string, long>> board;
            if (!boards.TryGetValue(leaderboardId, out board)) boards[leaderboardId] = board = new Dictionary<string, KeyValuePair<string, long>>();
            KeyValuePair<string, long> old;
            if (!board.TryGetValue(id, out old) || old.Value < score) board[id] = new KeyValuePair<string, long>(name, score);
        }

        public static void submitScore(string leaderboardId, long score, string tag)
        {
            if (!signedIn) { GPGManager.SubmitFailed(leaderboardId, "not signed in"); return; }
            post(leaderboardId, playerId, playerName, score);
            GPGManager.SubmitSucceeded(leaderboardId, new Dictionary<string, object> { { "score", score } });
        }

        /// <summary>Best first; centered on the player gives the scores around the player's rank.</summary>
        public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalBest)
        {
            // In this stub, timeScope and isSocial are ignored, so every kept score counts. Play
            // Games instead limits a load to the chosen time span and to the public or social
            // collection.
            if (!signedIn || loadsFail) { GPGManager.LoadFailed(leaderboardId, signedIn ? "network error" : "not signed in"); return; }
            Dictionary<string, KeyValuePair<string, long>> board;
            if (!boards.TryGetValue(leaderboardId, out board)) board = new Dictionary<string, KeyValuePair<string, long>>();
            var ranked = board.OrderByDescending(p => p.Value.Value).Select((p, i) => new GPGScore
            {
                leaderboardId = leaderboardId, playerId = p.Key, displayName = p.Value.Key, value = p.Value.Value,
                formattedScore = p.Value.Value.ToString(), rank = i + 1, formattedRank = (i + 1).ToString()
            }).ToList();
            if (personalBest)
            {
                int me = ranked.FindIndex(s => s.playerId == playerId);
                ranked = me < 0 ? new List<GPGScore>() : ranked.Skip(Math.Max(0, me - 12)).Take(25).ToList();
            }
            else ranked = ranked.Take(25).ToList();
            GPGManager.LoadSucceeded(ranked);
        }
    }
}
