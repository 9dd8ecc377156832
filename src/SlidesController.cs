/*
 * Shows a sequence of image slides loaded from Resources, advancing on each button click, and
 * registers itself on the back stack while open. Each step moves the outgoing sprite into
 * previousSlide for the transition and destroys the sprite before it. Every step, including the
 * first, sets the Last bool and fires the Click trigger. Back terminates the sequence without
 * loading anything.
 */
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(Button))]
public class SlidesController : ExtendedMonoBehaviour, IBackStack {

    public Image slide;
    public Image previousSlide;

    public string clickTrigger = "Click";
    public string lastBoolean = "Last";

    protected string[] currentSlides;
    protected int currentPosition;
    protected Animator slidesAnimator;

    /// <summary>
    /// True once the position passes the last index; with 3 slides this happens after the third
    /// click, at position 3.
    /// </summary>
    protected bool Last {
        get { return currentPosition >= currentSlides.Length; }
    }

    private bool isGoingBack = false;

    void Start() {
        GetComponent<Button>().onClick.AddListener(Click);
    }

    public void Show(string[] slides) {
        if (slidesAnimator == null) {
            slidesAnimator = GetComponent<Animator>();
        }

        gameObject.SetActive(true);

        currentSlides = slides;
        currentPosition = 0;
        SetupCurrentSlide();

        isGoingBack = false;
        BackStack.getBackStack().addToStack(this);
    }

    /// <summary>
    /// terminate skips loading and forces the Last bool, and back uses it for that.
    /// </summary>
    void SetupCurrentSlide(bool terminate = false) {
        if (!Last && !terminate) {
            if (previousSlide.sprite != null) { Destroy(previousSlide.sprite); }
            previousSlide.sprite = slide.sprite;
            Texture2D texture = Resources.Load<Texture2D>(currentSlides[currentPosition]);
            // Sprites created here belong to this component and are destroyed when replaced or
            // when the component is disabled.
            slide.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        }
        slidesAnimator.SetBool(lastBoolean, Last || terminate);
        slidesAnimator.SetTrigger(clickTrigger);
    }

    public void Click() {
        // Clamped, so clicks past the end stay at Length.
        currentPosition = Mathf.Min(currentPosition + 1, currentSlides.Length);
        SetupCurrentSlide();
    }

    private void OnDisable() {
        // Removes itself from the back stack unless a back action is in progress, then frees both
        // sprites.
        if (!isGoingBack) { BackStack.getBackStack().removeElement(this); }
        if (previousSlide.sprite != null) {
            Destroy(previousSlide.sprite);
        }
        previousSlide.sprite = null;
        if (slide.sprite != null) {
            Destroy(slide.sprite);
        }
    }

    /// <summary>
    /// Returns true after requesting the final animation, or false if a back action is already in
    /// progress.
    /// </summary>
    public bool back() {
        if (isGoingBack) { return false; }
        SetupCurrentSlide(true);
        return true;
    }
}
