/*
 * Forwards a click on this sound button to the FXToggle on the "Sound Buttons" object, passing the
 * inspector-set button type; the lookup happens once in Awake.
 */
using UnityEngine;

public class FXTracker : MonoBehaviour
{

    public soundButtonType IamA; //from inspector
    private FXToggle myMaster;  
    private bool isScriptBroken; //to check if the script is correspondent
    

    void OnClick()
    {
        
        if (!isScriptBroken)
        {
           
            myMaster.slaveClick(IamA);
        }

    }

   
   void Awake()
   {

       GameObject master = GameObject.Find("Sound Buttons");
       // Null-checking before GetComponent leaves myMaster null instead of throwing, and the flag
       // then makes OnClick skip the call.
       myMaster = master == null ? null : master.GetComponent<FXToggle>();

       if (myMaster == null)
       {
           Debug.Log("You changed the \"Sound Button\" game object! revise the FXTracker script!");
           isScriptBroken = true;
       }
      
   }

       
     
  
}
