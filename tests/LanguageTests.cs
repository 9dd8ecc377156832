/*
 * Tests translation for InternationalizeText, SyncronizeOverText and SelectLanguage. The texts are
 * built under the current scene, and the game starts in English. Tapping a language button in the
 * middle of the screen switches to Italian, and every text and every TranslatedString lookup
 * follows. A missing key shows the key itself. The device language applies until a language is
 * chosen, and a chosen language survives a restart on the same data path.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class LanguageTests : GameTest
{
    static readonly Vector2 center = new Vector2(640, 360);

    /// <summary>A text of the current scene showing the key's translation.</summary>
    static TMP_Text Text(string key)
    {
        var t = Host.Child(key, MySceneManager.getCurrent().transform).AddComponent<InternationalizeText>();
        t.referenceString = key;
        return t.GetComponent<TMP_Text>();
    }

    /// <summary>A PushableGUI text in the middle of the screen choosing the language.</summary>
    static SelectableText LanguageButton(string language)
    {
        var g = ScreenButton(language, MySceneManager.getCurrent().transform, 0.5f, 0.5f, 100);
        g.AddComponent<PushableGUI>();
        g.AddComponent<TextMeshPro>();
        g.AddComponent<SelectLanguage>().language = language;
        g.SetActive(true);
        return g.GetComponent<SelectableText>();
    }

    static void Tap()
    {
        // Began and then Ended at center, one frame each, make a single tap on the language
        // button; clearing the touches afterwards keeps later frames free of a finger.
        foreach (var phase in new[] { TouchPhase.Began, TouchPhase.Ended })
        {
            Engine.SetTouches(new Touch(0, center, phase));
            Engine.Frame();
        }
        Engine.SetTouches();
    }

    [Fact]
    public void ChoosingALanguageChangesTheTexts()
    {
        StartGame();
        var text = Text("store_buy_coins");
        var price = Host.Child("Price", MySceneManager.getCurrent().transform).AddComponent<SyncronizeOverText>();
        price.baseString = "store_buy_money";
        var button = LanguageButton("Italian");
        // This frame gives the texts their first translation before the English values are
        // checked.
        Engine.Frame();
        Assert.Equal("Buy with coins", text.text);
        Assert.Equal("Buy", price.GetComponent<TMP_Text>().text);
        Assert.Equal("Buy with coins", Internationalize.TranslatedString("store_buy_coins"));
        // The button is not activated before it is chosen, and it becomes activated once its
        // language is the current one.
        Assert.False(button.activated);

        Tap();
        Assert.Equal("Compra con le monete", text.text);
        Assert.Equal("Compra", price.GetComponent<TMP_Text>().text);
        Assert.Equal("Compra con le monete", Internationalize.TranslatedString("store_buy_coins"));
        Assert.Equal("Italian", Internationalize.CurrentLanguage);
        Assert.True(button.activated);
    }

    [Fact]
    public void MissingKeyShowsTheKey()
    {
        StartGame();
        var text = Text("store_sell");
        Engine.Frame();
        Assert.Equal("store_sell", text.text);
        Assert.Equal("store_sell", Internationalize.TranslatedString("store_sell"));
    }

    [Fact]
    public void LanguageFollowsTheDeviceUntilChosenAndIsKept()
    {
        // Nothing is chosen yet, so getValue follows Application.systemLanguage on every call:
        // Italian gives "Compra", and Unknown afterwards gives "Buy".
        Application.systemLanguage = SystemLanguage.Italian;
        StartGame();
        var i18n = (LanguageSelector)MySceneManager.getCurrent().internationalization;
        Assert.Equal("Compra", i18n.getValue("store_buy_money"));
        Application.systemLanguage = SystemLanguage.Unknown;
        Assert.Equal("Buy", i18n.getValue("store_buy_money"));

        // setupLanguage records the choice. The restart reuses the same dataPath, so the new game
        // still answers in Italian even though the device language is now Unknown.
        i18n.setupLanguage("Italian");
        Engine.Quit();
        Engine.Reset();
        Engine.SetDataPath(dataPath);
        Host.Setup();
        StartGame();
        Assert.Equal("Compra", MySceneManager.getCurrent().internationalization.getValue("store_buy_money"));
    }
}
