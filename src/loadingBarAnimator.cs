using UnityEngine;

public class loadingBarAnimator : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // 36 degrees per second scaled by deltaTime, so a full turn takes 10 s and it stops while
        // Time.timeScale is 0.
        transform.Rotate(0, 0, 36 * Time.deltaTime);
    }
}
