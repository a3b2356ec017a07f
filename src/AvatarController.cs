/*
 * Empty component with only a parameterless constructor and no behaviour.
 */
using UnityEngine;

public class AvatarController : MonoBehaviour {
    public AvatarController() {
    }
}
