/*
 * Points an arrow at a target transform and shows it, with its text, while the character is
 * farther than minDistance from that target. SetArrowTarget switches it on and DisableAllArrows
 * switches it off, while Update re-checks the distance each frame and drops the target once the
 * character is close enough.
 */
using UnityEngine;

public class CharacterArrow : MonoBehaviour {

    public GameObject arrowObj;
    public GameObject arrowTxt;
    public float minDistance = 15f;
    [HeaderAttribute("Readonly")]
    public Transform arrowTarget;    
    public bool showingArrow;
    private Vector3 targetPos;
	
	// Update is called once per frame
	void Update () {
        // The text takes its visibility before the distance check and the arrow after it, so on
        // the frame the target is reached the text stays on one frame longer than the arrow.
        arrowTxt.SetActive(showingArrow);
        if (showingArrow)
        {
            CheckArrowDistanceToTarget();
            // The aim point sits at the character's own height and is lowered by 3 units, so the
            // arrow tilts down toward the ground.
            arrowObj.transform.LookAt(targetPos - Vector3.up*3f);
        }
        arrowObj.SetActive(showingArrow);
    }

    public void DisableAllArrows()
    {
        arrowTarget = null;
        showingArrow = false;
    }

    public void SetArrowTarget(Transform target)
    {
        arrowTarget = target;
        showingArrow = true;
        Debug.Log("SetArrowTarget to " + target.gameObject.name);
    }

    void CheckArrowDistanceToTarget()
    {
        if (arrowTarget == null)
            return;

        targetPos = new Vector3(arrowTarget.position.x, transform.position.y, arrowTarget.position.z);
        // The distance uses the target's real height, not the flattened targetPos used for aiming.
        if (Vector3.Distance(arrowTarget.position, transform.position) > minDistance)
        {
            showingArrow = true;
        }
        else
        {
            showingArrow = false;
            arrowTarget = null;
        }
    }
}
