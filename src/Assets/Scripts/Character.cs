/*
 * Drives the player character in the lane view: it reads swipes and keys, shifts between three
 * lanes with short tweens, jumps, and resolves collisions. Input only counts while
 * PoolManager.instance.speed and Time.timeScale are above zero, and isMoving blocks a new move
 * until the tween or jump ends through OnCharacterMoveComplete. The character shows one of three
 * child models chosen by currentKindID; touching an obstacle of the same kind scores and picks a
 * new kind, while any other obstacle ends the run.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;
using System.Collections;


public class Character : MonoBehaviour {

	public int currentKindID;
	/// <summary>
	/// Lanes are numbered 1 to 3, starting in the middle; CharacterMove keeps the value in that
	/// range.
	/// </summary>
	public int currentLaneID = 2;

	public bool isMoving;
    public bool is2D;

    public Vector3 startTouchPoint;

	// Use this for initialization
	void Start () {
	
		DecideCharacterKind();

	}
	
	// Update is called once per frame
	void Update () {

        if (Input.GetMouseButtonDown(0))
        {
            if (PoolManager.instance.speed > 0 && Time.timeScale > 0)
            {
                print("Mouse Down");
                startTouchPoint = Input.mousePosition;
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (PoolManager.instance.speed > 0 && Time.timeScale > 0)
            {
                print("Mouse Up");

                // A sideways swipe needs horizontal travel over a sixteenth of the screen width
                // and larger than the vertical travel; on a 1080-pixel-wide screen, a 100 pixel
                // right drag with 30 pixels of vertical travel calls CharacterMove(1).
                if (Input.mousePosition.x - startTouchPoint.x > Screen.width / 16f && Input.mousePosition.x - startTouchPoint.x != 0 && (Mathf.Abs(Input.mousePosition.y - startTouchPoint.y) < Mathf.Abs(Input.mousePosition.x - startTouchPoint.x)))
                {

                    CharacterMove(1);

                }
                else if (Input.mousePosition.x - startTouchPoint.x < -Screen.width / 16f && Input.mousePosition.x - startTouchPoint.x != 0 && (Mathf.Abs(Input.mousePosition.y - startTouchPoint.y) < Mathf.Abs(Input.mousePosition.x - startTouchPoint.x)))
                {

                    CharacterMove(2);

                }
                else if (Input.mousePosition.y - startTouchPoint.y > Screen.width / 16f && Input.mousePosition.y - startTouchPoint.y != 0 && (Mathf.Abs(Input.mousePosition.y - startTouchPoint.y) >= Mathf.Abs(Input.mousePosition.x - startTouchPoint.x)))
                {

                    // Upward swipes also use the width-based threshold, and they win ties with
                    // horizontal travel.
                    CharacterMove(5);

                }
            }
        }



        //KEYBOARD
		if(Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)) {
            if (PoolManager.instance.speed > 0 && Time.timeScale > 0)
            {
                CharacterMove(2);
            }

        } else if(Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {
            if (PoolManager.instance.speed > 0 && Time.timeScale > 0)
            {
                CharacterMove(1);

            }

        } else if(Input.GetKeyDown(KeyCode.Space) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.W)) {
            if (PoolManager.instance.speed > 0 && Time.timeScale > 0)
            {
                CharacterMove(5);

            }

        }

	}

	public void DecideCharacterKind() {

		// Random.Range with int bounds excludes the upper bound, so kinds are 2, 3 or 4, and the
		// loop forces a kind different from the current one.
		int randomInt = Random.Range(2, 5);

		while(randomInt == currentKindID) {

			randomInt = Random.Range(2, 5);

		}

		currentKindID = randomInt;
		
		for(int x = 0; x < gameObject.transform.childCount; x++) {
		
			gameObject.transform.GetChild(x).gameObject.SetActive(false);

		}

		// Kind 2 to 4 maps to child index 1 to 3; every child is deactivated first so only the
		// chosen model shows.
		gameObject.transform.GetChild(currentKindID - 1).gameObject.SetActive(true);

		
		// Once poolCounter reaches 2, the bins in the first pool under poolsParent are deactivated
		// each time a kind is chosen.
		if(PoolManager.instance.poolCounter + 1 > 2) {

			PoolManager.instance.DeactivateBinsInPool(PoolManager.instance.poolsParent.transform.GetChild(0).gameObject);

		}

	}
	
	public void CharacterMove(int id) {
		
		if(Time.timeScale == 0) {
			
			return;
			
		}
		
		if(isMoving) {
			
			return;
			
		}
		
		
		
		// Set before the lane check, so the out-of-range branches must call
		// OnCharacterMoveComplete or the character would stay locked.
		isMoving = true;
		
		if(id == 1) {
			
			// Direction 1 moves toward lane 3 with a negative x tween: from lane 2 it goes to 3
			// and shifts x by -1, while at lane 3 it does nothing.
			if(currentLaneID == 1 || currentLaneID == 2) {
				
				currentLaneID++;
				
				Move(-1f);

				
			} else {
				
				OnCharacterMoveComplete();
				
			}
			
		} else if(id == 2) {
			
			if(currentLaneID == 2 || currentLaneID == 3) {
				
				currentLaneID--;
				
				Move(1f);
				
			} else {
				
				OnCharacterMoveComplete();
				
			}
			
		} else if(id == 5) {
			
			StartCoroutine (Jump ());
			
		}
		
	}

	public IEnumerator Jump() {

		AudioManager.instance.PlaySound(AudioManager.instance.changeLaneSFX);

		// The collider is raised by one unit while the 2D sprite is lifted to a per-kind height
		// and plays its Jump animation.
		gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);

		if(currentKindID == 2) {

			gameObject.transform.GetChild(currentKindID - 1).gameObject.transform.FindChild("2D").gameObject.transform.localPosition = new Vector3(0, 5.69f, 0);

		} else if(currentKindID == 3) {

			gameObject.transform.GetChild(currentKindID - 1).gameObject.transform.FindChild("2D").gameObject.transform.localPosition = new Vector3(0, 6.65f, 0);

		} else if(currentKindID == 4) {

			gameObject.transform.GetChild(currentKindID - 1).gameObject.transform.FindChild("2D").gameObject.transform.localPosition = new Vector3(0, 5.08f, 0);

		}

		gameObject.transform.GetChild(currentKindID - 1).gameObject.transform.FindChild("2D").gameObject.GetComponent<Animator>().Play("Jump");

		// WaitForSeconds follows Time.timeScale, so a pause stretches the jump and isMoving stays
		// set until it resumes.
		yield return new WaitForSeconds(0.5f);

		gameObject.GetComponent<BoxCollider>().center = new Vector3(0, 0, 0);

		if(currentKindID == 2) {
		
			gameObject.transform.GetChild(currentKindID - 1).gameObject.transform.FindChild("2D").gameObject.transform.localPosition = new Vector3(0, 3.62f, 0);

		} else {

			gameObject.transform.GetChild(currentKindID - 1).gameObject.transform.FindChild("2D").gameObject.transform.localPosition = new Vector3(0, 3.01f, 0);

		}

        OnCharacterMoveComplete();

    }

    public void Move(float distance) {

        AudioManager.instance.PlaySound(AudioManager.instance.changeLaneSFX);

        if(!is2D) {
        
            // Prop with true tweens relative to the current position over 0.1 seconds; the
            // completion callback clears isMoving.
            HOTween.To(gameObject.transform, 0.1f, new TweenParms().Prop ("position",  new Vector3 (distance, 0, 0), true).Ease (EaseType.EaseOutQuad).Delay (0).OnComplete (OnCharacterMoveComplete));

        } else {

            // In 2D mode the character and the main camera move together by the negated distance,
            // and only the camera tween clears isMoving.
            HOTween.To(gameObject.transform, 0.1f, new TweenParms().Prop ("position",  new Vector3 (-distance, 0, 0), true).Ease (EaseType.EaseOutQuad).Delay (0));
            HOTween.To(Camera.main.transform, 0.1f, new TweenParms().Prop ("position",  new Vector3 (-distance, 0, 0), true).Ease (EaseType.EaseOutQuad).Delay (0).OnComplete (OnCharacterMoveComplete));

        }

	}

	public void OnCharacterMoveComplete() {

		isMoving = false;

	}

	public void ResetCharacterPosition() {

        // Resetting the touch start to the current pointer position means a swipe measured after
        // the reset starts from where the pointer is now.
        startTouchPoint = Input.mousePosition;
        currentLaneID = 2;

		gameObject.transform.position = new Vector3 (0, gameObject.transform.position.y, gameObject.transform.position.z);

	}

	public void OnTriggerEnter(Collider coll) {

		Debug.Log("Collide with: " + coll.gameObject.name);

		if(coll.gameObject.tag == "Bonus") {
		
			coll.gameObject.SetActive(false);
			AudioManager.instance.PlaySound(AudioManager.instance.bonusSFX);
			GeneralManager.instance.AddPoints(GeneralManager.instance.pointsAddedForBonuses);
				
		} else if(coll.gameObject.GetComponent<Obstacle>().currentKindID == currentKindID) {

			GeneralManager.instance.AddPoints(GeneralManager.instance.pointsAddedForCorrectBin);
			AudioManager.instance.PlaySound(AudioManager.instance.hitCorrectBinSFX);
			UIManager.instance.ShowCorrectBinScreen(currentKindID - 1);
			DecideCharacterKind();

        } else {

			// Game over: the pools stop, the score is saved as the highscore if it beats the
			// stored one, and the lose screen opens.
			PoolManager.instance.StopPoolsParentMovement();
			AudioManager.instance.PlaySound(AudioManager.instance.hitObstacleSFX);
			AudioManager.instance.PlayMusic(AudioManager.instance.gameoverBGM);
			GeneralManager.instance.HighscoreCheck(GeneralManager.instance.points);
			UIManager.instance.ShowLoseScreen();

        }

    }

}
