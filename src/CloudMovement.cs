/*
 * Moves three arrays of cloud objects every frame, with each group going along its own mix of
 * local forward and right. The shared speed changes sign every 300 seconds, so all groups reverse.
 */
using UnityEngine;

public class CloudMovement : MonoBehaviour {

    public float speed = 1;
    public GameObject[] cloudGroup1;
    public GameObject[] cloudGroup2;
    public GameObject[] cloudGroup3;
    private float resetTimer;

    // Update is called once per frame
    void Update () {
        for (int i = 0; i < cloudGroup1.Length; i++) {
            cloudGroup1 [i].transform.Translate (Vector3.forward * speed * Time.deltaTime);
        }
        for (int i = 0; i < cloudGroup2.Length; i++) {
            // Group 2 moves forward at half speed and right at full speed, and group 3 the other
            // way round, so the groups drift apart.
            cloudGroup2 [i].transform.Translate (Vector3.forward * speed * Time.deltaTime * 0.5f + Vector3.right * speed * Time.deltaTime);
        }
        for (int i = 0; i < cloudGroup3.Length; i++) {
            cloudGroup3 [i].transform.Translate (Vector3.forward * Time.deltaTime * speed + Vector3.right * 0.5f * speed * Time.deltaTime);
        }
        resetTimer += Time.deltaTime;
        // Accumulated frame time past 300 seconds resets the timer and negates speed.
        if(resetTimer > 300)
        {
            resetTimer = 0;
            speed *= -1;
        }
    }
}
