/*
 * Places one hazard from HazardManager at this spawner's position when SpawnHazard is called, and
 * hands it back through RecycleHazard. Start must run first: it finds the parent TrackSection and
 * derives safeTrack from its path types, and SpawnHazard passes that lane to every HitTrigger
 * under the hazard. The spawn chance is HazardManager's shared probability when that manager
 * manages probability, otherwise this spawner's own spawnProbability. myHazard holds the placed
 * hazard between a spawn and the next recycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class HazardSpawner : MonoBehaviour
{
	public HazardTrack trackType;
	public bool flipDirection;
	public List<HazardTypes> notAllowedHazards;
	public List<HazardTypes> notAllowedGoodHazards;
	[HideInInspector]
	public Hazard myHazard;
	public float spawnProbability = 0.4f;
	public float noHazItemProbability = 0.9f;

	public TrackSection section;
	public int safeTrack; //0=left,1=center,2=right

	// Use this for initialization
	void Start ()
	{
		section = transform.parent.gameObject.GetComponent<TrackSection>();
		// Starting paths win. Ending paths are checked only when the start is not a single lane,
		// and anything else falls back to center. Example: a start of oneCenter gives 1; another
		// start with an end of oneRight gives 2.
		switch (section.startingPaths)
		{
		case PathTypes.oneLeft:
			safeTrack = 0;
			break;
		case PathTypes.oneCenter:
			safeTrack = 1;
			break;
		case PathTypes.oneRight:
			safeTrack = 2;
			break;
		default:
			switch (section.endingPaths)
			{
			case PathTypes.oneLeft:
				safeTrack = 0;
				break;
			case PathTypes.oneRight:
				safeTrack = 2;
				break;
			default:
				safeTrack = 1;
				break;
			}
			break;
		}
	}

	public void SpawnHazard ()
	{
		if (HazardManager.SharedInstance.shouldManageProb)
		{
			if (Random.Range(0.0f, 1.0f) <= HazardManager.SharedInstance.hazardSpawnProbability)
			{
				myHazard = HazardManager.SharedInstance.RequestHazard(trackType);
				// RequestHazard can return null. Then nothing is placed, and RecycleHazard later
				// does nothing.
				if (myHazard == null)
				{
					return;
				}
				myHazard.transform.position = transform.position;
				myHazard.transform.rotation = transform.rotation;
				// Parenting to the spawner makes the hazard follow this transform from here on.
				myHazard.transform.parent = transform;
				myHazard.currentTrack = section;
				if (flipDirection)
				{
					// A negative x scale mirrors the hazard, and FlipTriggers keeps its triggers
					// in step. The else branch sets scale 1 so a hazard never keeps a mirror from
					// an earlier placement.
					myHazard.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
					myHazard.FlipTriggers();
				}
				else
				{
					myHazard.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				}
				myHazard.gameObject.SetActive(true);
				HitTrigger [] hitTriggerComponents = myHazard.GetComponentsInChildren<HitTrigger> ();
				foreach (HitTrigger h in hitTriggerComponents)
				{
					h.SetSafeTrack(safeTrack);
				}
				myHazard.IsPlaced = true;
				// Passes the spawner's local z, its offset within the section.
				myHazard.SetLocks(transform.localPosition.z);
			}
		}
		else if (Random.Range(0.0f, 1.0f) <= spawnProbability)
		{
			myHazard = HazardManager.SharedInstance.RequestHazard(trackType);
			if (myHazard == null)
			{
				return;
			}
			myHazard.transform.position = transform.position;
			myHazard.transform.rotation = transform.rotation;
			myHazard.transform.parent = transform;
			myHazard.currentTrack = section;
			if (flipDirection)
			{
				myHazard.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
				myHazard.FlipTriggers();
			}
			else
			{
				myHazard.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
			myHazard.gameObject.SetActive(true);
			HitTrigger [] hitTriggerComponents = myHazard.GetComponentsInChildren<HitTrigger> ();
			foreach (HitTrigger h in hitTriggerComponents)
			{
				h.SetSafeTrack(safeTrack);
			}
			myHazard.IsPlaced = true;
			myHazard.SetLocks(transform.localPosition.z);
		}

	}

	public void RecycleHazard ()
	{
		// The null check makes repeat calls harmless. Clearing the field leaves the next spawn a
		// fresh reference.
		if (myHazard != null)
		{
			myHazard.RecycleSelf();
			myHazard = null;
		}

	}
}
