/*
 * Draws a UI bar by moving its RectTransform anchors. scale fills from the left edge over 0 to 1,
 * while scaleNegToPosOne grows from the middle to the left or right, sets the colour by sign and
 * writes the value to a Text found under the parent. Awake must run before either setter is used.
 */
using UnityEngine;
using UnityEngine.UI;

public class SlideBar : MonoBehaviour {

    RectTransform bar;
    Image image;

    [SerializeField]
    Color NegColor;
    [SerializeField]
    Color PosColor;

    Text text;
    void Awake() {
        bar = GetComponent<RectTransform>();
        image = GetComponent<Image>();
        text = transform.parent.GetComponentInChildren<Text>();
    }
    public float scale {
        set {
            Vector2 anchMax = bar.anchorMax;
            anchMax.x = Mathf.Clamp01( value );
            bar.anchorMax = anchMax;
        }
        get {
            return bar.anchorMax.x;
        }
    }

    public float scaleNegToPosOne {
        set {
            Vector2 anchMax = bar.anchorMax;
            Vector2 anchMin = bar.anchorMin;

            // For 0.4: anchMax 0.7, anchMin 0.5. For -0.6: anchMax 0.5, anchMin 0.2. The value is
            // clamped for the anchors only, and the text shows it unclamped.
            anchMax.x = Mathf.Clamp01(value)/2 + 0.5f;
            anchMin.x = 0.5f + Mathf.Clamp(value,-1,0f)/2;


            bar.anchorMax = anchMax;
            bar.anchorMin = anchMin;
            image.color = value < 0 ? NegColor : PosColor;
            text.text = string.Format("{0}", value);
        }
    }
}
