/*
 * Lane controller for a 2D setup: horizontal swipes move the pool parent, not the character, by
 * three units per lane step. It keeps the same three-lane range and isMoving lock as Character,
 * but has no keyboard, jump or collision handling, and checks only Time.timeScale.
 */
using UnityEngine;
using Holoville.HOTween;


public class Character2D : MonoBehaviour {

	public int currentLaneID = 2;

	public bool isMoving;

	public Vector3 startTouchPoint;

	// Use this for initialization
	void Start () {
	
			
	}
	
	// Update is called once per frame
	void Update () {

        if(Input.GetMouseButtonDown(0))
        {
            
                print("Mouse Down");
                startTouchPoint = Input.mousePosition;
        }

        if(Input.GetMouseButtonUp(0))
        {
                print("Mouse Up");

                // There is no vertical-travel test here: any drag of more than a sixteenth of the
                // screen width to the right calls CharacterMove(1).
                if (Input.mousePosition.x - startTouchPoint.x > Screen.width / 16f && Input.mousePosition.x - startTouchPoint.x != 0)
                {

                    CharacterMove (1);

                }
                else if (Input.mousePosition.x - startTouchPoint.x < -Screen.width / 16f && Input.mousePosition.x - startTouchPoint.x != 0)
                {

                    CharacterMove (2);
                }
        }

	}
	
	public void CharacterMove(int id) {
		
		if(Time.timeScale == 0) {
			
			return;
			
		}
		
		if(isMoving) {
			
			return;
			
		}
		
		
		
		isMoving = true;
		
		if(id == 1) {
			
			if(currentLaneID == 1 || currentLaneID == 2) {
				
				currentLaneID++;
				
                // The world moves opposite to the lane step: going from lane 2 to 3 shifts
                // poolsParent by -3 on x.
                Move(-3);
				
				
			} else {
				
				OnCharacterMoveComplete();
				
			}
			
		} else if(id == 2) {
			
			if(currentLaneID == 2 || currentLaneID == 3) {
				
				currentLaneID--;
				
                Move(3);
				
			} else {
				
				OnCharacterMoveComplete();
				
			}
			
		}
		
	}
    
	public void Move(float distance) {
		
        HOTween.To (PoolManager.instance.poolsParent.transform, 0.1f, new TweenParms ()
		            .Prop ("position",  new Vector3 (distance, 0, 0), true)
		            .Ease (EaseType.EaseOutQuad)
		            .Delay (0)
		            .OnComplete (OnCharacterMoveComplete));
		
	}
	
	public void OnCharacterMoveComplete() {
		
		isMoving = false;
		
	}
	
}
