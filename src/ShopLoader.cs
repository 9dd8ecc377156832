/*
 * Shows the shop's buttons when a PlayAnimation finishes playing forward and hides them when it
 * starts reversing. After the forward animation, and outside the tutorial, it hides the buttons
 * and shows a waiter with input disabled while the shop refreshes product information. It shows
 * textBox if that refresh fails, then brings the buttons back. playAnimation.locked is held for
 * the whole change, and each transition first stops any other one still running.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

[RequireComponent(typeof(PlayAnimation))]
public class ShopLoader : MonoBehaviour
{
    public string gameDataString = "game";

    public ButtonPositioningReference[] buttons;

    public SwapScene scene;
    public BuyAction buyAction;

    public TextBoxShower textBox;
    public InputObject[] inputObjects;
    public Objective objective;

    protected PlayAnimation playAnimation;

    protected GameData game;

    protected InputStack inputStack;

    protected void Awake ()
    { 
        playAnimation = GetComponent<PlayAnimation>();
        inputStack = SwapScene.GetScene(null).inputStack;
    }

    protected void startPlayAnimation (bool reversing)
    {
        if (!enabled || !reversing)
            return;

        StopAllCoroutines();

        StartCoroutine("exit");
    }

    protected IEnumerator connect (bool load = true)
    {
        playAnimation.locked = true;
        bool result = true;

        if (load) {
            yield return StartCoroutine(setupButtons(false));

            scene.waiter.startWait(false);
            inputStack.disableInputs();

            result = false;
            yield return StartCoroutine(scene.shop.updateInformations((bool s) => { result = s; }));

            inputStack.enableInputs();
            scene.waiter.stopWait(false);

            if (!result)
                textBox.show();
        }

        // Without loading, result stays true and the buttons appear with inputObjects left as they
        // were; after a failed load the buttons are hidden instead.
        yield return StartCoroutine(setupButtons(result, load));

        playAnimation.locked = false;
    }

    protected void endPlayAnimation (bool reversing)
    {
        if (game == null)
            game = SwapScene.GetScene(transform).data[gameDataString].data as GameData;

        if (!enabled || reversing)
            return;

        Sequence s = SwapScene.GetScene(null).GetComponentInChildren<Sequence>();

        StopAllCoroutines();

        StartCoroutine(connect(!s.tutorial));
    }

    protected IEnumerator exit ()
    {
        playAnimation.locked = true;
        yield return StartCoroutine(setupButtons(false));
        playAnimation.locked = false;
    }

    protected IEnumerator setupButtons (bool show, bool activeInputs = true)
    {
        if (show) {
            if (activeInputs)
                foreach (InputObject i in inputObjects)
                    i.enabled = true;
        }

        foreach (ButtonPositioningReference b in buttons) {
            b.setup();
            b.button.endActivation = false;
            if (show)
                b.button.setActive();
            else
                b.button.setInactive();
        }

        // Waits until every button reports endActivation, which was cleared just above, so the
        // inputs are turned off only after all buttons have finished.
        foreach (ButtonPositioningReference b in buttons) {
            while (!b.button.endActivation) {
                yield return null;
            }
        }

        if (!show) {
            if (activeInputs)
                foreach (InputObject i in inputObjects)
                    i.enabled = false;
        }
    }
}
