/*
 * Switches the view between space and the galaxy map by enabling one set of camera, canvas and
 * camera controls and disabling the other. Each switch raises StateChanged. Only the space view
 * runs a coroutine that plays a random ambient clip every 10 to 20 seconds. Entering teleport mode
 * moves to the map, and a finished jump returns to space. Awake subscribes to both game events and
 * starts in space.
 */
using System;
using System.Collections;
using QuestPlayer;
using UnityEngine;
using UnityEngine.EventSystems;

public class SpaceMapSwitchController : MonoBehaviour
{
	public enum State
	{
		Space,
		Map
	}

	public GalaxyRenderer galaxyRenderer;

	public Camera spaceCamera;

	public Camera spaceBackgroundCamera;

	public Canvas spaceCanvas;

	public CameraOrbit spaceCameraOrbit;

	public Camera mapCamera;

	public Canvas mapCanvas;

	public CameraControl mapCameraControl;

	public AudioClip[] spaceSounds;

	public State state;

	private Game game;

	public event Action<State> StateChanged;

	public void Awake()
	{
		game = Singleton<GameController>.Instance.Game;
		game.TeleportModeChanged += OnTeleportModeChanged;
		game.JumpFinished += OnJumpFinished;
		SwitchToSpace();
	}

	public void OnDestroy()
	{
		game.TeleportModeChanged -= OnTeleportModeChanged;
		game.JumpFinished -= OnJumpFinished;
	}

	/// <summary>
	/// Turning teleport mode off only resets the renderer's state; the view stays where it is.
	/// </summary>
	private void OnTeleportModeChanged(bool teleportMode)
	{
		if (teleportMode)
		{
			galaxyRenderer.SetState(GalaxyRenderer.State.Teleport);
			SwitchToMap();
		}
		else
		{
			galaxyRenderer.SetState(GalaxyRenderer.State.Jump);
		}
	}

	private void OnJumpFinished()
	{
		SwitchToSpace();
	}

	public void SwitchToSpace()
	{
		// Entering space always clears teleport mode and resets the renderer to the jump state.
		game.SetTeleportMode(false);
		galaxyRenderer.SetState(GalaxyRenderer.State.Jump);
		mapCamera.enabled = false;
		mapCanvas.enabled = false;
		mapCameraControl.enabled = false;
		spaceCamera.enabled = true;
		spaceBackgroundCamera.enabled = true;
		spaceCanvas.enabled = true;
		spaceCameraOrbit.enabled = true;
		state = State.Space;
		if (this.StateChanged != null)
		{
			this.StateChanged(state);
		}
		// Stopping first keeps only one sound loop running when SwitchToSpace is called
		// repeatedly.
		StopAllCoroutines();
		StartCoroutine(PlayRandomSpaceSounds());
	}

	private IEnumerator PlayRandomSpaceSounds() {
		while (true) {
			yield return new WaitForSeconds(UnityEngine.Random.Range(10f, 20f));
			Singleton<SoundManager>.Instance.PlayOneShot(spaceSounds.PickRandomItem());
		}
	}

	/// <summary>
	/// The renderer is set to ShowMap only when jumpButtonBlocked is true; otherwise its current
	/// state, such as Teleport, is kept.
	/// </summary>
	public void SwitchToMap(bool jumpButtonBlocked = false)
	{
		if (jumpButtonBlocked)
		{
			galaxyRenderer.SetState(GalaxyRenderer.State.ShowMap);
		}
		spaceCamera.enabled = false;
		spaceBackgroundCamera.enabled = false;
		spaceCanvas.enabled = false;
		spaceCameraOrbit.enabled = false;
		mapCamera.enabled = true;
		mapCanvas.enabled = true;
		mapCameraControl.enabled = true;
		state = State.Map;
		if (this.StateChanged != null)
		{
			this.StateChanged(state);
		}
		// Leaving space stops the ambient sound loop.
		StopAllCoroutines();
	}

	public State GetState()
	{
		return state;
	}
}
