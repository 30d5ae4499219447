/*
 * Holds a texture array, a timed-switch flag and a switch interval, all set in the Inspector.
 */
using UnityEngine;

[System.Serializable]
public class TextureSwitcher : MonoBehaviour
{
    public Texture2D[] textures;

    public bool isTimedTexture;

    public float switchTime;

    public virtual void Update()
    {
    }
}
