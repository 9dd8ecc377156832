/*
 * Exercises scene components one at a time: the photo frame's pick, pinch, pan and restore, and
 * the ultrasound's stepped zoom, bounded pan and logo timer. It also covers pop-up sprites that
 * hide on a timer or on tap, the screen fitters, the Facebook write flow, material alpha and
 * camera-facing rotation. Each test builds only the objects it needs. Touches sets the finger list
 * and runs exactly one frame, so a gesture is a sequence of such calls, and an empty call lifts
 * every finger.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class VisualTests : GameTest
{
    static void Touches(params Touch[] touches)
    {
        Engine.SetTouches(touches);
        Engine.Frame();
    }

    /// <summary>
    /// Components pick a camera by tag; the default tag makes it the main camera, and the object's
    /// name matches the tag.
    /// </summary>
    static Transform Camera(Vector3 position, string tag = "MainCamera")
    {
        var c = new GameObject(tag) { tag = tag };
        c.AddComponent<Camera>();
        c.transform.position = position;
        return c.transform;
    }

    /// <summary>A photo frame: an animator over a 200x200 RawImage in the middle of the screen.</summary>
    static PositionPhoto Frame()
    {
        // The animator sits on the parent, where Confirm sets WithPhoto and which the test
        // destroys to close the frame.
        var frame = new GameObject("Frame");
        frame.AddComponent<Animator>();
        var image = Host.Child("Photo", frame.transform);
        image.AddComponent<RawImage>();
        ((RectTransform)image.transform).sizeDelta = new Vector2(200, 200);
        image.transform.position = new Vector3(640, 360, 0);
        return image.AddComponent<PositionPhoto>();
    }

    /// <summary>
    /// Writes only a 24-byte header: the start of the PNG signature and, at offsets 16 and 20, the
    /// width and height big-endian, where a PNG's IHDR chunk keeps them; every other byte stays
    /// zero.
    /// </summary>
    string Png(int width, int height)
    {
        var d = new byte[24];
        new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }.CopyTo(d, 0);
        BinaryPrimitives.WriteInt32BigEndian(d.AsSpan(16), width);
        BinaryPrimitives.WriteInt32BigEndian(d.AsSpan(20), height);
        Directory.CreateDirectory(dataPath);
        // The file name becomes the texture name "baby" that the restored frame is checked
        // against.
        var path = Path.Combine(dataPath, "baby.png");
        File.WriteAllBytes(path, d);
        return path;
    }

    [Fact]
    public void PhotoFramePicksConfirmsAndRestoresOnNextOpen()
    {
        NativeGallery.PickedPath = Png(1024, 512);
        var photo = Frame();
        photo.Opened = true;
        Engine.Frame();
        // The empty frame takes a drag and a pinch before anything else has set it up.
        var e = new PointerEventData(null);
        // A bare event with no event system; these calls and the pinch run on a frame that has no
        // photo yet and must pass without effect.
        photo.OnBeginDrag(e);
        photo.OnEndDrag(e);
        Touches(new Touch(0, new Vector2(590, 360), TouchPhase.Began), new Touch(1, new Vector2(690, 360), TouchPhase.Began));
        Touches();
        // A 1024x512 photo in a square frame keeps its full height and shows the middle half of
        // its width: x from 0.25, width 0.5.
        photo.PickImage();
        var image = photo.GetComponent<RawImage>();
        Assert.Equal(new Rect(0.25f, 0, 0.5f, 1), image.uvRect);

        // Pinch from 100 to 150 px apart zooms x1.5; a drag of 100 px to the left pans right.
        Touches(new Touch(0, new Vector2(590, 360), TouchPhase.Began), new Touch(1, new Vector2(690, 360), TouchPhase.Began));
        Touches(new Touch(0, new Vector2(565, 360), TouchPhase.Moved), new Touch(1, new Vector2(715, 360), TouchPhase.Moved));
        Touches();
        photo.OnBeginDrag(e);
        e.delta = new Vector2(-100, 0);
        photo.OnDrag(e);
        photo.OnEndDrag(e);
        // Zoom x1.5 shrinks the view to 1/3 by 2/3, centred at x 1/3 and y 1/6. The 100 px drag is
        // half the 200 px frame, so the pan adds half of the 1/3 width, 1/6, bringing x to 0.5.
        var zoomed = new Rect(0.5f, 1 / 6f, 1 / 3f, 2 / 3f);
        Assert.True(Near(zoomed, image.uvRect), image.uvRect.ToString());

        // Confirm keeps the choice, so a new frame opened after the old one is destroyed gets back
        // both the texture and the zoomed rect.
        photo.Confirm();
        Assert.True(photo.GetComponentInParent<Animator>().GetBool("WithPhoto"));
        UnityEngine.Object.Destroy(photo.transform.parent.gameObject);
        Engine.Frame();

        var again = Frame();
        again.Opened = true;
        Engine.Frame();
        var restored = again.GetComponent<RawImage>();
        Assert.Equal("baby", restored.texture.name);
        Assert.True(Near(zoomed, restored.uvRect), restored.uvRect.ToString());
    }

    /// <summary>
    /// Allows 1e-4 on position and size to absorb float error from the zoom and pan.
    /// </summary>
    static bool Near(Rect a, Rect b)
    {
        return (a.position - b.position).magnitude < 1e-4f && (a.size - b.size).magnitude < 1e-4f;
    }

    [Fact]
    public void UltrasoundZoomsByPinchAndPansWithinItsBox()
    {
        // The 2x2 box is the area the view must keep covering while panning.
        var box = new GameObject("Box").AddComponent<BoxCollider2D>();
        box.size = new Vector2(2, 2);
        var g = new GameObject("Feto");
        // Kept inactive while its fields are set, so whatever runs on activation finds them
        // filled.
        g.SetActive(false);
        g.AddComponent<BoxCollider2D>().size = new Vector2(4, 4);
        var feto = g.AddComponent<InputFeto>();
        feto.referenceBoxMovement = box;
        feto.materialsPerStep = new[] { "a", "b", "c" }.Select(n => new Material(Shader.Find(n))).ToArray();
        feto.indicatorsRenderer = g.AddComponent<MeshRenderer>();
        feto.logoAnimator = g.AddComponent<Animator>();
        g.SetActive(true);
        Engine.Frame();

        // Fingers from 100 to 140 px apart: x1.4 passes the 1.2 step.
        Touches(new Touch(0, new Vector2(590, 360), TouchPhase.Began), new Touch(1, new Vector2(690, 360), TouchPhase.Began));
        Touches(new Touch(0, new Vector2(570, 360), TouchPhase.Moved), new Touch(1, new Vector2(710, 360), TouchPhase.Moved));
        Touches();
        // Scale snaps to the step reached, 1.2, not to the raw 1.4, and the indicators take that
        // step's material, index 1.
        Assert.Equal(new Vector3(1.2f, 1.2f, 1), g.transform.localScale);
        Assert.Same(feto.materialsPerStep[1], feto.indicatorsRenderer.sharedMaterial);

        // A long pan stops where the 4.8-unit view still covers the 2-unit box: x = 2.4 - 1.
        Touches(new Touch(0, new Vector2(100, 360), TouchPhase.Began));
        // A 1000 px drag would go far past the edge, so only the clamp decides where x ends.
        Touches(new Touch(0, new Vector2(1100, 360), TouchPhase.Moved));
        Touches();
        Assert.Equal(1.4f, g.transform.position.x, 4);
        Assert.Equal(0f, g.transform.position.y, 4);

        // The logo shows again a second after the last touch ends; a touch meanwhile restarts the wait.
        feto.CanHideLogo = true;
        Engine.Run(0.5f);
        Touches(new Touch(0, new Vector2(640, 360), TouchPhase.Began));
        Touches();
        // 0.8 s after the touch ended is still inside the one-second wait, although 1.3 s have
        // passed since hiding was allowed; 0.4 s more passes it.
        Engine.Run(0.8f);
        Assert.False(feto.logoAnimator.GetBool("ShowLogo"));
        Engine.Run(0.4f);
        Assert.True(feto.logoAnimator.GetBool("ShowLogo"));
    }

    static ManageSpriteInScene PopUp(Transform parent, float time)
    {
        // Built inactive so the caller can set time or reference before it starts; the Text child
        // is where the tests find the TextMeshPro.
        var g = Host.Child("PopUp", parent);
        g.SetActive(false);
        g.AddComponent<SpriteRenderer>();
        var sprite = g.AddComponent<ManageSpriteInScene>();
        sprite.time = time;
        Host.Child("Text", g.transform).AddComponent<ManageTextWithSprite>();
        return sprite;
    }

    [Fact]
    public void PopUpSpriteShowsThenHidesAfterItsTime()
    {
        Camera(new Vector3(0, 0, -10));
        var sprite = PopUp(new GameObject("Baby").transform, 2);
        sprite.gameObject.SetActive(true);
        // Halfway through its 2-second time, the sprite and its text are still shown.
        Engine.Run(1);
        var text = sprite.GetComponentInChildren<TextMeshPro>();
        Assert.True(sprite.GetComponent<SpriteRenderer>().enabled && text.enabled);
        Assert.Equal(new Vector3(0, 0, 0), sprite.transform.position);
        // A reference GUI texture's viewport point is taken through the camera.
        var placed = PopUp(new GameObject("Mother").transform, -1);
        // Viewport (0.5, 0.5) is the screen centre, which the camera at z -10 maps to the world
        // origin.
        placed.reference = new GameObject("Spot").AddComponent<GUITexture>();
        placed.reference.transform.position = new Vector3(0.5f, 0.5f, 0);
        placed.gameObject.SetActive(true);
        Assert.Equal(new Vector3(0, 0, 0), placed.transform.position);

        // At 2.5 s the 2-second time has passed, so the script disables itself, its renderer and
        // its text.
        Engine.Run(1.5f);
        Assert.False(sprite.enabled);
        Assert.False(sprite.GetComponent<SpriteRenderer>().enabled || text.enabled);
    }

    [Fact]
    public void TapOnPopUpSpriteRunsItsActionAndHidesTheGroup()
    {
        StartGame();
        Camera(new Vector3(0, 0, -10));
        // The group sits under the current scene, which StartGame loaded.
        var group = Host.Child("Group", MySceneManager.getCurrent().transform).AddComponent<TouchSpriteManager>();
        var sprite = PopUp(group.transform, -1);
        var acted = 0;
        var target = Host.Child("Target", group.transform).AddComponent<SpriteActionEvent>();
        target.action.AddListener(() => acted++);
        // The collider lets the centre touch hit the sprite, which sits at the origin in front of
        // the camera.
        sprite.gameObject.AddComponent<BoxCollider>();
        sprite.gameObject.AddComponent<InputObject>();
        sprite.gameObject.AddComponent<TriggerActionSprite>().obj = target.gameObject;
        sprite.gameObject.SetActive(true);
        Engine.Frame();

        var center = new Vector2(640, 360);
        Touches(new Touch(0, center, TouchPhase.Began));
        Touches(new Touch(0, center, TouchPhase.Ended));
        // One tap runs the target's action once and hides the sprite.
        Assert.Equal(1, acted);
        Assert.False(sprite.enabled);
        Assert.False(sprite.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void ScreenFittersTakeTheirCameraAndDefaults()
    {
        // Under a camera that is not the main one, the board is fitted to that camera's view.
        Camera(new Vector3(0, 0, -10));
        // The board stays at the untagged camera's x of 100, not the main camera's 0.
        var board = Host.Child("Board", Camera(new Vector3(100, 0, -10), "Untagged"));
        board.AddComponent<BoxCollider>().center = new Vector3(0, 0, 10);
        board.AddComponent<ResizeToScreen>();
        // A TextMesh at font size 0 is sharpened from the font's own size: 16 / (10 / 720 * 32) = 36.
        var mesh = new GameObject("Label").AddComponent<TextMesh>();
        mesh.font = new Font();
        mesh.gameObject.AddComponent<TextMeshSharpener>();
        // The editor validates before Start has gathered the texts.
        new GameObject("Captions").AddComponent<UniformTextSize>().SendMessage("OnValidate");
        Engine.Frame();
        Assert.Equal(100f, board.transform.position.x, 3);
        Assert.Equal(36, mesh.fontSize);
        // The scale shrinks by the same factor the font size grew, 16 / 36.
        Assert.Equal(16 / 36f, mesh.transform.localScale.x, 4);
    }

    /// <summary>
    /// Asks for publish_actions to write and public_profile to read; operation only records that it
    /// ran.
    /// </summary>
    class Post : FacebookWriteOperation
    {
        public bool posted;
        protected override string[] permissions { get { return new[] { "publish_actions" }; } }
        protected override string[] readPermissions { get { return new[] { "public_profile" }; } }
        protected override void operation() { posted = true; }
    }

    [Fact]
    public void FacebookWriteLogsInToReadThenPublishThenPosts()
    {
        var social = new GameObject("Social").AddComponent<Social>();
        var post = new Post();
        // Within one frame, act logs in for reading, then for publishing, then posts.
        social.StartCoroutine(post.act().GetEnumerator());
        Engine.Frame();
        Assert.True(post.posted);
        var token = AccessToken.CurrentAccessToken;
        // The token then holds both permissions, sorted here only for the comparison.
        Assert.Equal(new[] { "public_profile", "publish_actions" }, token.Permissions.OrderBy(p => p));

        // Already authorized: the next operation runs without logging in again.
        var next = new Post();
        // No frame runs before the check, so the second post happens inside StartCoroutine itself,
        // before its first yield.
        social.StartCoroutine(next.act().GetEnumerator());
        Assert.True(next.posted);
        Assert.Same(token, AccessToken.CurrentAccessToken);
    }

    [Fact]
    public void MaterialAlphaAndLookAtCameraSetWhatTheyCompute()
    {
        var g = new GameObject("Glass");
        var r = g.AddComponent<MeshRenderer>();
        var shared = new Material(Shader.Find("Standard"));
        r.sharedMaterial = shared;
        // Inverted alpha is 1 - 0.25 = 0.75, written to the renderer's own material instance,
        // which leaves the shared material at 1.
        g.AddComponent<SetupMaterialAlpha>().SetupAlphaInverted(0.25f);
        Assert.Equal(0.75f, r.material.color.a);
        Assert.Equal(1f, shared.color.a);

        // Turns about its up axis only; the layer's own camera wins over the main one.
        Camera(new Vector3(3, 5, 4));
        Camera(new Vector3(0, 9, -2), "UICamera");
        var main = new GameObject("Sign").AddComponent<LookAtCamera>();
        var ui = new GameObject("Label") { layer = 5 }.AddComponent<LookAtCamera>();
        ui.cameraTags = new[] { new LookAtCamera.CameraPerLayers { layer = 5, cameraTag = "UICamera" } };
        Engine.Frame();
        // From the origin toward the main camera at (3, 5, 4), with height dropped, (3, 0, 4)
        // normalises to (0.6, 0, 0.8); the UI camera at (0, 9, -2) gives (0, 0, -2), straight
        // back.
        Assert.True((main.transform.forward - new Vector3(0.6f, 0, 0.8f)).magnitude < 1e-4f, main.transform.forward.ToString());
        Assert.True((ui.transform.forward - Vector3.back).magnitude < 1e-4f, ui.transform.forward.ToString());
    }
}
