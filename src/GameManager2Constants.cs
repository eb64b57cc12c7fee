/*
 * Two fixed upward offsets, 25 and 10 units on Y, shared as static readonly vectors.
 */
using UnityEngine;

public class GameManager2Constants : MonoBehaviour
{
    public static readonly Vector3 _rollCameraOffsetFromBoard = new Vector3(0f, 25f, 0f);
    public static readonly Vector3 _cameraOffsetFromPiece = new Vector3(0f, 10f, 0f);
}
