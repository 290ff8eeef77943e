/*
 * Runs an endless track made of prefab segments ("pools") parented under one object that slides
 * toward negative z each frame. Two segments are spawned at start; whenever the first child passes
 * z = -38 it is destroyed and a new segment is added 36 units past the last one. The choice of
 * prefab widens as poolCounter grows. Each new segment shows one random obstacle among three bins.
 * AddSpeed speeds up the whole game through Time.timeScale.
 */
using UnityEngine;
using Holoville.HOTween;


public class PoolManager : MonoBehaviour 
{

	public GameObject poolsParent;
	public GameObject[] pools;
	public string[] tags;
	/// <summary>
	/// Set in Awake so other scripts can reach the manager before their Start runs.
	/// </summary>
	public static PoolManager instance;
	public float speed = 0; 
	float startSpeed;
	/// <summary>
	/// Speed used only to derive Time.timeScale; speed itself stays fixed.
	/// </summary>
	public float pseudoSpeed = 0;
	public int poolCounter = 0;
	
	#region setup methods
	void Awake()
	{
		instance = this;
	}
	void Start () 
	{
		startSpeed = speed;
		pseudoSpeed = speed;
		GeneratePoolsAtTheBeginning ();
	}

	void Update () 
	{
		MovePoolsParent ();
		CheckFirstPool ();
	}
	
	#endregion
	
	#region generation methods
	#region pseudo RNG
	public void GeneratePoolsAtTheBeginning()
	{
		for (int x = 0; x < 2; x++)
		{
			GeneratePool();
		}
	}

	void GeneratePool()
	{
		int random = 0;
		// Integer Random.Range excludes its upper bound, so the first six pools use prefabs 0–3,
		// then 0–5, then 0–7, then all; a time scale of 1.7 or more keeps the first four.
		if(poolCounter <= 5 || Time.timeScale >= 1.7f)
		{
			random = Random.Range(0,4);
		}
		else if(poolCounter <= 10)
		{
			random = Random.Range(0,6);
		}
		else if (poolCounter <= 15)
		{
			random = Random.Range(0,8);
		}
		else 
			random = Random.Range(0,pools.Length);
		GameObject newPool = Instantiate(pools[random]);
		if(poolsParent.transform.childCount > 0)
		{
			// Places the new segment 36 units along z past the current last child.
			newPool.transform.position = new Vector3 (poolsParent.transform.GetChild (poolsParent.transform.childCount - 1).gameObject.transform.position.x,poolsParent.transform.GetChild (poolsParent.transform.childCount - 1).gameObject.transform.position.y,poolsParent.transform.GetChild (poolsParent.transform.childCount - 1).gameObject.transform.position.z+36);
		}
		else
			newPool.transform.position = new Vector3 (0, 0, 0);
		newPool.transform.parent = poolsParent.transform;
		newPool.transform.localScale = poolsParent.transform.GetChild (poolsParent.transform.childCount - 1).gameObject.transform.localScale;
		newPool.name = "Pool"+(random+1);
		GenerateBinForPool(newPool);
		newPool.SetActive (true);
		poolCounter++;
		return;
	}
	#endregion

	public void GenerateBinForPool(GameObject newPool)
	{
		for (int cyc1 = 0; cyc1 < 1; cyc1++)
		{
			// One of the three bins, counted from the end of "Obstacles", stays visible.
			int activeBinIndex = Random.Range (0, 3);
			for(int cyc2 = 0; cyc2 < 3; cyc2++)
			{
				// Values 1–3 pick the visual child and the tag, so tags needs at least four
				// entries.
				int kindRandom = Random.Range(1,4); 
				GameObject bin = newPool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.GetChild(newPool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.childCount - (cyc2+1)).gameObject;
				if(cyc2!=activeBinIndex)
				{
					bin.SetActive(false);
				}
				else
				{
					bin.GetComponent<BoxCollider>().enabled = true;
					bin.GetComponent<Obstacle>().currentKindID = kindRandom+1;
					bin.transform.GetChild(kindRandom).gameObject.SetActive (true);
					bin.transform.FindChild("Shadow").gameObject.SetActive (true);
					bin.tag = tags[kindRandom];
				}
			}
		}
	
	}

	public void DeactivateBinsInPool(GameObject pool)
	{
		for (int cyc1 = 0; cyc1 < 1; cyc1++)
		{
			for(int cyc2 = 0; cyc2 < 3; cyc2++)
			{
				GameObject bin = pool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.GetChild(pool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.childCount - (cyc2+1)).gameObject;
				GameObject shadow = bin.transform.FindChild("Shadow").gameObject;
				bin.SetActive(false);
				shadow.SetActive(false);
			}
		}
		
	}
	#endregion
	
	#region move methods
	void CheckFirstPool()
	{
		// Spawning here keeps the segment count steady as each one is removed.
		if (poolsParent.transform.GetChild (0).gameObject.transform.position.z < -38)
		{
			Destroy(poolsParent.transform.GetChild (0).gameObject);
			GeneratePool();
		}
	}
	void MovePoolsParent()
	{
		poolsParent.transform.position -= new Vector3(0,0,speed*Time.deltaTime);
	}
	#endregion
	
	
	
	#region control methods
	public void StopPoolsParentMovement()
	{
		speed = 0;
	}
	public void DestroyAllGameObjectsInPoolsParent()
	{
		// Unparenting moves the next segment to index 0, so each pass handles a new one.
		for(int cyc = 0; cyc < 2; cyc++)
		{
			poolsParent.transform.GetChild(0).transform.position += new Vector3 (1000,0,0);
			poolsParent.transform.GetChild(0).gameObject.SetActive(false);
			poolsParent.transform.GetChild(0).transform.parent = null;
		}
	}

	public void AddSpeed(float addedSpeed)
	{
		if(pseudoSpeed + addedSpeed < 7.4f)
		{
			pseudoSpeed +=  addedSpeed;
		}
		else
		{
			pseudoSpeed = 7.4f;
		}

		// For example, startSpeed 3.7 with pseudoSpeed capped at 7.4 gives a time scale of 2,
		// which doubles deltaTime and so the movement.
		Time.timeScale = pseudoSpeed / startSpeed;
	}
	
	public void ResetPoolSpeed()
	{
		this.speed = startSpeed;
		pseudoSpeed = startSpeed;
	}
	#endregion
}
