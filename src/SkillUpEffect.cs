/*
 * Spins the object around its z axis each frame, at speed degrees per second.
 */
using UnityEngine;

public class SkillUpEffect : MonoBehaviour
{
    float nowTime = 0.0f;
    public float speed = 0.0f;

    public float from = 0.0f;
    public float to = 0.0f;

    bool isUp = false;

    float rotateValue = 1;
    float plusValue = 150;

    // Update is called once per frame
    void Update()
    {
        EffectRotate();
    }

    void EffectRotate()
    { 
        transform.Rotate(0, 0, rotateValue * Time.deltaTime * speed);
    }


    /// <summary>
    /// Changes the x and y scale by speed per second, turning down once it reaches to and up once
    /// it reaches from; z stays at 1.
    /// </summary>
    void EffectScale()
    {
        float scaleValue = transform.localScale.x;

        if (isUp)
            scaleValue += speed * Time.deltaTime;
        else
            scaleValue -= speed * Time.deltaTime;


        Vector3 obj = new Vector3(scaleValue, scaleValue, 1);

        if (scaleValue >= to)
            isUp = false;

        if (scaleValue <= from)
            isUp = true;

        transform.localScale = obj;
    }
}
