/*
 * Singleton that exposes the one shared ChatAdditionalPanel. ChatCard reads it in its Start.
 */
using UnityEngine;

public class ChatAdditionalSystem : MonoBehaviour
{
    public static ChatAdditionalSystem Instance;
    public ChatAdditionalPanel panel;

    void Awake()
    {
        Instance = this;
    }
}
