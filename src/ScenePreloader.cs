/*
 * On fade-in, passes each scene name to the manager's preLoadScene. It uses continueScenes when
 * that array is non-empty and the saved GameData reports withAccount; otherwise it uses scenes.
 * Nothing is passed when there is no manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScenePreloader : SwapSceneAction
{
    public string[] scenes;
    public string[] continueScenes;
    protected override IEnumerator fadeIn()
    {
        string[] ss = scenes;
        if(continueScenes.Length != 0)
        {
            bool withAccount =  ((GameData)SwapScene.GetScene(transform).data[game].data).withAccount;
            if(withAccount)
            {
                ss = continueScenes;
            }
        }
        foreach(string s in ss)
        {
            if(swapScene.manager != null)
            {
                swapScene.manager.preLoadScene(s);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Key into the scene data under which the GameData is stored.
    /// </summary>
    public string game = "game";
}
