/*
 * Shows the emotionList objects whose name equals the requested emotion and hides all others.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class DialogueEmotion : MonoBehaviour {
    public List<GameObject> emotionList = new List<GameObject>();

    public void setEmotionIcon (string name)
    {
        emotionList.ForEach ((obj) => {
            if (obj.name.Equals (name)) {
                // A matching object that has RotationAwayZero also gets ScaleAwayOne, added only
                // when it lacks one.
                if ((bool)(obj.GetComponent<RotationAwayZero>()) && obj.GetComponent<ScaleAwayOne>() == null)
                {
                    obj.AddComponent<ScaleAwayOne>();
                }

                obj.SetActive (true);
            }
            else {
                obj.SetActive (false);
            }
        });
    }
}
