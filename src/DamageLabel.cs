/*
 * Floating combat text. SetText stores the string, and Start writes it into a TextMesh on the
 * UITop sorting layer or into a UI Text. When dynamic is set, Start tweens the label 30 units up
 * over 0.4 s, or 0.6 s for a crit, and starts a 3 s fade toward half alpha. It then disables the
 * object when the rise ends.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DamageLabel : MonoBehaviour
{
    public MsgType currentType;
    private string InfoText;
    public bool Text3d;
    public bool dynamic = true;

    void Start()
    {
        if (Text3d)
        {
            GetComponent<TextMesh>().text = InfoText;
            GetComponent<MeshRenderer>().sortingLayerName = "UITop";
        }
        else
            GetComponent<Text>().text = InfoText;
        // The dynamic path fades the TextMesh of a 3D label and the UI Text otherwise.
        if (dynamic)
        {
            Vector3 desPos = transform.localPosition;
            desPos.y += 30.0f;
            float time = 0.4f;
            if (currentType == MsgType.Crit)
                time = 0.6f;
            transform.localPositionTo(time, desPos);
            Color color = Text3d ? GetComponent<TextMesh>().color : GetComponent<Text>().color;
            color.a = 0.5f;
            GoTweenConfig config = new GoTweenConfig()
                .colorProp("color", color);
            Go.to(Text3d ? (object)GetComponent<TextMesh>() : GetComponent<Text>(), 3.0f, config);
            // Disabling at the end of the rise means the 3 s fade only gets through 0.4 or 0.6 s
            // of its course.
            Invoke("Disable", time);
        }
    }

    void Update()
    {
    }

    public void SetColor(Color c)
    {
        if (Text3d)
            GetComponent<TextMesh>().color = c;
        else
            GetComponent<Text>().color = c;
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Must be called before Start runs, since Start reads InfoText only once.
    /// </summary>
    public void SetText(string s)
    {
        InfoText = s;
    }
}
