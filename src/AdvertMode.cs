using UnityEngine;

/// <summary>
/// The advert challenge mode's state, on "Script": its introduction panel and whether a challenge
/// is running.
/// </summary>
public class AdvertMode : MonoBehaviour {

    public GameObject Introduce;
    public bool isStartChallenge;

    public void ShowIntroduce()
    {
        Introduce.SetActive(true);
    }

    public void HideIntroduce()
    {
        Introduce.SetActive(false);
    }

    public void StopChallenge()
    {
        isStartChallenge = false;
    }
}
