using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Mini-game tutorial: shows each step for stepDuration seconds, one after the other, then raises
/// tutorialEndEvent.
/// </summary>
public class TutorialDataScript : MonoBehaviour
{
    [Header("Tutorial")]
    public GameObject[] steps;
    public float stepDuration = 3f;

    [Header("Events")]
    public UnityEvent tutorialEndEvent;

    public void StartTutorial()
    {
        StartCoroutine(ShowSteps());
    }

    IEnumerator ShowSteps()
    {
        for (int i = 0; steps != null && i < steps.Length; i++)
        {
            steps[i].SetActive(true);
            yield return new WaitForSeconds(stepDuration);
            steps[i].SetActive(false);
        }
        tutorialEndEvent.Invoke();
    }
}
