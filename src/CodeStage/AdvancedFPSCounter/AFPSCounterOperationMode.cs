namespace CodeStage.AdvancedFPSCounter
{
	/// <summary>
	/// Enumerates operation mode of the AFPS Counter instance.
	/// </summary>
	public enum AFPSCounterOperationMode : byte
	{
		/// <summary>
		/// Counter is off.
		/// </summary>
		Disabled = 0,
		
		/// <summary>
		/// Re-implements native Unity's behavior when counter is being located on the custom user scene.
		/// </summary>
		Background = 1,
		
		/// <summary>
		/// Counter works as usual.
		/// </summary>
		Normal = 2
	}
}
