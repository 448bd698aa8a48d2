/*
 * Holds a button's sprites: normal, two alternatives, selected and disabled.
 */
using UnityEngine;

public class ButtonState : MonoBehaviour 
{
	public Sprite normalSprite;
    public Sprite normalAlternative;
    public Sprite normalAlternative2;
	public Sprite selectedSprite;
	public Sprite disabledSprite;
}
