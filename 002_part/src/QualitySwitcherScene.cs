/*
 * When the stored quality rating is below 0 or testOverride is set, destroys the listed objects,
 * activates their low-quality replacements and turns fog off.
 */
using UnityEngine;

public class QualitySwitcherScene : MonoBehaviour {
	public bool testOverride = false;
    public GameObject[] removeOnLowQuality;
    public GameObject[] turnOnLowQuality;

	// Use this for initialization
	void Start () {

		if (AiGameManager.Instance.qualityRating < 0 || testOverride)
        {
            foreach (GameObject g in removeOnLowQuality)
            {
                Destroy(g);
            }
            
            foreach (GameObject g in turnOnLowQuality)
            {
                g.SetActive(true);
            }
            
            RenderSettings.fog = false;
        }
	}
}
