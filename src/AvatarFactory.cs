/*
 * Offers a static GetAvatar entry point, which returns null for any id and prefab.
 */
using UnityEngine;

public class AvatarFactory {
    public static IAvatar GetAvatar(string id, GameObject avatarprefab)
    {
        return null;
    }
}
