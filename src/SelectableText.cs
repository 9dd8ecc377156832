/*
 * Shows a text or renderer as activated or deactivated by fading its colour between activatedColor
 * and deactivatedColor, and mirrors the change onto follower renderers and behaviours. t holds the
 * fade position, 0 for activated and 1 for deactivated. setColor writes the blended colour to the
 * object itself, to followTexts and to two mutual follower groups. Selecting one text enables it
 * and disables every text in disableTexts, so a set of them behaves like a radio group. A
 * non-negative mutual index limits an update to one of the two follower groups and leaves the
 * text's own state unchanged.
 */
using UnityEngine;
using TMPro;

[RequireComponent(typeof(Renderer))]
public class SelectableText : MonoBehaviour
{
    protected TextMeshPro textMeshPro;
    protected float t;

    public Color activatedColor = Color.white;
    public Color deactivatedColor = Color.gray;
    public float time = 1f;

    public SelectableText[] disableTexts;
    /// <summary>
    /// When set, each target keeps its own alpha, and only the RGB of the new colour is applied.
    /// </summary>
    public bool copyAlpha = true;
    public bool enableOnSelect = true;

    public MonoBehaviour[] followState;
    public MonoBehaviour[] followStateRegular;

    public Renderer[] followTexts;
    public bool followTextsExclusive;

    public TextMeshPro mutualText1;
    public TextMeshPro mutualText2;
    public Renderer[] followTexts1;
    public Renderer[] followTexts2;
    public MonoBehaviour[] followBehaviours1;
    public MonoBehaviour[] followBehaviours2;

    public bool activated;

    public TopLevelGUI top;

    public TextBoxSyncronizer[] syncronizers;

    [HideInInspector]
    public bool skipNext = false;

    protected void setColor(Color color, bool activating, int mutual = -1)
    {
        // A TextMeshPro is preferred, and the Renderer's material colour is used only when there
        // is none.
        if (textMeshPro == null) textMeshPro = GetComponent<TextMeshPro>();
        Color alpha;
        if (textMeshPro != null) alpha = textMeshPro.color;
        else alpha = GetComponent<Renderer>().material.color;
        if (copyAlpha) color.a = alpha.a;
        if (mutual < 0)
        {
            if (textMeshPro != null)
            {
                textMeshPro.color = color;
            }
            else
            {
                GetComponent<Renderer>().material.color = color;
            }
        }
        // any stays true unless followTextsExclusive is set and a mutual text has content; this
        // loop reads both texts, so both must be assigned while that option is on.
        bool any = true;
        if (followTextsExclusive)
        {
            foreach (TextMeshPro textMesh in new TextMeshPro[] { mutualText1, mutualText2 })
            {
                if (!string.IsNullOrEmpty(textMesh.text))
                {
                    any = false;
                    break;
                }
            }
        }
        if (followTextsExclusive)
        {
            for (int i = 0; i < 2; i++)
            {
                if (mutual >= 0 && mutual != i) continue;
                TextMeshPro currentTMP = new TextMeshPro[] { mutualText1, mutualText2 }[i];
                Renderer[] renderers = new Renderer[][] { followTexts1, followTexts2 }[i];
                // On a full update, a group whose mutual text is empty is left unchanged while the
                // other group has content; if both are empty, both groups follow.
                if (!any && string.IsNullOrEmpty(currentTMP.text) && mutual < 0) continue;
                foreach (Renderer renderer in renderers)
                {
                    TextMeshPro tmp = renderer.GetComponent<TextMeshPro>();
                    if (tmp == null)
                    {
                        if (copyAlpha)
                        {
                            Color a = renderer.material.color;
                            // The alpha is copied per renderer, so each follower keeps its own
                            // transparency.
                            color.a = a.a;
                        }
                        renderer.material.color = color;
                    }
                    else
                    {
                        if (copyAlpha) color.a = tmp.color.a;
                        tmp.color = color;
                    }
                }
            }
        }
        if (mutual < 0) foreach (Renderer renderer in followTexts)
        {
            TextMeshPro tmp = renderer.GetComponent<TextMeshPro>();
            if (tmp == null)
            {
                if (copyAlpha)
                {
                    Color a = renderer.material.color;
                    color.a = a.a;
                }
                renderer.material.color = color;
            }
            else
            {
                if (copyAlpha) color.a = tmp.color.a;
                tmp.color = color;
            }
        }
    }

