using System;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The player's social account.
/// </summary>
public class Social : MonoBehaviour
{
    public class SocialData : BaseData
    {
        /// <summary>
        /// Set once the connection screen has been offered.
        /// </summary>
        public bool showedConnection;

        protected override void dataStream()
        {
            dataBool(ref showedConnection, "showedConnection");
        }
    }

    public static Social instance;

    protected void Awake()
    {
        instance = this;
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public bool isInited()
    {
        return FB.IsInitialized;
    }

    public bool isConnected()
    {
        return FB.IsLoggedIn;
    }
}
