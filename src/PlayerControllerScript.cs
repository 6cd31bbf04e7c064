/*
 * Moves the player between three lanes and ends the round on contact with an obstacle. Arrow keys
 * and TurnLeft or TurnRight pick the target lane, and every Update glides the object a fixed
 * fraction of the way there. Hitting the goal obstacle stops it and calls Win on the game
 * controller; hitting any other obstacle calls GameOver. InitialSetting must run first, since
 * collisions are ignored until it has.
 */
using UnityEngine;

public class PlayerControllerScript : MonoBehaviour
{
    [Header("Component")]
    public Transform transformLeftPosition;
    public Transform transformCenterPosition;
    public Transform transformRightPosition;
    public UISprite spriteBird;
    public Animator animatorPlayer;
    public GameControllerAvoidObstacolesScript gameControllerAvoidObstacoles;

    public float turnLerpFactor = 0.4f;

    private int currentPosition;
    private int futurePosition;
    private Vector3 futureTransform;
    private Touch initialTouch;
    private bool directionSwipeLeft;
    private bool isGameOver;

    private const string TRIGGER_ANIMATION_WIN_PLAYER = "TriggerPlayerWin";
    private const string TRIGGER_ANIMATION_LOSE_PLAYER = "TriggerPlayerLose";
    private const string TRIGGER_ANIMATION_RESTART = "TriggerRestart";

    private bool isSet;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            ChangePositionByInput(true);
        }

        if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            ChangePositionByInput(false);
        }
        SetPosition();
    }

    #region Animation Methods
    public void Restart()
    {
        animatorPlayer.SetTrigger(TRIGGER_ANIMATION_RESTART);
    }
    #endregion

    public void TurnLeft()
    {
        ChangePositionByInput(true);
    }

    public void TurnRight()
    {
        ChangePositionByInput(false);
    }

    private void ChangePositionByInput(bool toLeft)
    {
        MusicManagerScript.instance.PlaySound(MusicManagerScript.instance.WING);
        SetFuturePosition(toLeft);
        // The sprite stays unflipped for a left turn and is mirrored for a right turn, even when
        // the bird is already at the edge and does not move.
        spriteBird.flip = toLeft ? UIBasicSprite.Flip.Nothing : UIBasicSprite.Flip.Horizontally;
    }

    private void SetFuturePosition(bool directionSwipeToLeft)
    {
        // Lanes are 0 left, 1 centre and 2 right; a move past an edge leaves futurePosition
        // unchanged, so left from lane 0 stays at 0.
        switch (currentPosition)
        {
            case 0:
                if (!directionSwipeToLeft)
                {
                    futurePosition = 1;
                }
                break;
            case 1:
                if (directionSwipeToLeft)
                {
                    futurePosition = 0;
                }
                else
                {
                    futurePosition = 2;
                }
                break;
            case 2:
                if (directionSwipeToLeft)
                {
                    futurePosition = 1;
                }
                break;
        }
        SetFutureTransform();
    }

    private void SetFutureTransform()
    {
        switch (futurePosition)
        {
            case 0:
                futureTransform = transformLeftPosition.position;
                break;
            case 1:
                futureTransform = transformCenterPosition.position;
                break;
            case 2:
                futureTransform = transformRightPosition.position;
                break;
        }
    }

    private void SetPosition()
    {
        // With the default factor of 0.4, each frame covers 40% of the remaining distance: 10
        // units away becomes 6, then 3.6. currentPosition switches at once, so a second press
        // during the glide steps from the new lane.
        transform.position = Vector3.Lerp(transform.position, futureTransform, turnLerpFactor);
        currentPosition = futurePosition;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Collisions with the objects named BtRight and BtLeft are ignored.
        if (!other.gameObject.name.Equals("BtRight") && !other.gameObject.name.Equals("BtLeft"))
        {
            // isSet stays false until InitialSetting, and isGameOver lets only the first obstacle
            // hit of a round count.
            if (isSet && !isGameOver)
            {
                ObstacolesControllerScript obstacoleController = other.GetComponent<ObstacolesControllerScript>();
                if (obstacoleController != null)
                {
                    if (obstacoleController.isCorrect)
                    {
                        // Halting the goal obstacle keeps it where the player touched it.
                        obstacoleController.StopObstacoles();
                        GameComplete(true);
                    }
                    else
                    {
                        GameComplete(false);
                    }
                }
            }
        }
        
    }

    private void GameComplete(bool isCorrect)
    {
        isGameOver = true;
        PlayAnimationPlayer(isCorrect);
        if (!isCorrect)
        {
            gameControllerAvoidObstacoles.GameOver();
        }
        else
        {
            gameControllerAvoidObstacoles.Win();
        }
    }

    private void PlayAnimationPlayer(bool isCorrect)
    {
        animatorPlayer.SetTrigger(isCorrect ? TRIGGER_ANIMATION_WIN_PLAYER : TRIGGER_ANIMATION_LOSE_PLAYER);
    }

    /// <summary>
    /// Resets the round flag and snaps straight to the centre lane, so no glide happens at the
    /// start of a round.
    /// </summary>
    public void InitialSetting()
    {
        isGameOver = false;
        currentPosition = 1;
        futurePosition = 1;
        futureTransform = transformCenterPosition.position;
        gameObject.transform.position = transformCenterPosition.position;
        isSet = true;
    }
}
