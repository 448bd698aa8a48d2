/*
 * Drives a sprite's shader through its material. SetFill clamps the value to 0..1, stores it and
 * sets _Fill. SetOpacity sets _Opacity, and SetColor tints the renderer. The renderer is fetched
 * in Start. SetOpacity and SetColor fetch it themselves when called earlier, but SetFill does
 * nothing until Start has run.
 */
using UnityEngine;

public class FillBar : MonoBehaviour
{
    SpriteRenderer thisRenderer;
    float curFill;

    Color thisColor = Color.white;

    public float CurFill
    {
        get { return curFill; }
    }

    // Use this for initialization
    void Start()
    {
        thisRenderer = GetComponent<SpriteRenderer>();
    }

    public void SetFill(float value)
    {
        if (thisRenderer != null)
        {
            // For example, 1.4 becomes 1 and -0.2 becomes 0 before being stored and sent to the
            // shader.
            if (value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }
            curFill = value;
            thisRenderer.material.SetFloat("_Fill", value);
        }
    }

    public void SetOpacity(float value)
    {
        if (thisRenderer != null)
            thisRenderer.material.SetFloat("_Opacity", value);
        else
        {    thisRenderer = GetComponent<SpriteRenderer>();
            thisRenderer.material.SetFloat("_Opacity", value);}
    }

    public void SetColor(Color c)
    {
        thisColor = c;
        if (thisRenderer == null)
            thisRenderer = GetComponent<SpriteRenderer>();
        thisRenderer.color = c;
    }
}
