/*
 * Runs a fruit-slicing minigame. While play is on, Update spawns fruits and bombs on two separate
 * timers and throws each one up from the bottom edge of the panel with random force. LeanTouch
 * gesture callbacks move a swipe effect under the pointer and raycast there to cut any Fruit they
 * hit. FruitCut counts cuts toward the level's target and ends the game with a win at the target,
 * while BombCut ends it with a loss, each raising its own UnityEvent. Start must have run before
 * StartGame, because SetInitialValues resolves the camera and panel that spawning and gestures
 * use.
 */
using Lean.Touch;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class OnCompleteFruitGame : UnityEvent
{
}

[Serializable]
public class OnErrorFruitGame : UnityEvent
{
}

public class FruitNinjaManager : MonoBehaviour
{
    // Particles fx
    public ParticleSystem fxSwipe;
    public ParticleSystem fxCut;

    // Variables configuration difficult
    public GameDifficult difficult = GameDifficult.Medium;

    // Variables fruit
    public GameObject BaseFruit;
    /// <summary>
    /// Sprite names for ordinary fruit; one is picked at random for each spawned fruit.
    /// </summary>
    private string[] names = { "memo_carta_2", "memo_carta_3", "memo_carta_4", "memo_carta_5", "memo_carta_6", "memo_carta_7", "memo_carta_8" };
    /// <summary>
    /// Sprite names for bombs, picked the same way as fruit names.
    /// </summary>
    private string[] bombs = { "memo_carta_1" };

    // Variables
    public UILabel lblFruitsToCut;
    public OnCompleteFruitGame onCompleteFruitGame;
    public OnErrorFruitGame onErrorFruitGame;
    /// <summary>
    /// Gates both spawning in Update and gesture handling in OnGesture.
    /// </summary>
    bool isPlaying;

    private float spawnTimeSec;
    private float spawnTimeCounter;
    private float spawnBombTimeSec;
    private float spawnBombTimeCounter;
    /// <summary>
    /// Cuts made in the current round, compared against fruitPiecesToCut to detect the win.
    /// </summary>
    private int fruitCuts;
    private int fruitPiecesToCut;

    // Variables reference
    Camera cam;
    UIPanel panel;

    /// <summary>
    /// Multiplies throw force: 40 in landscape and 25 otherwise, read once in SetInitialValues.
    /// </summary>
    float fixFactor;

    #region Unity Methods

    private void Start()
    {
        SetInitialValues();
    }

    void OnEnable()
    {
        LeanTouch.OnGesture += OnGesture;
    }

    void OnDisable()
    {
        LeanTouch.OnGesture -= OnGesture;
    }

    private void Update()
    {
        if (isPlaying)
        {
            // Both counters grow every frame, and each resets only when it passes its own
            // interval, so fruits and bombs spawn independently; on Medium a fruit comes every 1.5
            // s and a bomb every 6 s.
            spawnTimeCounter += Time.deltaTime;
            spawnBombTimeCounter += Time.deltaTime;

            if (spawnTimeCounter > spawnTimeSec)
            {
                spawnTimeCounter = 0f;

                InstantiateFruit(true);
            }

            if (spawnBombTimeCounter > spawnBombTimeSec)
            {
                spawnBombTimeCounter = 0f;

                InstantiateFruit(false);
            }
        }
    }

    #endregion

    #region Setting

    private void SetDifficult()
    {
        // Each level sets the fruit interval, the bomb interval and the cuts needed to win; harder
        // levels spawn faster and need more cuts.
        switch (difficult)
        {
            case GameDifficult.Easy:
                spawnTimeSec = 2f;
                spawnBombTimeSec = 15f;
                fruitPiecesToCut = 10;
                break;
            case GameDifficult.Medium:
                spawnTimeSec = 1.5f;
                spawnBombTimeSec = 6f;
                fruitPiecesToCut = 15;
                break;
            case GameDifficult.Hard:
                spawnTimeSec = 1f;
                spawnBombTimeSec = 2f;
                fruitPiecesToCut = 20;
                break;
        }
    }

    #endregion

    public void StartGame()
    {
        SetDifficult();

        StartGameImpl();
    }

    private void StartGameImpl()
    {
        // Starting the counter at the interval makes the first fruit spawn on the first playing
        // frame, since one deltaTime pushes it past spawnTimeSec.
        spawnTimeCounter = spawnTimeSec;
        lblFruitsToCut.text = string.Format(LanguageLoader.instance.GetWordByPageField("common", "fruitToCut"), fruitPiecesToCut);
        fruitCuts = 0;
        isPlaying = true;
    }

    /// <summary>
    /// Ends play, hides the swipe effect and raises either the complete or the error event.
    /// </summary>
    public void StopGame(bool win)
    {
        isPlaying = false;
        fxSwipe.gameObject.SetActive(false);

        if (win)
        {
            onCompleteFruitGame.Invoke();
        }
        else
        {
            onErrorFruitGame.Invoke();
        }
    }

    /// <summary>
    /// Keeps the difficulty values from the last SetDifficult call and only resets counters and the
    /// label.
    /// </summary>
    public void RestartGame()
    {
        StartGameImpl();
    }

