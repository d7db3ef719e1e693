/*
 * MonoBehaviour that every frame asks the introduction manager to update the tutorial for its
 * scene; the scene name stays null until SetSceneName is called.
 */
using UnityEngine;
using COTK.IntroImpl;
using model;

public class ContinousChecker : MonoBehaviour
{
    string sceneName;

    public ContinousChecker()
        : base()
    {
    }

    public void Update()
    {
        GameManager.getInstance().introductionManager.UpdateIntro(sceneName);
    }


    public void SetSceneName(string sceneName)
    {
        this.sceneName = sceneName;
    }
}
