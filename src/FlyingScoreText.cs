/*
 * Floats a score label upward, fades it out, then destroys it. Start copies the mesh's top, bottom
 * and outline colours. Each Update rewrites the text, moves up one unit per second and sets all
 * three alphas from a rising counter. setCustomColor swaps all three colours on the next frame,
 * though that frame's fade still replaces their alpha.
 */
using UnityEngine;

public class FlyingScoreText : MonoBehaviour
{
    EasyFontTextMesh textMesh;
    public float delay = 1;
    public string scoreText;
    float yCoef;
    Color topColor, bottomColor, outlineColor;
    bool isCustomColor;
    Color customColor = Color.red;

    void Start()
    {
        textMesh = GetComponent<EasyFontTextMesh>();
        topColor = new Color(textMesh.FontColorTop.r, textMesh.FontColorTop.g, textMesh.FontColorTop.b, textMesh.FontColorTop.a);
        bottomColor = new Color(textMesh.FontColorBottom.r, textMesh.FontColorBottom.g, textMesh.FontColorBottom.b, textMesh.FontColorBottom.a);
        outlineColor = new Color(textMesh.OutlineColor.r, textMesh.OutlineColor.g, textMesh.OutlineColor.b, textMesh.OutlineColor.a);
    }

    void Update()
    {
        if (isCustomColor)
        {
            isCustomColor = false;

            topColor = customColor;
            bottomColor = customColor;
            outlineColor = customColor;
        }

        textMesh.Text = scoreText;
        // The counter grows by delay per second, so alpha falls from 1 to 0 over 1/delay seconds;
        // with delay 2 the label is gone after about half a second.
        yCoef += delay * Time.deltaTime;
        float alpha = 1 - yCoef;
        transform.Translate(0, 1 * Time.deltaTime, 0, Space.Self);

        topColor.a = alpha;
        bottomColor.a = alpha;
        outlineColor.a = alpha;

        textMesh.FontColorTop = topColor;
        textMesh.FontColorBottom = bottomColor;
        textMesh.OutlineColor = outlineColor;

        if (yCoef >= 1)
        {
            DestroyObject(gameObject);
        }
    }

    public void setCustomColor(Color color)
    {
        isCustomColor = true;
        customColor = color;
    }
}
