/*
 * Destroys its GameObject delayTime seconds after Awake; delayTime is set in the inspector.
 */
using UnityEngine;

public class AutoDestroy : MonoBehaviour
{
    public float delayTime;
    void Awake()
    {
        Invoke("DestroySelf", delayTime);
    }

    private void DestroySelf()
    {
        Destroy(this.gameObject);
    }

}
