using UnityEngine;

public class TextMeshSharpener : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        TextMesh text = GetComponent<TextMesh>();
        float pixelWorldHeight = Camera.main.orthographicSize * 2 / Camera.main.pixelHeight;
        float ExtendScale = 32;
        // Zero renders at the font's own size.
        if (text.fontSize == 0) text.fontSize = text.font.fontSize;
        int fontSize = text.fontSize;
        // Raising fontSize and shrinking the scale by the same ratio keeps the visible size but
        // renders glyphs sharper.
        text.fontSize = Mathf.RoundToInt(text.fontSize / (pixelWorldHeight * ExtendScale));
        float g = (float)fontSize / text.fontSize;
        // Inverse of the font size ratio, so the text keeps its world size.
        transform.localScale *= g;
    }
}
