/*
 * Marks a bonus pickup as passed once it falls behind the character on the z axis. It then draws
 * its child sprites at sorting order 3 and disables its sphere or box collider, so it can no
 * longer trigger the character; unlike Obstacle, passing a bonus adds no points or speed.
 */
using UnityEngine;


public class Bonus : MonoBehaviour {

	public bool isPointsAdded;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		CheckDistance();

	}

	void CheckDistance() {

		// The flag makes the pass handling run only once per bonus.
		if(!isPointsAdded) {

			if(gameObject.transform.position.z - GeneralManager.instance.character.gameObject.transform.position.z < 0) {

				isPointsAdded = true;

				ChangeObstacleSpriteSortingOrder(3);

                if(gameObject.GetComponent<SphereCollider>()) {

                    gameObject.GetComponent<SphereCollider>().enabled = false;

                } else if(gameObject.GetComponent<BoxCollider>()) {

                    gameObject.GetComponent<BoxCollider>().enabled = false;

                }

            }

		}

	}

	void ChangeObstacleSpriteSortingOrder(int id) {

		for(int x = 0; x < gameObject.transform.childCount; x++) {

			gameObject.transform.GetChild(x).gameObject.GetComponent<SpriteRenderer>().sortingOrder = id;

		}

	}

}
