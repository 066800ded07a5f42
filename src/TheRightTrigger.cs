/*
 * Trigger zone for a puzzle. When PuzzlePlayCube enters, the Pillar is marked Activeble and the
 * cube Success. When it leaves, they revert to None and Activeble. Both objects are found by name
 * and must carry a Sonarable component.
 */
using UnityEngine;

public class TheRightTrigger : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {
        // Both lookups run for any collider that enters, before the name check.
        GameObject pillar = GameObject.Find("Pillar");
        GameObject cube = GameObject.Find("PuzzlePlayCube");

        if (other.gameObject.name == "PuzzlePlayCube")
        {
            pillar.GetComponent<Sonarable>().Interest = Sonarable.ObjectInterest.Activeble;
            cube.GetComponent<Sonarable>().Interest = Sonarable.ObjectInterest.Success;
        }
    }

    void OnTriggerExit(Collider other)
    {
        GameObject pillar = GameObject.Find("Pillar");
        GameObject cube = GameObject.Find("PuzzlePlayCube");

        if (other.gameObject.name == "PuzzlePlayCube")
        {
            pillar.GetComponent<Sonarable>().Interest = Sonarable.ObjectInterest.None;
            cube.GetComponent<Sonarable>().Interest = Sonarable.ObjectInterest.Activeble;
        }
    }
}
