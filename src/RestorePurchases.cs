/// <summary>
/// Shows a loading state while a coroutine retrieves purchases, then clears it and shows a
/// translated error box if retrieval failed.
/// </summary>
public class RestorePurchases : ExtendedMonoBehaviour
{
    public string errorMessageRef;

    public void Restore()
    {
        SetLoading(true);
        StartCoroutine(Shop.retrievePurchases(EndRestore));
    }

    void EndRestore(bool success)
    {
        SetLoading(false);
        if (!success)
            Box.Show<Box.Plain>(TranslatedString(errorMessageRef), false, null);
    }
}
