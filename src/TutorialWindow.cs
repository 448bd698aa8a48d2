/*
 * On enable, fills MessageText with the localized text keyed "Tutorial" plus Code plus
 * ".Description". For code 1, the <x> placeholder is replaced with the Label_Ruler text.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialWindow : MonoBehaviour
{
    public int Code;
    public Text MessageText;

    void OnEnable()
    {
        if (MessageText != null)
        {
            // For example, Code 4 looks up "Tutorial4.Description".
            string s = "Tutorial" + Code + ".Description";
            string str = TextController.Instance.getText(s);
            if (Code == 1)
            {
                string rulerText = TextController.Instance.getText("Label_Ruler");
                str = str.Replace("<x>", rulerText);
            }
            MessageText.text = str;
        }
    }
}
