/*
 * Runs a Facebook action only after the user is signed in. act logs in when isAuthorized fails,
 * waits until OnAuth clears isAuthorizing, then calls operation and waits while isDoingOperation
 * stays set. Read operations wait for FB.IsInitialized and request read permissions. Write
 * operations also require read authorization, and when nobody is logged in they log in with
 * readPermissions before asking for publish permissions. Both logins use OnAuth as their callback.
 */
using System.Collections;
using System.Collections.Generic;

using Prime31;
using Facebook.Unity;

abstract partial class FacebookOperation
{
    protected abstract string[] permissions { get; }

    protected bool isAuthorizing = false;
    protected bool isDoingOperation = false;

    protected virtual bool freezeGameOnIOS { get { return true; }}

    public IEnumerable act ()
    {
        if (!isAuthorized()) {
            // Set before Login starts so that the wait below cannot end until OnAuth has run for
            // the last login request.
            isAuthorizing = true;

            foreach (var v in Login()) {
                yield return v;
            }

            while (isAuthorizing)
                yield return null;
        }

        operation();

        while (isDoingOperation)
            yield return null;
    }

    protected abstract IEnumerable Login ();

    protected abstract void operation ();

    protected virtual void authCallback (ILoginResult result)
    {
    }

    protected void OnAuth (ILoginResult result)
    {
        isAuthorizing = false;

        authCallback(result);
    }
}

abstract class FacebookReadOperation : FacebookOperation
{
    protected override IEnumerable Login ()
    {
        while (!FB.IsInitialized)
            yield return null;

        FB.LogInWithReadPermissions(permissions, OnAuth);
    }
}

abstract partial class FacebookWriteOperation : FacebookOperation
{
    protected virtual string[] readPermissions { get { return new string[0]; } }

    protected override bool isAuthorized ()
    {
        return base.isAuthorized() && isReadAuthorized();
    }

    protected override IEnumerable Login ()
    {
        while (!FB.IsInitialized)
            yield return null;

        if (!FB.IsLoggedIn) {
            FB.LogInWithReadPermissions(readPermissions, OnAuth);

            while (isAuthorizing)
                yield return null;

            // OnAuth cleared the flag after the read login; raising it again keeps act waiting for
            // the publish login's callback.
            isAuthorizing = true;
        }

        FB.LogInWithPublishPermissions(permissions, OnAuth);
    }
}
