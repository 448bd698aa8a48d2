using UnityEngine;

/// <summary>
/// Has no fields or behaviour beyond empty Unity callbacks.
/// </summary>
public class RewardList : MonoBehaviour
{

	// Use this for initialization
	void Start()
	{
	
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}
}
