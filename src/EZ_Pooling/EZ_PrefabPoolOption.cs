using UnityEngine;

namespace EZ_Pooling
{
	/// <summary>
	/// Settings for one pooled prefab, serialized so Unity saves them with the scene and shows them
	/// in the inspector. The field initializers only seed new entries, and saved values replace
	/// them on load. Nothing in this class checks that counts and delays are positive or that
	/// instancesToPreload fits within hardLimit.
	/// </summary>
	[System.Serializable]
	public class EZ_PrefabPoolOption
	{
		#region VARIABLES
		
		///<summary> The Transform component of the prefab that will be pooled. </summary>
		public Transform prefabTransform;
		
		///<summary>
		/// Logs the spawn, despawn, pool expansion operations.
		/// Useful for debugging purposes. 
		/// </summary>
		public bool showDebugLog;
		
		
		///<summary> 
		/// Can the pool grow by creating instances after the initial amount specified by "instancesToPreload" is reached?
		/// </summary>
		public bool poolCanGrow;
		
		
		///<summary> 
		/// Is culling despawned instances enabled. 
		/// Used in conjunction with "cullAbove", "cullDelay", "cullAmount".
		/// </summary>
		public bool cullDespawned;
		
		
		///<summary> 
		/// Is the maximum instance count defined by the "hardLimit" field enabled.
		/// </summary>
		public bool enableHardLimit;
		
		///<summary> 
		/// Is recycling despawned instances enabled.
		/// </summary>
		public bool recycle;
		
		///<summary> How many instances should be preloaded when this pool is first created. Default - 1</summary>
		public int instancesToPreload = 1;


		///<summary>
		/// Useful for inspector usage, not used during gameplay
		/// </summary>
		public bool isPoolExpanded = true;
		
		/// <summary>
		/// The count of despawned instances above which culling should start. 
		/// </summary>
		public int cullAbove = 10;
		
		
		/// <summary>
		/// Delay between successive culling start.
		/// </summary>
		public float cullDelay = 2f;
		
		/// <summary>
		/// How many instances to destroy when culling starts.
		/// </summary>
		public int cullAmount = 1;
		
		///<summary> 
		/// Maximum instances allowed to be spawned.
		/// </summary>
		public int hardLimit = 10;
		
		#endregion
	}
  
}
