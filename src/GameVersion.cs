/*
 * Shows "version " plus the application version in a label at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameVersion : MonoBehaviour
{
    public Text versionTxt;

    private void Start()
    {
        versionTxt.text = "version " + Application.version;
    }
}
