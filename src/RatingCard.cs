using UnityEngine;

/// <summary>
/// Marks a card of the rating list, so MemberList's press opens RatingWindow's panel for it.
/// </summary>
public class RatingCard : MonoBehaviour {
}
