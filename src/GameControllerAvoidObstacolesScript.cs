/*
 * Runs one round of the obstacle-dodging game. StartGame asks imageLoadingTexture for a picture,
 * and OnImageLoaded keeps it, applies the difficulty settings to the scrollers, the player and the
 * spawn timers, then raises the start event. Spawning runs on Invoke timers: one second after
 * GenerateObstacoles, InstantiateObstacoles repeats every repeatDelay seconds and drops a plain
 * obstacle under a random generator, and Update finishes that obstacle's setup on its next pass.
 * Once timeDifficult seconds have passed, the next tick stops the repeat and a goal obstacle
 * carrying the picture is spawned three seconds later; PlayerControllerScript ends the round
 * through Win or GameOver.
 */
using UnityEngine;
using UnityEngine.Events;

public class GameControllerAvoidObstacolesScript : MonoBehaviour
{
    [Header("Configuration Game")]
    public float initialDelay;
    public GameDifficult difficult;
    public float timeDifficult = 15;//seconds

    [Header("Prefab")]
    public GameObject prefabObstacoles;
    public GameObject prefabCorrectObstacoles;

    [Header("Component")]
    public BackgroundScroller backgroundScrollerRight;
    public BackgroundScroller backgroundScrollerLeft;
    public GameObject[] listGenerator;
    public PlayerControllerScript playerControllerScript;
    public ImageLoading imageLoadingTexture;
    public DestroyObstacolesScript boxColliderDestroyObstacoles;

    [Header("Events")]
    public OnStartAvoidObstacoles onStartAvoidObstacoles;
    public OnCompleteAvoidObstacoles onCompleteAvoidObstacoles;
    public OnIncompleteAvoidObstacoles onIncompleteAvoidObstacoles;

    /// <summary>
    /// Set per difficulty: the fall speed handed to each new obstacle, and the seconds between
    /// spawns.
    /// </summary>
    private float velocityObstacoles;
    private float repeatDelay;
    /// <summary>
    /// Set by AddObstacoles so the following Update configures newObstacoles and then clears the
    /// flag.
    /// </summary>
    private bool WaitNextFrame;
    private GameObject newObstacoles;
    /// <summary>
    /// Turns true once timeDifficult seconds of spawning have passed; the next spawn tick then
    /// switches to the goal obstacle.
    /// </summary>
    private bool isObstacolesCorrect;
    /// <summary>
    /// Time.time when spawning began; while it is 0 spawning has not started and Update never
    /// raises the goal flag.
    /// </summary>
    private float startTime;
    private Texture textureCorrectObstacoles;

    public void StartGame(int imageId)
    {
        this.imageLoadingTexture.LoadImageWithId(imageId);
    }

    public void OnImageLoaded(int imageId, Texture2D texture)
    {
        textureCorrectObstacoles = texture;
        InitialSettingGame();
        onStartAvoidObstacoles.Invoke();
    }

    private void InitialSettingGame()
    {
        switch (difficult)
        {
            case GameDifficult.Easy:
                // Easy example: backgrounds scroll at 0.9, obstacles fall at 500 local units per
                // second and one spawns every 0.7 seconds.
                InitialSetting(timeDifficult, 0.9f, 500, 0.7f);
                break;
            case GameDifficult.Medium:
                InitialSetting(timeDifficult, 1.1f, 600, 0.5f);
                break;
            case GameDifficult.Hard:
                InitialSetting(timeDifficult, 1.3f, 700, 0.5f);
                break;
        }
    }

    private void InitialSetting(float timeDifficult, float speedScroll, float velocityObstacoles, float repeatDelay)
    {
        startTime = 0;
        isObstacolesCorrect = false;
        this.timeDifficult = timeDifficult;
        backgroundScrollerRight.InitialSetting(speedScroll);
        backgroundScrollerLeft.InitialSetting(speedScroll);
        this.velocityObstacoles = velocityObstacoles;
        this.repeatDelay = repeatDelay;
        playerControllerScript.InitialSetting();
        // Spawning starts here only when the tutorial key is stored; otherwise it waits for an
        // outside call to GenerateObstacoles.
        if (PlayerPrefUtil.Exits("tutorialAvoidObstacoles"))
        {
            GenerateObstacoles();            
        }
    }

    public void GenerateObstacoles()
    {
        startTime = Time.time;
        Invoke("GenerateRandomObstacoles", 1);
    }

