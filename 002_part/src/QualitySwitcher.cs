/*
 * Rates the device on Awake from its RAM and moves Unity's quality level one step up or down to
 * match. It then replaces the rating with a fixed value for listed device models. Start hands the
 * final rating to AiGameManager, where QualitySwitcherScene reads it, so the game manager must
 * exist by then.
 */
using UnityEngine;
using System.Collections.Generic;

public class QualitySwitcher : MonoBehaviour {
    int rating;
    static Dictionary<string, int> pp;

	// Use this for initialization
	void Awake () {
        string device = SystemInfo.deviceModel;
        string os = SystemInfo.operatingSystem;
        int cpuCount = SystemInfo.processorCount;
        int ram = SystemInfo.systemMemorySize;
        int gfxRam = SystemInfo.graphicsMemorySize;

        
        
		// rating starts at 0: under 512 MB gives -2, 512 to 1023 gives -1, 1024 to 2048 stays 0
		// and over 2048 gives +1.
		if (ram < 512)
			rating -= 2;
		else if (ram < 1024)
			rating -= 1;
        else if (ram > 2048)
            rating += 1;

		// Moves only one level whatever the size; -2 still lowers once.
		if (rating > 0)
			QualitySettings.IncreaseLevel();
		else if (rating < 0)
			QualitySettings.DecreaseLevel();

        // Listed models overwrite the rating outright and unlisted ones keep the RAM value; the
        // quality level set above is not changed again.
        switch (device)
        {
            case("iPod1,1"):
                rating = -2;
			    break;
			case("iPod2,1"):
                rating = -2;
			    break;
			case("iPod3,1"):
                rating = -2;
			    break; 
			case("iPod4,1"):
                rating = -2;
			    break;
			case("iPhone1,1"):
                rating = -2;
			    break;
			case("iPhone1,2"):
                rating = -2;
			    break;
			case("iPhone2,1"):
                rating = -2;
			    break;
			case("iPad1,1"):
                rating = -2;
			    break;
			case("iPad2,1"):
                rating = -1;
			    break;
			case("iPad3,1"):
                rating = 0;
			    break;
			case("iPhone3,1"):
                rating = -2;
			    break;				
			case("iPhone4,1"):
                rating = -2;
			    break;
			case("iPhone5,1"):
                rating = 0;
			    break;
			case("iPhone5,2"):
                rating = 0;
			    break;
			case("iPad3,4"):
                rating = 1;
			    break;
			case("iPad2,5"):
                rating = 1;
			    break;
			case("iPhone5,3"):
                rating = 1;
			    break;
			case("iPhone5,4"):
                rating = 1;
			    break;
			case("iPhone6,1"):
                rating = 1;
			    break;
			case("iPhone6,2"):
                rating = 1;
			    break;
			case("iPad4,1"):
                rating = 1;
			    break;
			case("iPad4,2"):
                rating = 1;
			    break;
			case("iPad4,4"):
                rating = 1;
			    break;
			case("iPad4,5"):
                rating = 1;
			    break;
        }
	}

	void Start()
	{
        AiGameManager.Instance.qualityRating = rating;
	}

    void OnGUI()
    {
    }
}
