/*
 * Generic village button that forwards clicks to Villiage by method name and shows or hides an
 * optional new mark.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class VilliageButton : MonoBehaviour
{

    public Villiage main;
    public string methodName;

    public GameObject markNew;


    void Awake()
    {
        // Because the script also runs in edit mode, the mark is left alone in the editor and
        // hidden only outside it.
        if (markNew == null || Application.isEditor)
        {
            return;
        }

        markNew.SetActive(false);
    }

    public void ShowNew(bool val)
    {
        if (markNew == null)
        {
            return;
        }
        markNew.SetActive(val);
    }

    void OnClick()
    { 
        main.gameObject.SendMessage(methodName);
    }
}
