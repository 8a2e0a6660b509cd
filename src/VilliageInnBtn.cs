/*
 * Shows the new mark from GameInfo's new-mercenary flag at start and forwards clicks to Villiage
 * by method name.
 */
using UnityEngine;

public class VilliageInnBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;
    public GameObject markNew;

    void Start()
    {
        markNew.SetActive(GameInfo.Instance.hasNewMer);
    }
    void OnClick()
    {
        main.gameObject.SendMessage(methodName);
    }
}
