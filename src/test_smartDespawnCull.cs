/*
 * Test script that spawns the prefab through EZ_PoolManager, one every 0.8 seconds and twenty at
 * once from an on-screen button.
 */
using UnityEngine;
using EZ_Pooling;

public class test_smartDespawnCull : MonoBehaviour
{
	public Transform prefab;

	// Use this for initialization
	void Start()
	{
		// Calls Auto at once, then every 0.8 seconds.
		InvokeRepeating("Auto",0f,0.8f);
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(10f,70f,200f,30f),"Spawn 20 Prefabs"))
		{
			for(int cnt = 0; cnt<20; cnt ++)
			{
				// Positions fall within a sphere of radius 4 around the origin.
				EZ_PoolManager.Spawn(prefab,Random.insideUnitSphere*4,Random.rotation);
			}
		}
	}

	void Auto()
	{
		{
			// Positions fall within the unit sphere.
			EZ_PoolManager.Spawn(prefab,Random.insideUnitSphere,Random.rotation);
		}
	}
}
