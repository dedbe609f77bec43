/*
 * Four gravity directions with implicit values, UP 0 through RIGHT 3.
 */
using UnityEngine;


public enum Gravity
{
    UP,
    DOWN,
    LEFT,
    RIGHT,
}
