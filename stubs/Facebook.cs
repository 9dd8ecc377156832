// Stand-in for the Facebook SDK (namespace Facebook.Unity): a local login that grants the permissions
// asked for and calls back at once; nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public string UserId { get; private set; }
        public DateTime? LastRefresh { get; private set; }

        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime;
            Permissions = permissions.ToArray(); LastRefresh = lastRefresh;
        }
    }

    class LoginResult : ILoginResult
    {
        public AccessToken AccessToken { get; set; }
        public string Error { get { return null; } }
        public string RawResult { get; set; }
        public bool Cancelled { get { return false; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        [ModuleInitializer]
        internal static void Hook() { Engine.ResetStatics += () => { IsInitialized = false; AccessToken.CurrentAccessToken = null; }; }

        /// <summary>
        /// Takes no callbacks and initializes at once; the SDK's FB.Init works asynchronously and
        /// reports through onInitComplete.
        /// </summary>
        public static void Init() { IsInitialized = true; }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }
        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null) { LogIn(permissions, callback); }

        /// <summary>Grants what is asked on top of what the current token has, and calls back at once.</summary>
        static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            // Grants every permission asked and calls back before returning, never cancelled or
            // failed; the SDK shows a login dialog where the user may decline or cancel.
            var old = AccessToken.CurrentAccessToken;
            var granted = (old != null ? old.Permissions : Enumerable.Empty<string>()).Union(permissions ?? Enumerable.Empty<string>()).ToArray();
            var now = DateTime.Now;
            AccessToken.CurrentAccessToken = new AccessToken("local-token", "local-user", now.AddDays(60), granted, now);
            var result = new LoginResult { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{\"granted_permissions\":\"" + string.Join(",", granted) + "\"}" };
            if (callback != null) callback(result);
        }
    }
}
