using System.Linq;

using Facebook.Unity;

abstract partial class FacebookOperation
{
    /// <summary>
    /// Logged in, and every permission of the operation has been granted.
    /// </summary>
    protected virtual bool isAuthorized ()
    {
        return FB.IsLoggedIn && !permissions.Except(AccessToken.CurrentAccessToken.Permissions).Any();
    }
}
