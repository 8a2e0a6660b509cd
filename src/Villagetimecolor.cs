/*
 * Tints the village background and toggles the moon and light objects once at start according to
 * the device's local hour.
 */
using UnityEngine;

public class Villagetimecolor : MonoBehaviour {

    public UITexture villageBG;
    public UITexture villageBG_sub;

    public UITexture moon;
    public UITexture light;

    private int count;

    void Start()
    {
        

        // DateTime.Hour ranges 0 to 23, so every hour lands in one branch: 21 to 23 and 0 to 4 are
        // night with the moon, while 5 to 7, 8 to 17 and 18 to 20 use the light.
        int timeCheck = System.DateTime.Now.Hour;

            // Only villageBG is checked; villageBG_sub, moon and light are written in every branch
            // and so must be assigned as well.
            if (villageBG != null)
            {
                if ((timeCheck >= 21 && timeCheck <= 24)
                        || (timeCheck <= 4))
                {
                    villageBG.color = new Color(0.5803922f, 0.4627451f, 0.7882353f);
                    villageBG_sub.color = new Color(0.1254902f, 0.09019608f, 0.39607844f,0.4862745f);
                    moon.gameObject.SetActive(true);
                    light.gameObject.SetActive(false);
                }
                else if ((timeCheck > 4 && timeCheck <= 7))
                {
                    villageBG.color = new Color(0.85882354f, 0.9490196f, 1f);
                    villageBG_sub.color = new Color(0.58431375f, 0.98039216f, 1f,0.22745098f);
                    moon.gameObject.SetActive(false);
                    light.gameObject.SetActive(true);
                }
                else if ((timeCheck > 7 && timeCheck <= 17))
                {
                    // Daytime uses plain white and a fully transparent overlay, leaving the
                    // background untinted.
                    villageBG.color = new Color(1, 1, 1);
                    villageBG_sub.color = new Color(1, 1, 1, 0);
                    moon.gameObject.SetActive(false);
                    light.gameObject.SetActive(true);
                }
                else if ((timeCheck > 17 && timeCheck <= 20))
                {
                    villageBG.color = new Color(1, 0.93333334f, 0.8901961f);
                    villageBG_sub.color = new Color(1, 0.30980393f, 0, 0.2627451f);
                    moon.gameObject.SetActive(false);
                    light.gameObject.SetActive(true);
                }
            }
            

        
    }



    void Update()
    {
    }
}
