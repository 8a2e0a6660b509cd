using UnityEngine;

/// <summary>
/// 안드로이드 연동을 지원하지 않는 장치용
/// </summary>
public class NullAndroidObject
{
    /// <summary>
    /// Both calls do nothing, so code can call them on devices without Android support.
    /// </summary>
    public void CallStatic(string str, params object[] args)
    {
        
    }

    public T CallStatic<T>(string str, params object[] args) { return default(T); }

    public void Call(string str, params object[] args)
    {

    }
}
