using System;
using UnityEngine;

[Serializable]
public class GameController : MonoBehaviour
{
    // Set in the scene; CarController reads it every physics step, and modes 2 to 5 force full
    // throttle.
    public int gameMode;
}
