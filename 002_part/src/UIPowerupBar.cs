/*
 * Shows a powerup level as a row of child toggles, collected in Awake.
 */
using UnityEngine;

public class UIPowerupBar : MonoBehaviour
{
    public UIToggle[] MyToggles;

    private void Awake()
    {
        MyToggles = GetComponentsInChildren<UIToggle>();
    }

    public void SetBars(int I)
    {

        if (I != 0)
        {
            for (int i = 0; i < I; i++)
            {

                MyToggles[i].value = true;
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {

                MyToggles[i].value = false;
            }
        }
    }
}
