using UnityEngine;

/// <summary>
/// Unity adds jjjjjj and VisualizedGrid automatically when this component is attached.
/// </summary>
[RequireComponent(typeof(jjjjjj), typeof(VisualizedGrid))]
public class TTTT : MonoBehaviour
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
