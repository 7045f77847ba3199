using UnityEngine;

public class FlickerinLightPark : MonoBehaviour {
	
    float flickeringNumber;
    public float flickerAmount = 0.4f;
    Color curColor;
	
	/// <summary>
	/// The base color is cached once, so the flicker is added to it each frame instead of
	/// accumulating.
	/// </summary>
	void Start () {
		
		//Get the current color of the middle light
        curColor = gameObject.renderer.material.GetColor("_TintColor");        
	}
	
	/// <summary>
	/// PingPong at 4x speed climbs from 0 to 0.4 in 0.1 s and back, a 0.2 s cycle. It only ever
	/// brightens.
	/// </summary>
	void Update () {
		
        //Flickers the light from 0.0 to flickerAmount
        flickeringNumber = Mathf.PingPong(Time.time * 4, flickerAmount);
        
		//Sets the color of the middle to the flickering number combined with the temp color so the light will not flicker to black, but still turn down or up
        gameObject.renderer.material.SetColor("_TintColor", new Color(curColor.r + flickeringNumber, curColor.g + flickeringNumber,  curColor.b + flickeringNumber, curColor.a));
    
    }
}
