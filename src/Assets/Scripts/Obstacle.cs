/*
 * Handles an obstacle once it falls behind the character on z, guarded by a flag so this runs
 * once. Its child sprites then go to sorting order 3 and its sphere or else box collider is
 * disabled. Pool speed rises by 0.02, gameplay music pitch rises by about 0.00067, and points are
 * added.
 */
using UnityEngine;


public class Obstacle : MonoBehaviour {

	public int currentKindID;
	public bool isPointsAdded;



	void Start () {
	
		

	}

	void Update () {

		CheckDistanceForPoints ();

	}

	void CheckDistanceForPoints() {

		if(!isPointsAdded) {

			if(gameObject.transform.position.z - GeneralManager.instance.character.gameObject.transform.position.z < 0) {

				isPointsAdded = true;

				ChangeObstacleSpriteSortingOrder(3);
                    
					if(gameObject.GetComponent<SphereCollider>()) {

						gameObject.GetComponent<SphereCollider>().enabled = false ;

					} else if(gameObject.GetComponent<BoxCollider>()) {

						gameObject.GetComponent<BoxCollider>().enabled = false ;

					}

				PoolManager.instance.AddSpeed(0.02f);
                // Starting from pitch 1, about 300 passed obstacles reach the 1.2 cap in SetPitch,
                // since 0.2 / 0.00066666666 is about 300.
                AudioManager.instance.AddPitch(AudioManager.instance.gameplayBGM, 0.00066666666f);
                    
                    
				GeneralManager.instance.AddPoints(GeneralManager.instance.pointsAddedForOtherObstacles);

			}

		}

	}

	void ChangeObstacleSpriteSortingOrder(int id) {
            
            for(int x = 0; x < gameObject.transform.childCount; x++) {
                    
				gameObject.transform.GetChild(x).gameObject.GetComponent<SpriteRenderer>().sortingOrder = id;

            }

	}

}
