/*
 * Shows createAccount when the game data has no account and dontCreateAccount when it has one. The
 * choice is refreshed at start and whenever a panel opening or closing message arrives.
 */
using UnityEngine;

public class SelectIfCreateAccount : ExtendedMonoBehaviour
{
    public GameObject createAccount, dontCreateAccount;

    void Start()
    {
        OnPanelOpening();
    }

    public void Setup()
    {
        var create = DataType<GameData>().WithAccount;

        createAccount.SetActive(!create);
        dontCreateAccount.SetActive(create);
    }

    void OnPanelOpening()
    {
        Setup();
    }

    void OnPanelClosing()
    {
        Setup();
    }
}
