using System;
using UnityEngine;

/// <summary>
/// Lives beside TikiSwitcher and takes its TargetSwitch message: the camera follows the hero swapped in,
/// at the offset it had from the first hero when the level started.
/// </summary>
[Serializable]
public class CameraFollow : MonoBehaviour
{
	public Transform cameraTransform;
	public Transform target;
	private Vector3 offset;

	public virtual void Start()
	{
		if (cameraTransform == null) cameraTransform = Camera.main.transform;
		if (target == null) target = GetComponent<TikiSwitcher>().charActive.transform;
		offset = cameraTransform.position - target.position;
	}

	public virtual void TargetSwitch(Transform hero)
	{
		target = hero;
	}

	public virtual void LateUpdate()
	{
		cameraTransform.position = target.position + offset;
	}
}