    public void setup()
    {
        // Jumps straight to the end value of the fade, with no animation.
        t = activated ? 0 : 1;
        textMeshPro = GetComponent<TextMeshPro>();
        setColor(activated ? activatedColor : deactivatedColor, activated);
    }

    public void setAllColors()
    {
        setup();
    }

    protected void Start()
    {
        setup();
    }

    public void ActionSelected()
    {
        if (skipNext)
        {
            skipNext = false;
            return;
        }

        if (enableOnSelect) enable();
        foreach (SelectableText st in disableTexts) st.disable();
        foreach (TextBoxSyncronizer t in syncronizers)
        {
            t.syncronize();
        }
    }

    public void selectFast(bool e)
    {
        // Applies both sides instantly: this text gets e and each text in disableTexts gets the
        // opposite.
        if (enableOnSelect) enable(e, true);
        foreach (SelectableText st in disableTexts) st.enable(!e, true);
    }

    public void disable(bool fast = false)
    {
        enable(false, fast);
    }

    public void enable(bool e = true, bool fast = false, int mutual = -1, bool mutualEmpty = false)
    {
        // Cancelling any fade in progress keeps one fade per text; the new fade continues from the
        // current t.
        StopAllCoroutines();
        StartCoroutine(doEnabling(e, fast, mutual, mutualEmpty));
    }

    protected System.Collections.IEnumerator doEnabling(bool e, bool fast, int mutual, bool mutualEmpty)
    {
        // A negative mutual means a full update of this text; otherwise only one follower group is
        // touched, and activated and t stay as they are.
        if (mutual < 0) activated = e;
        if (mutual < 0 && top != null) top.activeText = null;
        if (mutual < 0) foreach (MonoBehaviour behaviour in followState)
        {
            // followState behaviours run only while the text is deactivated.
            behaviour.enabled = !e;
        }
        bool changeWhenEmpty = true;
        if (followTextsExclusive)
        {
            foreach (TextMeshPro textMesh in new TextMeshPro[] { mutualText1, mutualText2 })
            {
                if (textMesh != null && !string.IsNullOrEmpty(textMesh.text))
                {
                    changeWhenEmpty = false;
                    break;
                }
            }
        }
        if (mutual < 0) foreach (MonoBehaviour behaviour in followStateRegular)
            {
                TextMeshPro textMesh = behaviour.GetComponent<TextMeshPro>();
                // With exclusive followers and some mutual text filled, a behaviour on an empty
                // text is left alone.
                if (changeWhenEmpty || textMesh == null || !string.IsNullOrEmpty(textMesh.text)) behaviour.enabled = e;
            }
        bool oldE = e;
        // In a mutual update the followers take mutualEmpty, and that value also sets the
        // direction of the fade below.
        if (mutual >= 0) e = mutualEmpty;
        for (int i = 0; i < 2; i++)
        {
            MonoBehaviour[] behaviours = new MonoBehaviour[][] { followBehaviours1, followBehaviours2 }[i];
            if (mutual >= 0 && mutual != i) continue;
            TextMeshPro currentTMP = new TextMeshPro[] { mutualText1, mutualText2 }[i];
            if (!changeWhenEmpty && string.IsNullOrEmpty(currentTMP.text) && mutual < 0) continue;
            foreach (MonoBehaviour behaviour in behaviours)
            {
                behaviour.enabled = e;
            }
        }
        float newT = t;
        // A mutual fade starts from the opposite end, so it always covers the full distance.
        if (mutual >= 0) newT = !e ? 0 : 1;
        while (!e ? newT < 1f : newT > 0f)
        {
            float initTime = Time.time;
            // A fast call skips the frame wait and finishes in a single pass.
            if (!fast) yield return null;
            // delta is one frame's share of time seconds: with time 1 at 60 fps it is about 0.017,
            // so a full fade takes about 60 frames.
            float delta = (Time.time - initTime) / time;
            if (fast) newT = e ? 0f : 1f;
            else if (e) newT -= delta;
            else newT += delta;
            newT = Mathf.Clamp(newT, 0f, 1f);
            if (mutual < 0) t = newT;
            // newT 0 gives activatedColor and 1 gives deactivatedColor.
            setColor(Color.Lerp(activatedColor, deactivatedColor, newT), oldE, mutual);
        }
    }
}
