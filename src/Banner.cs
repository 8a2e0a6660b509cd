/*
 * Turns a clicked banner's url into an action. The url is parsed into a scheme tag and, for
 * non-web schemes, key=value parameters; the tag then picks a handler. Web links open a web view
 * with the full url, game links load a scene or show a popup chosen by the "target" parameter, and
 * event links show a collect-event popup. Tags or targets that match no case do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class Banner : MonoBehaviour {

    /// <summary>
    /// Each tag keeps the "://" separator so it compares equal to Link.tag, which is cut to include
    /// it.
    /// </summary>
    const string HTTP_TAG = "http://";
    const string HTTPS_TAG = "https://";
    const string SCENE_TAG = "game://";
    const string EVENT_TAG = "event://";

    public UILabel timeLabel;
    public UITexture texture;
    
    [HideInInspector]
    public string url;

    public BannerManager _bannerManger;

    private void OnEnable() {

    }

    void OnClick() {

        Debug.Log("Banner void OnClick() >");

        // Parsing happens on every click, so parse errors surface here rather than when url is
        // assigned.
        Link link = new Link(url);
        
        switch (link.tag) {
            case HTTP_TAG:
            case HTTPS_TAG:
                openWeb(link);
                break;
            case SCENE_TAG:
                openScene(link);
                break;
            case EVENT_TAG:
                openEvent(link);
                break;
        }
    }

    void openWeb(Link link) {
        Villiage.OpenWebView(link.url);
    }

    void openScene(Link link) {
        // Throws KeyNotFoundException if the link has no target parameter; matching below is
        // case-sensitive, and several targets map to differently named scenes.
        string target = link.param["target"];

        switch (target) {
            case "achieve":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "achieve"));
                break;
            case "itemShop":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "EcolShop"));
                break;
            case "hero":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "heroSelect"));
                break;
            case "mercenary":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "inn"));
                break;
            case "MerShop":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "MerShop"));
                break;
            case "message":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "message"));
                break;
            case "village":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "village"));
                break;
            case "friend":
                StartCoroutine(SceneChanger.LoadLevel(SceneManager.currentScene, "Friend"));
                break;
            case "pointShop":
                PopupCashShop.ShowPoint();
                break;
            case "recommandCode":
                PopupRecommandCode.Show();
                break;
        }
    }

    void openEvent(Link link) {
        string target = link.param["target"];

        switch (target) {
            case "collect":
                // event_no must be an integer string, or int.Parse throws.
                PopupCollectEvent.Show(int.Parse(link.param["event_no"]));
                break;
        }
    }

    class Link {
        public string tag;
        public string url;
        public Dictionary<string, string> param = new Dictionary<string, string>();

        public Link(string url) {
            this.url = url;
            int end = url.IndexOf("://");
            this.tag = url.Substring(0, end + 3);
            Debug.Log("tag >>" + tag);
            Debug.Log("url >>" + url);
            if (this.tag == HTTP_TAG || this.tag == HTTPS_TAG)
                return;

            Debug.Log("url>>" + url);
            string[] paramArr = url.Substring(end + 3).Split('&');
            int count = paramArr.Length;
            Debug.Log("cnt >> " + count);
            for (int i = 0; i < count; i++) {
                // Only the text between the first and second '=' becomes the value; a pair without
                // '=' throws on v[1], and a repeated key throws on Add.
                string[] v = paramArr[i].Split('=');
                Debug.Log("v[0]" + v[0]);
                Debug.Log("v[1]" + v[1]);
                this.param.Add(v[0], v[1]);
                
            }
        }
    }
}
