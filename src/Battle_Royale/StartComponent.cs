/*
 * Switches a pair of images so that either the "off" or the "on" image is active and the other is
 * hidden; ID is a serialized number that callers can read.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle_Royale {
public class StartComponent : MonoBehaviour
{
    [SerializeField]
    private Image off;

    [SerializeField]
    private Image on;

    [SerializeField]
    public int ID;

    public void SwitchOff()
    {
        this.off.gameObject.SetActive(true);
        this.on.gameObject.SetActive(false);
    }

    public void SwitchOn()
    {
        this.off.gameObject.SetActive(false);
        this.on.gameObject.SetActive(true);
    }
}
}