    private void SetInitialValues()
    {
        fxSwipe.gameObject.SetActive(false);
        // Changes the global 2D gravity for the whole scene, which every thrown body then falls
        // under.
        Physics2D.gravity = new Vector2(0, -5f);
        // The first NGUI camera converts pointer screen positions into world points for the swipe
        // and raycast.
        cam = UICamera.list[0].gameObject.GetComponent<Camera>();
        panel = gameObject.GetComponent<UIPanel>();

        fixFactor = ((Input.deviceOrientation == DeviceOrientation.LandscapeLeft) || (Input.deviceOrientation == DeviceOrientation.LandscapeRight)) ? 40 : 25;
        spawnTimeCounter = spawnTimeSec;
        isPlaying = false;
    }

    private void InstantiateFruit(bool isFruit)
    {
        // goLeft is true when the roll is 5 or less, so each side comes up about half the time.
        bool goLeft = UnityEngine.Random.Range(0f, 10f) > 5f ? false : true;

        GameObject fruit;
        fruit = Instantiate(BaseFruit, gameObject.transform, true);

        UISprite sprite = fruit.GetComponent<UISprite>();
        sprite.spriteName = isFruit ? getRandomFruitName() : getRandomBombName();

        Fruit fruit2D = fruit.GetComponent<Fruit>();
        fruit2D.isFruit = isFruit;
        
        // Sets the initial position randomly
        float xPos = goLeft ? -UnityEngine.Random.Range(panel.width / 6, panel.width / 2) : UnityEngine.Random.Range(panel.width / 6, panel.width / 2);
        float yPos = -panel.height / 2;
        Vector3 initialPos = new Vector3(xPos, yPos, 0);
        fruit.transform.localPosition = initialPos;

        // Throws the object randomly
        Rigidbody2D body = fruit.GetComponent<Rigidbody2D>();

        fruit.SetActive(true);

        // Force is gravityScale × fixFactor × an integer from 55 to 64; with gravityScale 1 in
        // landscape and a roll of 60, that gives 2400.
        float force = body.gravityScale * fixFactor * UnityEngine.Random.Range(55, 65);
        // The horizontal push points back toward the centre, so a fruit spawned on the left drifts
        // right.
        float xPosV = goLeft ? UnityEngine.Random.Range(0.01f, 0.5f) : -UnityEngine.Random.Range(0.01f, 0.5f);
        float yPosV = UnityEngine.Random.Range(0.8f, 1.3f);

        // The direction is not normalised, so the 0.8–1.3 vertical part dominates and scales the
        // launch height.
        Vector2 dirForce = new Vector2(xPosV, yPosV) * force;
        body.AddForce(dirForce);
        body.AddTorque(UnityEngine.Random.Range(-0.5f, 0.5f));
    }

    private void OnGesture(List<LeanFinger> lst)
    {
        if (isPlaying)
        {
            foreach (var finger in lst)
            {
                // A touch-down shows the swipe effect at the pointer and plays the wing sound.
                if (finger.Down == true)
                {
                    Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
                    pos.z = fxSwipe.transform.position.z;

                    fxSwipe.transform.position = pos;
                    fxSwipe.gameObject.SetActive(true);

                    MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.WING);
                }

                if (finger.Up == true)
                {
                    fxSwipe.gameObject.SetActive(false);
                }

                // Any movement makes the effect follow the pointer, and a zero-length raycast
                // finds the collider under it.
                if (finger.ScaledDelta != Vector2.zero)
                {
                    Vector3 pos = cam.ScreenToWorldPoint(Input.mousePosition);
                    pos.z = fxSwipe.transform.position.z;
                    fxSwipe.transform.position = pos;

                    RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.zero);

                    if (hit.collider != null)
                    {
                        GameObject fruitHit = hit.collider.gameObject;
                        Fruit fruit2D = fruitHit.GetComponent<Fruit>();

                        if (fruit2D != null)
                        {
                            fxCut.transform.position = pos;
                            var main = fxCut.GetComponent<ParticleSystem>().main;
                            main.startColor = fruit2D.getFruitColor();
                            fxCut.Play();

                            fruit2D.Cut();
                        }
                        // Stops after the first collider hit, even one without a Fruit, so the
                        // remaining fingers in this gesture are skipped.
                        break;
                    }
                }
            }
        } // End Is Playing
    }

    public void FruitCut()
    {
        fruitCuts++;
        // The label shows the cuts still needed; with a target of 15, it shows 11 after 4 cuts.
        lblFruitsToCut.text = string.Format(LanguageLoader.instance.GetWordByPageField("common", "fruitToCut"), fruitPiecesToCut - fruitCuts);

        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.POWER_UP);
        // Only reaching the target exactly triggers the win; later cuts cannot, because StopGame
        // turns off gesture handling.
        if (fruitCuts == fruitPiecesToCut)
        {
            StopGame(true);
        }
    }

    public void BombCut()
    {
        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.BOMB);
        StopGame(false);
    }

    private string getRandomFruitName()
    {
        // The upper bound of the integer Random.Range is exclusive, so every index from 0 to
        // Length-1 can be chosen.
        return names[UnityEngine.Random.Range(0, names.Length)];
    }

    private string getRandomBombName()
    {
        return bombs[UnityEngine.Random.Range(0, bombs.Length)];
    }

    /// <summary>
    /// Stops play and hides the effect without raising either event.
    /// </summary>
    public void SkippedGame()
    {
        isPlaying = false;
        fxSwipe.gameObject.SetActive(false);
    }
}
