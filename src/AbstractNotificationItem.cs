/*
 * Schedules its own removal: each time the component is enabled it queues
 * DestroyThisPushNotification to run after the delay the subclass returns from GetElapsed.
 */
using UnityEngine;

public abstract class AbstractNotificationItem : MonoBehaviour, INotificationItem 
{
    void OnEnable()
    {
        // Invoke finds the method by name on this component, so renaming
        // DestroyThisPushNotification would silently stop the timed call.
        Invoke("DestroyThisPushNotification", GetElapsed());
    }

    public abstract float GetElapsed();

    public bool HasParticleSystem()
    {
        if(GetComponent<ParticleSystem>() != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public ParticleSystem GetParticleSystem()
    {
        if(HasParticleSystem())
        {
            return GetComponent<ParticleSystem>();
        }
        return null;
    }
}
