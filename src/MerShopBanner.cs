/*
 * Fills banner slots from a list of banner forms: each slot is hidden, given its link, and shown
 * with a fade-in once its image downloads. A failed download is logged with its URL, and that slot
 * stays hidden.
 */
using UnityEngine;
using System.Collections;

public class MerShopBanner : MonoBehaviour {

   public Banner[]  banner=new Banner[3];

    public MerShopBanner(){}

    public void SetData(BannerForm[] forms)
    {
        // Extra forms beyond the slot count are ignored, and if there are fewer forms, the
        // remaining slots are left unchanged.
        int count = Mathf.Min(forms.Length, banner.Length);
        for (int i = 0; i < count; i++)
        {
            banner[i].gameObject.SetActive(false);
            banner[i].url = forms[i].linkUrl;
            StartCoroutine(LoadImg(forms[i],banner[i]));
        }
    }

    IEnumerator LoadImg(BannerForm form,Banner banner)
    {
        WWW www = new WWW(form.imgUrl);
        yield return www;
        if (www.error == string.Empty || www.error == null)
        {
            banner.texture.mainTexture = www.texture;
            banner.gameObject.SetActive(true);
            // Fades from transparent to opaque over 0.2 seconds.
            TweenAlpha.Begin(banner.gameObject, 0.2f, 1).from = 0;
        }
        else
        {
            Debug.Log(www.error + "\n" + form.imgUrl);
        }
    }

    private void Exit()
    {
        gameObject.SetActive(false);
    }
}
