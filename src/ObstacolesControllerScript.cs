/*
 * Moves one spawned obstacle down its lane once InitialSetting has run. The script sits on a
 * child: it moves its parent and picks a random sprite name from the GeneratorObstacolesScript on
 * its grandparent, the generator. Goal obstacles wait delayCorrect seconds before falling and may
 * show the texture passed in.
 */
using UnityEngine;

public class ObstacolesControllerScript : MonoBehaviour
{
    [HideInInspector]
    public bool isCorrect;
    public UITexture textureCorrectObstacoles;
    public GameControllerAvoidObstacolesScript gameControllerAvoidObstacoles;
    public float delayCorrect = 0.5f;

    private float velocity;
    private bool isSet;
    private float startTimecorrect;

    private void LateUpdate()
    {
        if (isSet)
        {
            if (isCorrect)
            {
                // 0 means not yet recorded: the first LateUpdate after setup stores the time, so a
                // goal obstacle pauses 0.5 seconds by default before falling.
                if (startTimecorrect == 0)
                {
                    startTimecorrect = Time.time;
                }

                if (Time.time - startTimecorrect >= delayCorrect)
                {
                    transform.parent.localPosition += Vector3.down * velocity * Time.deltaTime;
                }
            }
            else
            {
                transform.parent.localPosition += Vector3.down * velocity * Time.deltaTime;
            }
        }
    }

    public void InitialSetting(float velocity, bool isCorrect, Texture textureCorrectObstacoles)
    {
        this.isCorrect = isCorrect;
        this.velocity = velocity;

        SetSprite();
        // Only an obstacle with a UITexture assigned shows the passed texture.
        if (this.textureCorrectObstacoles != null)
        {
            SetTexture(textureCorrectObstacoles);
        }
    }

    private void SetSprite()
    {
        if (!isCorrect)
        {
            string[] listNameSprite = gameObject.transform.parent.parent.GetComponent<GeneratorObstacolesScript>().listNameSprite;
            string nameSprite = listNameSprite[RandomUtil.GetRandomIndex(listNameSprite.Length)];
            UISprite uiSprite = transform.parent.GetComponent<UISprite>();
            uiSprite.spriteName = nameSprite;
        }
        
        isSet = true;
        startTimecorrect = 0;
    }

    private void SetTexture(Texture textureCorrectObstacoles)
    {
        this.textureCorrectObstacoles.mainTexture = textureCorrectObstacoles;
        startTimecorrect = 0;
    }

    public void StopObstacoles()
    {
        // Velocity 0 freezes the obstacle where it is while LateUpdate keeps running.
        velocity = 0;
    }
}
