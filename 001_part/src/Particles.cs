/*
 * Short-lived particle effect that destroys its object two seconds after Start, and can have its
 * tint set by a colour code in the meantime.
 */
using System;
using UnityEngine;
[Serializable]
public class Particles : MonoBehaviour
{
	private ParticleRenderer particles;
	public Color red;
	public Color blue;
	public Color green;
	public Color white;
	public Color brown;

	public virtual void Awake()
	{
		particles = gameObject.GetComponent<ParticleRenderer>();
	}

	public virtual void Start()
	{
		Invoke("Kill", 2f);
	}

	/// <summary>
	/// Codes 1 to 5 pick red, blue, green, white and brown, and any other value leaves the tint as
	/// it is.
	/// </summary>
	public virtual void ColorChange(int color)
	{
		if (color == 1)
		{
			particles.material.SetColor("_TintColor", red);
		}
		else if (color == 2)
		{
			particles.material.SetColor("_TintColor", blue);
		}
		else if (color == 3)
		{
			particles.material.SetColor("_TintColor", green);
		}
		else if (color == 4)
		{
			particles.material.SetColor("_TintColor", white);
		}
		else if (color == 5)
		{
			particles.material.SetColor("_TintColor", brown);
		}
	}

	public virtual void Kill()
	{
		Destroy(gameObject);
	}
}
