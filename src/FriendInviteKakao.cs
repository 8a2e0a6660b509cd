using UnityEngine;

/// <summary>
/// Closes the invite screen by hiding it, not by destroying it.
/// </summary>
public class FriendInviteKakao : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    void Exit(GameObject go)
    {
        gameObject.SetActive(false);
    }
}