    private void GenerateRandomObstacoles()
    {
        // With zero initial delay, the first obstacle appears one second after GenerateObstacoles.
        InvokeRepeating("InstantiateObstacoles", 0, repeatDelay);
    }

    private void InstantiateObstacoles()
    {
        // This tick spawns nothing: the repeat stops and the goal obstacle comes three seconds
        // later.
        if (isObstacolesCorrect)
        {
            CancelInvoke("InstantiateObstacoles");
            Invoke("CreateGoalObstacle", 3);
        }
        else
        {
            AddObstacoles(prefabObstacoles, isObstacolesCorrect);
        }
    }

    private void CreateGoalObstacle()
    {
        AddObstacoles(prefabCorrectObstacoles, isObstacolesCorrect);
    }

    private void InitialSettingToTheObstacoles()
    {
        ObstacolesControllerScript obstacoleController = newObstacoles.GetComponentInChildren<ObstacolesControllerScript>();
        // The prefab decides: only an obstacle whose controller has a UITexture assigned becomes
        // the goal and receives the loaded texture.
        bool correctObstacoles = obstacoleController.textureCorrectObstacoles != null ? true : false;
        obstacoleController.InitialSetting(velocityObstacoles, correctObstacoles, correctObstacoles ? textureCorrectObstacoles : null);
        if (correctObstacoles)
        {
            // Repeats the cancel so no plain obstacle follows the goal.
            CancelInvoke("InstantiateObstacoles");
        }
    }

    private void AddObstacoles(GameObject prefab, bool isObstacolesCorrect)
    {
        int randomIndex = RandomUtil.GetRandomIndex(listGenerator.Length);
        if (isObstacolesCorrect)
        {
            // The goal always comes from index 1, so listGenerator needs at least two entries.
            randomIndex = 1; // Central Generator
        }

        GameObject generator = listGenerator[randomIndex];
        newObstacoles = NGUITools.AddChild(generator, prefab);
        newObstacoles.SetActive(true);
        WaitNextFrame = true;
    }

    private void Update()
    {
        if (Time.time - startTime > timeDifficult)
        {
            // Example: with timeDifficult 15 and spawning started at 20 s, the flag rises on the
            // first frame after 35 s.
            if (!isObstacolesCorrect && startTime != 0)
            {
                isObstacolesCorrect = true;
            }
        }
        if (WaitNextFrame)
        {
            InitialSettingToTheObstacoles();
            WaitNextFrame = false;
        }
    }

    public void Win()
    {
        CancelInvoke();
        boxColliderDestroyObstacoles.Disable();
        onCompleteAvoidObstacoles.Invoke();        
    }

    public void GameOver()
    {
        CancelInvoke();
        onIncompleteAvoidObstacoles.Invoke();
    }

    public void RestartGame()
    {
        DestroyAllObstacoles();
        backgroundScrollerRight.RepositionBackground();
        backgroundScrollerLeft.RepositionBackground();
        playerControllerScript.Restart();
        // Reapplies the difficulty settings, restarting spawning under the same tutorial-key rule,
        // without raising the start event or reloading the texture.
        InitialSettingGame();

    }

    public void DestroyAllObstacoles()
    {
        foreach (GameObject generator in listGenerator)
        {
            ObstacolesControllerScript[] listObstacoles = generator.GetComponentsInChildren<ObstacolesControllerScript>();
            foreach (ObstacolesControllerScript obstacoles in listObstacoles)
            {
                // Destroys the controller's parent, which is the whole object spawned under the
                // generator.
                NGUITools.Destroy(obstacoles.transform.parent.gameObject);
            }
        }
    }

    public void StopGame()
    {
        backgroundScrollerRight.InitialSetting(0);
        backgroundScrollerLeft.InitialSetting(0);
        DestroyAllObstacoles();
        // Cancels the repeating spawn and any delayed start or goal spawn still queued.
        CancelInvoke();
    }

}

/// <summary>
/// Serializable so listeners can be wired in the Inspector; the three events mark start, win and
/// loss.
/// </summary>
[System.Serializable]
public class OnStartAvoidObstacoles : UnityEvent
{
}

[System.Serializable]
public class OnCompleteAvoidObstacoles : UnityEvent
{
}

[System.Serializable]
public class OnIncompleteAvoidObstacoles : UnityEvent
{
}
