/*
 * Tracks which Resource objects sit inside a safe's trigger volume and what their values add up
 * to. It raises OnDeposit when the total rises and OnWithdraw when it falls, passing the safe's
 * owner and the new total. A character entering the trigger has its camera moved to
 * safeCameraTransform and its rotation locked; both are restored on exit. EmptySafe disables and
 * destroys the contained resources and sets freeze, after which resource entries and exits are no
 * longer counted.
 */
using UnityEngine;
using System.Collections.Generic;

public class SafeContainer : MonoBehaviour {

    public delegate void SafeAction( CharacterInput owner, int currentDollars );
    public static event SafeAction OnDeposit;
    public static event SafeAction OnWithdraw;

	public List<Resource> containedResources;
	public Safe safe;
	
	public int totalValue;
	
	[Header("Readonly")]
	public int previousTotalValue;

	bool freeze;

	int estimatedValueContained;
	
	public Transform safeCameraTransform;
	
	/// <summary>
	/// Resources stay in the list here; freeze stops the trigger callbacks from changing the list
	/// or the total while the resources are destroyed.
	/// </summary>
	public void EmptySafe(){
		if( containedResources == null )
		    return;

		for( int i = 0; i < containedResources.Count; i++ )
		{
		    if( containedResources == null )
		        return;
		    
			if( containedResources[i] != null && containedResources[i].gameObject != null )
			{
				containedResources[i].canBePickedUp = false;
				if( containedResources[i].gameObject.GetComponent<Highlightable>() != null )
	             	containedResources[i].gameObject.GetComponent<Highlightable>().aktiv = false;
				if( containedResources[i].gameObject.GetComponent<Collider>() != null )
					containedResources[i].gameObject.GetComponent<Collider>().enabled = false;
				// Each resource is destroyed after a random 0.1 to 1.1 seconds, which staggers the
				// removals.
				Destroy( containedResources[i].gameObject, Random.value+0.1f );
				freeze = true;
			}
		}
	}

	public void OnTriggerEnter(Collider other){
	    if( other.GetComponent<CharacterCamera>() != null )
	    {
	        other.GetComponent<CharacterCamera>().MoveCameraTo( safeCameraTransform );
	        // Assumes that an object with a CharacterCamera also has a CharacterMotor.
	        other.GetComponent<CharacterMotor>().allowRotation = false;
	    }
	    
	    if( freeze )
	        return;

		if( other.GetComponent<Resource>() != null )
		{
			Resource r = other.GetComponent<Resource>();
			// The Contains check keeps a resource with several colliders from being counted twice.
			if( !containedResources.Contains(r) )
				containedResources.Add(r);
			CalcTotalValue();
		}
	}
    
	public void OnTriggerExit(Collider other){
	    if( other.GetComponent<CharacterCamera>() != null )
	    {
	        other.GetComponent<CharacterCamera>().ResetCamera();
	        other.GetComponent<CharacterMotor>().allowRotation = true;
	    }
	    
	    if( freeze )
	        return;

		if( other.GetComponent<Resource>() != null )
		{
			Resource r = other.GetComponent<Resource>();
			if( containedResources.Contains(r) )
				containedResources.Remove(r);
			CalcTotalValue();
		}
	}

	/// <summary>
	/// Recomputes the whole sum each time; e.g. values 5 and 10 give 15, and if previousTotalValue
	/// was 5, this counts as a deposit.
	/// </summary>
	void CalcTotalValue()
	{
		int newTotalValue = 0;
		foreach( Resource r in containedResources )
		{
			newTotalValue += r.value;
		}
			
		totalValue = newTotalValue;

		// Only a change in the total raises an event; a rise also plays the safe's add sound,
		// while a fall raises OnWithdraw with no sound.
		if( totalValue != previousTotalValue )
		{
			//Play audio
			if( previousTotalValue < totalValue )
			{
				safe.AddResourceSound();
				if( OnDeposit != null )
                	OnDeposit( safe.ownerPlayer, totalValue );
			}
			else
			{
				if( OnWithdraw != null )
					OnWithdraw( safe.ownerPlayer, totalValue );
			}
				
			previousTotalValue = totalValue;
		}
			
			
		
	}
}
