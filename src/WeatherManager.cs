using UnityEngine;

/// <summary>
/// Loads a named weather prefab from Resources and places it by name through a lazily created
/// singleton object. "none" does nothing, and names without a position case keep the prefab's own
/// position.
/// </summary>
public class WeatherManager : MonoBehaviour
{
  	/// BEGIN singleton
	private static WeatherManager _instance;
	public static WeatherManager Instance{
        get{
            if(_instance==null){
                var go = new GameObject("WeatherManager");
                _instance = go.AddComponent<WeatherManager>();
            }
            return _instance;
        }
	}
	/// END singleton
        
	private Vector3 weatherPositionUp = new Vector3(10f, 5f ,-1f);	
	private Vector3 weatherPositionDown = new Vector3(10f, 1f ,-1f);
    
	public void SetWeather(string weatherName)
	{
		if(weatherName == "none")
			return;
		
		GameObject weatherManager = Resources.Load("weather/"+weatherName, typeof(GameObject)) as GameObject;
		// An unknown name gives a null prefab from Resources.Load, which fails at Instantiate.
		GameObject weather = Object.Instantiate(weatherManager) as GameObject;
		
		if(weatherName == "cloud" || weatherName == "sand")
		{
			weather.transform.position = weatherPositionDown;
		}
		else if(weatherName == "greenLeaf" || weatherName == "pinkLeaf" || weatherName == "snow")
		{
			weather.transform.position = new Vector3(10f, 6f ,-1f);
		}
		else if(weatherName == "tweenkle")
		{
			weather.transform.position = new Vector3(10f, 4f ,-1f);
		}
		else if(weatherName == "fire_dust")
		{
            weather.transform.position = new Vector3(9.94679f, 3.620496f, -0.6f);
		}
	}
}
