using UnityEngine;

/// <summary>
/// The player's movement; PlayerHealth_1 turns it off on death and on again on reset.
/// </summary>
public class PlayerMovement : MonoBehaviour
{
}
