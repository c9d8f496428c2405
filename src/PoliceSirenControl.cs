/*
 * Drives a two-colour flashing lamp pattern using two light objects and two lamp materials on
 * child meshes. Start finds and caches the two lamp materials by name among the child renderers.
 * Update then runs an eight-step cycle on a timer. Each step switches each light object on or off
 * and sets its material's colour and reflect colour to bright or dim values. Nothing flashes until
 * both materials have been found.
 */
using UnityEngine;

public class PoliceSirenControl : MonoBehaviour
{
	public GameObject redLight;
	public GameObject blueLight;
	private Material redLightMat;
	private Material blueLightMat;
	/// <summary>
	/// Length in seconds of the current step. It is reset to 0.075 each step and raised to 0.15
	/// after steps 3 and 7, giving a longer dark gap.
	/// </summary>
	private float onMaxCount = 0.075f;
	private float onCount = 0.0f;
	
	/// <summary>
	/// Index of the current step in the eight-step cycle, from 0 to 7.
	/// </summary>
	private int count = 0;

	private Color onColor;
	private Color offColor;
	private Color onRColor;
	private Color offRColor;
	
	// Use this for initialization
	void Start ()
	{
		// Bright colours mark a lit lamp and dim ones an unlit lamp, each with a separate value
		// for the reflect colour.
		this.onColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		this.offColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);
		this.onRColor = new Color(0.65f, 0.65f, 0.65f, 1.0f);
		this.offRColor = new Color(0.25f, 0.25f, 0.25f, 1.0f);
		
		var objs = this.GetComponentsInChildren<MeshRenderer>();
		for (var i = 0; i < objs.Length; i++)
		{
			for (var j = 0; j < objs[i].materials.Length; j++)
			{
				// The names carry the " (Instance)" suffix because reading materials gives each
				// renderer its own material copies. If several renderers match, the last one found
				// is kept.
				if (objs[i].materials[j].name.Equals("policeLampLeftMat (Instance)"))
				{
					this.redLightMat = objs[i].sharedMaterials[j];
				}
				if (objs[i].materials[j].name.Equals("policeLampRightMat (Instance)"))
				{
					this.blueLightMat = objs[i].sharedMaterials[j];
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Update does nothing until Start has found both materials.
		if (this.redLightMat == null || this.blueLightMat == null)
		{
			return;
		}
		
		this.onCount += Time.deltaTime;
		// onCount is zeroed rather than reduced, so at most one step advances per frame and any
		// leftover time is dropped.
		if (this.onCount > this.onMaxCount)
		{
			this.onCount = 0.0f;
			// Steps 0, 1 and 2 each last 0.075 s, and the gap after step 3 lasts 0.15 s. Blue then
			// repeats the pattern, so a full cycle takes 6 × 0.075 + 2 × 0.15 = 0.75 s.
			this.onMaxCount = 0.075f;
			
			switch (this.count)
			{
			// Steps 0 and 2 light red, steps 4 and 6 light blue, and the odd steps leave both
			// lamps dark.
			case 0:
				this.redLight.SetActive(true);
				this.redLightMat.SetColor("_Color", this.onColor);
				this.redLightMat.SetColor("_ReflectColor", this.onRColor);
				this.blueLight.SetActive(false);
				this.blueLightMat.SetColor("_Color", this.offColor);
				this.blueLightMat.SetColor("_ReflectColor", this.offRColor);
				break;
			case 1:
				this.redLight.SetActive(false);
				this.redLightMat.SetColor("_Color", this.offColor);
				this.redLightMat.SetColor("_ReflectColor", this.offColor);
				this.blueLight.SetActive(false);
				this.blueLightMat.SetColor("_Color", this.offColor);
				this.blueLightMat.SetColor("_ReflectColor", this.offRColor);
				break;
			case 2:
				this.redLight.SetActive(true);
				this.redLightMat.SetColor("_Color", this.onColor);
				this.redLightMat.SetColor("_ReflectColor", this.onRColor);
				this.blueLight.SetActive(false);
				this.blueLightMat.SetColor("_Color", this.offColor);
				this.blueLightMat.SetColor("_ReflectColor", this.offRColor);
				break;
			case 3:
				this.redLight.SetActive(false);
				this.redLightMat.SetColor("_Color", this.offColor);
				this.redLightMat.SetColor("_ReflectColor", this.offColor);
				this.blueLight.SetActive(false);
				this.blueLightMat.SetColor("_Color", this.offColor);
				this.blueLightMat.SetColor("_ReflectColor", this.offRColor);
				this.onMaxCount = 0.15f;
				break;
			case 4:
				this.redLight.SetActive(false);
				this.redLightMat.SetColor("_Color", this.offColor);
				this.redLightMat.SetColor("_ReflectColor", this.offColor);
				this.blueLight.SetActive(true);
				this.blueLightMat.SetColor("_Color", this.onColor);
				this.blueLightMat.SetColor("_ReflectColor", this.onRColor);
				break;
			case 5:
				this.redLight.SetActive(false);
				this.redLightMat.SetColor("_Color", this.offColor);
				this.redLightMat.SetColor("_ReflectColor", this.offColor);
				this.blueLight.SetActive(false);
				this.blueLightMat.SetColor("_Color", this.offColor);
				this.blueLightMat.SetColor("_ReflectColor", this.offRColor);
				break;
			case 6:
				this.redLight.SetActive(false);
				this.redLightMat.SetColor("_Color", this.offColor);
				this.redLightMat.SetColor("_ReflectColor", this.offColor);
				this.blueLight.SetActive(true);
				this.blueLightMat.SetColor("_Color", this.onColor);
				this.blueLightMat.SetColor("_ReflectColor", this.onRColor);
				break;
			case 7:
				this.redLight.SetActive(false);
				this.redLightMat.SetColor("_Color", this.offColor);
				this.redLightMat.SetColor("_ReflectColor", this.offColor);
				this.blueLight.SetActive(false);
				this.blueLightMat.SetColor("_Color", this.offColor);
				this.blueLightMat.SetColor("_ReflectColor", this.offRColor);
				this.onMaxCount = 0.15f;
				break;
			}
			
			// After step 7 the cycle wraps back to step 0.
			if (++this.count > 7)
			{
				this.count = 0;
			}
		}
	}
}
