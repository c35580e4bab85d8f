using UnityEngine;

/// <summary>
/// Скрытие игровой ui-кнопки в зависимости от платформы
/// </summary>
public class PlatformDependentComponent : MonoBehaviour
{
	public bool availableIOS = false;
	public bool availableAndroid = false;
	public bool availablePC = false;

	/// <summary>
	/// Only availablePC is checked, so the other flags have no effect here.
	/// </summary>
	void Awake()
	{
		this.gameObject.SetActive(this.availablePC);
	}
}
