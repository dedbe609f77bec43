using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty; attaching it changes nothing at runtime.
/// </summary>
public class ItemLstDrag : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
        
        
	}
	
	// Update is called once per frame
    void Update()
    {
        
	}
}
