/*
 * On start, loads the bundle "Bg" + scene name + ".Unity3d" from a per-platform path (scene "12"
 * gives "Bg12.Unity3d") and instantiates its main asset.
 */
using UnityEngine;
using System.Collections;

public class LoadLevelBg : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		string Path = string.Empty;
		if(Application.platform == RuntimePlatform.Android)
        {
            Path = "jar:file://" + Application.dataPath + "!/assets/BackGroundAsset/Android";
        }
        else if ( Application.platform == RuntimePlatform.IPhonePlayer) 
        {
            Path = "file:///" + Application.dataPath + "/Raw/BackGroundAsset/Iphone";
        }
        else
        {
            Path = "file://" + Application.streamingAssetsPath +"/BackGroundAsset/Android";
        }
		
		WWW bg_www = new WWW(Path+"/Bg"+Application.loadedLevelName+".Unity3d");
		yield return bg_www;
		UnityEngine.Object bg = bg_www.assetBundle.mainAsset;		
		Instantiate(bg);
		// Unload(false) frees the bundle but leaves the instantiated background in place.
		bg_www.assetBundle.Unload(false);
		bg_www.Dispose();
	}
}
