/*
 * Shows a round-result newspaper panel that only the player who opened it can close. SetNewsPaper
 * records the owning player id, and ShowNews fills the heading, area picture and prospector texts
 * from the win flag and area before it activates the panel. Submit presses from every Rewired
 * player arrive in OnUI_Submit. It ignores all but the owner's press while news is showing, then
 * hides the panel and raises OnClose with that player's id. HideNewsPaper closes the panel without
 * raising the event.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class Newspaper : MonoBehaviour
{
    public delegate void NewspaperAction( int p );
    /// <summary>
    /// Receives the id of the player whose submit press closed the panel.
    /// </summary>
    public static event NewspaperAction OnClose;

	public Sprite desertSprite;
	public Sprite mountainSprite;
	
	public Sprite playerLost;
	public Sprite playerWon;
	
	[Space(20)]
	public GameObject newspaperTemplate;
	public Text heading;
	public Text subHeading;
	public Text playerText;
	public Text playerCitation;
	public Text continueText;
	public Image areaImage;
	public Image playerImage;
	
	//Bools
	public bool aktiv;
	bool showingNews = false;
	/// <summary>
	/// Rewired player id that OnUI_Submit compares with data.playerId; it comes from the type
	/// argument of SetNewsPaper.
	/// </summary>
	int playerOwning;
	
    void Start()
    {
        newspaperTemplate.SetActive(false);
        
        // Every player is subscribed, so the owner filter in OnUI_Submit decides who may close the
        // panel; OnDestroy removes the same delegate.
        foreach( var p in ReInput.players.AllPlayers )
            p.AddInputEventDelegate( OnUI_Submit, UpdateLoopType.Update, RewiredConsts.Action.UISubmit );
    }

    void OnDestroy()
    {
        foreach( var p in ReInput.players.AllPlayers )
            p.RemoveInputEventDelegate( OnUI_Submit );
    }

	public void SetNewsPaper(bool win, int type, LevelAreaName n)
	{
		playerOwning = type;
		ShowNews(win, n);
	}
	
	void ShowNews(bool win, LevelAreaName n)
	{
	    
	    // Both listed areas set identical texts for each outcome; any other area leaves the
	    // heading texts from the previous showing.
	    switch( n )
	    {
	        case LevelAreaName.SierraMadre:
	            if( win )
	            {
    				heading.text = "You've won this round!";
    				subHeading.text = "Prospectors wander towards next area for a new chance.";
	            }
	            else
                {
    				heading.text = "You've lost this round!";
    				subHeading.text = "Prospectors wander towards next area for a new chance.";
	            }
	            break;
	        case LevelAreaName.GoldenGulch:
	            if( win )
	            {
    				heading.text = "You've won this round!";
    				subHeading.text = "Prospectors wander towards next area for a new chance.";
	            }
	            else
                {
    				heading.text = "You've lost this round!";
    				subHeading.text = "Prospectors wander towards next area for a new chance.";
	            }
	            break;
	    }
	    
	    
		// An area not listed here keeps the previous sprite.
		switch (n)
		{		    
			case LevelAreaName.SierraMadre:
			    areaImage.sprite = desertSprite;
			    break;
			case LevelAreaName.GoldenGulch:
			    areaImage.sprite = mountainSprite;
			    break;
		}
	    
		if( win )
		{
			playerImage.sprite = playerWon;
			playerText.text = "Prospector strikes it rich!";
			playerCitation.text = "No plans to stop!";
		}
		else
		{
			playerImage.sprite = playerLost;
			playerText.text = "Lack of ore stops prospector in tracks";
			playerCitation.text = "Not ready to hang my hat yet...";
		}
		
		newspaperTemplate.SetActive(true);
	    
		// Set after activation, so OnUI_Submit accepts the owner's press from now on.
		showingNews = true;
	}
	
	
	void OnUI_Submit( InputActionEventData data )
	{
	    if( data.GetButtonDown() && showingNews && data.playerId == playerOwning ) //we only listen in on the one who opened it
		{
		    showingNews = false;
		    
		    if( newspaperTemplate != null )
    			newspaperTemplate.SetActive(false);
    			
    	    if( OnClose != null )
    	        OnClose( data.playerId );
		}
	}
	
	public void HideNewsPaper()
	{
	    showingNews = false;
	    if( newspaperTemplate != null )
	        newspaperTemplate.SetActive( false );
	}
}
