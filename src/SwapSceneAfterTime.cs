/*
 * On fade-in, waits time seconds and then asks the manager to load the next scene. It chooses
 * continueSceneName when that name is set and the saved GameData reports withAccount, and
 * otherwise sceneName. When socialSceneName is set and the connection screen has not been shown
 * yet, it waits for Social to initialise and switches to socialSceneName if Social is not
 * connected.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwapSceneAfterTime : SwapSceneAction
{
    public string sceneName;
	public string continueSceneName;
    public float time = 4;
	public string game = "game";
	public string social = "social";
	public string socialSceneName = string.Empty;
    protected override IEnumerator fadeIn()
    {
		string scene = sceneName;
		if(continueSceneName != string.Empty)
		{
			bool withAccount =  ((GameData)SwapScene.GetScene(transform).data[game].data).withAccount;
			if(withAccount)
			{
				scene = continueSceneName;
			}
        }
        float firstTime = Time.time;
        // The non-null yields make fadeRoutine wait real frames, and this level does not end until
        // the load is requested, so higher levels are held back for that long.
        do
        {
            yield return 1;
        }while(Time.time - firstTime < time);
        if(!string.IsNullOrEmpty(socialSceneName))
        {
            var d = ((Social.SocialData)SwapScene.GetScene(transform).data[social].data);
            if(!d.showedConnection)
            {
                while(!Social.instance.isInited())
                {
                    yield return null;
                }
                // The flag is set and change is called before the connection check, so later runs
                // skip this branch while the flag stays set.
                d.showedConnection = true;
                d.change();
                if(!Social.instance.isConnected())
                {
                    scene = socialSceneName;
                }
            }
        }
        // Without a manager no scene is loaded.
        if(swapScene.manager != null)
        {
            swapScene.manager.loadScene(scene);
        }
    }
}
