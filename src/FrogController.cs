/*
 * Loads a level's FrogData for the chosen difficulty through FrogModelReader's callback, then on
 * each frame while a game is running advances every DYNAMIC layer and republishes it through
 * layerUpdateEvent. StartGame must run first, because Update does nothing until the callback has
 * stored frogData. GameOver, Win and StopGame set flags that halt the layer loop. StartGame clears
 * those flags and, on every call after the first, raises restartFrogGameEvent before reloading.
 */
using UnityEngine;
using System;

public enum GameDifficult { Easy, Medium, Hard }

[System.Serializable]
public class LayerUpdateEvent : UnityEngine.Events.UnityEvent<FrogLayer> { }

[System.Serializable]
public class GameOverEvent : UnityEngine.Events.UnityEvent { }

[System.Serializable]
public class WinEvent : UnityEngine.Events.UnityEvent { }

[System.Serializable]
public class RestartFrogGameEvent : UnityEngine.Events.UnityEvent { }

[Serializable]
public class FrogData
{
    public FrogLayer[] frog_layers;
    public FrogSprite[] frog_sprite;
}

public class FrogController : MonoBehaviour
{
    private const int BORDER_SIZE = 2;
    private FrogData frogData;

    public GameDifficult difficult = GameDifficult.Medium;

    private bool gameOver;
    private bool win;
    private bool isFirstStart = true;

    public LayerUpdateEvent layerUpdateEvent;
    public GameOverEvent gameOverEvent;
    public WinEvent winEvent;
    public RestartFrogGameEvent restartFrogGameEvent;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Skips the layer loop before data has loaded and after GameOver, Win or StopGame.
        if (frogData != null && !gameOver && !win)
        {
            // Trabalhando o fluxo das camadas
            // Define as camadas dinamicas pelo tempo
            foreach (FrogLayer lr in frogData.frog_layers)
            {
                if (lr.type.Equals(FrogLayer.TYPE.DYNAMIC))
                {

                    // The callback copies the sprite map of the layer it receives back onto lr,
                    // then notifies listeners with that layer.
                    lr.LayerUpdate(Time.deltaTime, delegate(FrogLayer layer)
                    {
                        lr.frogSpriteMap = layer.frogSpriteMap;
                        layerUpdateEvent.Invoke(layer);
                    });
                }
            }
        }
    }

    public void StartGame()
    {
        if (isFirstStart)
        {
            isFirstStart = false;
        }
        else
        {
            restartFrogGameEvent.Invoke();
        }

        win = false;
        gameOver = false;
        // Cleared so that Update stops stepping the previous level's layers until the new data
        // arrives.
        frogData = null;

        FrogModelReader fmr = new FrogModelReader(this);

        string difficultFile = string.Empty;

        // Each difficulty selects its own JSON file name, which is passed to GetMatrice.
        switch (difficult) {
            case GameDifficult.Easy:
                difficultFile = "frog_data.json";
                break;

            case GameDifficult.Medium:
                difficultFile = "frog_data_medium.json";
                break;

            case GameDifficult.Hard:
                difficultFile = "frog_data_hard.json";
                break;
        }
        
        // When the data arrives it is stored, and every layer, dynamic or not, is published once
        // so listeners receive the starting state.
        fmr.GetMatrice( difficultFile, delegate(FrogData frogData) {
            this.frogData = frogData;

            foreach (FrogLayer lr in frogData.frog_layers)
            {
                layerUpdateEvent.Invoke(lr);
            }
        });
    }

    public void GameOver()
    {
        gameOver = true;
        gameOverEvent.Invoke();
    }

    public void Win()
    {
        win = true;
        winEvent.Invoke();
    }

    public void StopGame()
    {
        gameOver = true;
        // Unlike GameOver, this raises no event, and it needs a FrogViewController on the same
        // GameObject.
        GetComponent<FrogViewController>().StopAllDynamicObjects();
    }
}
