/*
 * A timed event named RevealEvent. When it happens, it frees its blocking rigidbodies, blasts them
 * outward from this object, destroys each one after 3 to 10 seconds and then deactivates the
 * objects to hide.
 */
using UnityEngine;

public class RevealTimedEvent : TimedEvent
{
    public GameObject[] objectsToHide;
    public Rigidbody[] blockingRigidbodies;

    public override void Awake()
    {
        base.Awake();
        eventName = "RevealEvent";
    }

    public override void Happen()
    {
        base.Happen();
        
        //Explode the blockers
        for( int i = 0; i < blockingRigidbodies.Length; i++ )
        {
            // The body must be non-kinematic first, because forces have no effect on kinematic
            // bodies.
            blockingRigidbodies[i].isKinematic = false;
            blockingRigidbodies[i].AddExplosionForce( 5, this.transform.position, 100, 3, ForceMode.VelocityChange );
            Destroy( blockingRigidbodies[i].gameObject, Random.Range( 3f, 10f ) );
        }
        
        //Hide the objects
        for( int i = 0; i < objectsToHide.Length; i++ )
        {
            objectsToHide[i].SetActive(false);
        }
        
        
    }
}
