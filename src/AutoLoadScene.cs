/*
 * Calls LoadScene for the scene named in level from LateUpdate.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class AutoLoadScene : MonoBehaviour
{
    public string level = "Selection";

    private void LateUpdate()
    {
        SceneManager.LoadScene(level);
    }
}
