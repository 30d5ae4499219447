/*
 * Runs the intro sequence. After waitTime1 it hides the logo screen, fades tikiLogo's alpha up and
 * waits waitTime2. It then unloads unused assets, collects garbage and loads scene index 1
 * asynchronously.
 */
using UnityEngine;
using System;
using System.Collections;

[Serializable]
public class Starter : MonoBehaviour
{
    public float waitTime1;

    public float waitTime2;

    public GameObject logoScreen;

    public Renderer tikiScreen;

    public Texture2D logoScreenTexture;

    public GameObject tikiLogo;

    public bool iPlay;

    public bool ready;

    public Starter()
    {
        waitTime1 = 4f;
        waitTime2 = 2;
    }

    public virtual void Start()
    {
        StartCoroutine_Auto(Transition());
    }

    public virtual IEnumerator Transition()
    {
        // With iPlay, the logo screen swaps its texture and stays up for 2 × waitTime1, 8 s with
        // the defaults; without it, it stays 4 s.
        if (iPlay)
        {
            yield return new WaitForSeconds(waitTime1);
            logoScreen.renderer.material.mainTexture = logoScreenTexture;
        }
        yield return new WaitForSeconds(waitTime1);
        logoScreen.SetActiveRecursively(false);
        iTween.ColorTo(tikiLogo, iTween.Hash("alpha", 1f, "time", 1.9f));
        yield return new WaitForSeconds(waitTime2);
        StartCoroutine_Auto(StartGame());
    }

    public virtual IEnumerator StartGame()
    {
        // Yielding on the unload waits for it to finish before garbage collection and the scene
        // load start.
        yield return Resources.UnloadUnusedAssets();
        GC.Collect();
        yield return Application.LoadLevelAsync(1);
    }

    public virtual void Update()
    {
    }
}
