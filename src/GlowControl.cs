/*
 * Pulses the rim lighting of this renderer's material while glowing, setting _RimPower to minGlow
 * plus a ping-pong value from 0 to 3 (1 to 4 with the default). Glow(false) makes Update swap in
 * notGlowingMaterial, and Glow(true) restores glowingMaterial.
 */
using UnityEngine;

public class GlowControl : MonoBehaviour {
	public Material glowingMaterial;
	public Material notGlowingMaterial;
	public float minGlow = 1f;
	bool glow = true;
	// Use this for initialization
	void Start () {
		// Falls back to the current material when it already uses the RimLighting shader.
		if (glowingMaterial == null && renderer.material.shader.name == "RimLighting")
			glowingMaterial = renderer.material;
	}
	// Update is called once per frame
	void Update () {
		if (glow) {
			renderer.material.SetFloat("_RimPower", minGlow + Mathf.PingPong(Time.time * 2, 3f));
		}
		else if (renderer.material != notGlowingMaterial && notGlowingMaterial != null)
			renderer.material = notGlowingMaterial;
	}
	
	public void Glow(bool b){
		glow = b;
		if (glow && glowingMaterial != null)
			renderer.material = glowingMaterial;
	}
}
