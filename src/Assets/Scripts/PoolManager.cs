using UnityEngine;
using Holoville.HOTween;


public class PoolManager : MonoBehaviour 
{

	public GameObject poolsParent;
	public GameObject[] pools;
	public string[] tags;
	public static PoolManager instance;
	public float speed = 0; 
	float startSpeed;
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
		GameObject temp = Instantiate(pools[random]);
		if(poolsParent.transform.childCount > 0)
		{
			temp.transform.position = new Vector3 (((poolsParent.transform.GetChild (poolsParent.transform.childCount - 1)).gameObject).transform.position.x,((poolsParent.transform.GetChild (poolsParent.transform.childCount - 1)).gameObject).transform.position.y,((poolsParent.transform.GetChild (poolsParent.transform.childCount - 1)).gameObject).transform.position.z+36);
		}
		else
			temp.transform.position = new Vector3 (0, 0, 0);
		temp.transform.parent = poolsParent.transform;
		temp.transform.localScale = ((poolsParent.transform.GetChild (poolsParent.transform.childCount - 1)).gameObject).transform.localScale;
		temp.name = "Pool"+(random+1);
		GenerateBinForPool(temp);
		temp.SetActive (true);
		poolCounter++;
		return;
	}
	#endregion

	public void GenerateBinForPool(GameObject newPool)
	{
		for (int cyc1 = 0; cyc1 < 1; cyc1++)
		{
			int activeBinIndex = Random.Range (0, 3);
			for(int cyc2 = 0; cyc2 < 3; cyc2++)
			{
				int kindRandom = -1;
				kindRandom = Random.Range(1,4); 
				GameObject temp = (newPool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.GetChild(newPool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.childCount - (cyc2+1))).gameObject;
				if(cyc2!=activeBinIndex)
				{
					temp.SetActive(false);
				}
				else
				{
					temp.GetComponent<BoxCollider>().enabled = true;
					temp.GetComponent<Obstacle>().currentKindID = kindRandom+1;
					temp.transform.GetChild(kindRandom).gameObject.SetActive (true);
					(temp.transform.FindChild("Shadow")).gameObject.SetActive (true);
					temp.tag = tags[kindRandom];
				}
			}
		}
	
	}

	public void DeactivateBinsInPool(GameObject newPool)
	{
		for (int cyc1 = 0; cyc1 < 1; cyc1++)
		{
			for(int cyc2 = 0; cyc2 < 3; cyc2++)
			{
				GameObject temp = (newPool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.GetChild(newPool.transform.GetChild(cyc1).gameObject.transform.FindChild("Obstacles").gameObject.transform.childCount - (cyc2+1))).gameObject;
				GameObject temp3 = (temp.transform.FindChild("Shadow")).gameObject;
				temp.SetActive(false);
				temp3.SetActive(false);
			}
		}
		
	}
	#endregion
	
	#region move methods
	void CheckFirstPool()
	{
		if (((poolsParent.transform.GetChild (0)).gameObject).transform.position.z < -38)
		{
			Destroy(((poolsParent.transform.GetChild (0)).gameObject));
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
		for(int cyc = 0; cyc < 2; cyc++)
		{
			poolsParent.transform.GetChild(0).transform.position += new Vector3 (1000,0,0);
			(poolsParent.transform.GetChild(0)).gameObject.SetActive(false);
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

		Time.timeScale = pseudoSpeed / startSpeed;
	}
	
	public void ResetPoolSpeed()
	{
		this.speed = startSpeed;
		pseudoSpeed = startSpeed;
	}
	#endregion
}
