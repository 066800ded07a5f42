/*
 * A food pickup: when an object named Dolphin enters its trigger, it destroys itself and adds 20
 * health to the dolphin.
 */
using UnityEngine;
using Assets.Scripts.Statistics;

public class Nomable : MonoBehaviour {

    void Start () { 
	}
	
	void Update () {
	    
	}

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "Dolphin"){
            // Destroy takes effect after the current frame, so the lines below still run.
            Destroy(gameObject);
            Debug.Log("NOM!");
            var scoreManager = other.gameObject.GetComponent<DolphinStatisticsManager>();
		scoreManager.Health.Increase(20);
        }
    }
}
