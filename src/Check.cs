/*
 * Four direction values with implicit numbers, UP 0 through RIGHT 3.
 */
using UnityEngine;

public enum Check
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
}
