using UnityEngine;

/// <summary>
/// TTTT requires this component, so it cannot be removed while TTTT remains.
/// </summary>
public class jjjjjj : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
