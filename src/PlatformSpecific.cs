/*
 * Turns its game object on or off once at Start, by the running platform and the three inspector
 * flags. Desktop players and the Windows and macOS editors use the PC flag, and any platform not
 * listed, such as the Linux editor, leaves the object as it is.
 */
using UnityEngine;

public class PlatformSpecific : MonoBehaviour
{
    public bool enableOnAndroid = true;
    public bool enableOnIOS = true;
    public bool enableOnPC = true;

    void Start()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.LinuxPlayer:
                gameObject.SetActive(enableOnPC);
                break;
            case RuntimePlatform.Android:
                gameObject.SetActive(enableOnAndroid);
                break;
            case RuntimePlatform.IPhonePlayer:
                gameObject.SetActive(enableOnIOS);
                break;
        }
    }
}
