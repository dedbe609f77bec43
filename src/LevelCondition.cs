/*
 * Asset holding all level conditions in a serialized list, with linear lookup and removal by
 * levelID. Lookup returns the first match, or null when none exists.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class LevelCondition : ScriptableObject
{


    [SerializeField]
    public List<OneCondition> AllConditionLst = new List<OneCondition>();



    public OneCondition FindConditionFromID(string id)
    {
        foreach (OneCondition oc in AllConditionLst)
        {
            if (oc.levelID == id)
            {
                return oc;
            }

        }
        return null;

    }


    public void RmoveByID(string id)
    {
        foreach (OneCondition oc in AllConditionLst)
        {
            if (oc.levelID == id)
            {
                // The break right after Remove is needed because continuing a foreach over a
                // modified List throws; only the first match is removed.
                AllConditionLst.Remove(oc);
                break;
            }
        }
    }
}
