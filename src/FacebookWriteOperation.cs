using System.Linq;

using Facebook.Unity;

abstract partial class FacebookWriteOperation
{
    /// <summary>
    /// Logged in, and every read permission has been granted.
    /// </summary>
    protected bool isReadAuthorized ()
    {
        return FB.IsLoggedIn && !readPermissions.Except(AccessToken.CurrentAccessToken.Permissions).Any();
    }
}
