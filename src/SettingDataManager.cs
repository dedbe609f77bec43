/*
 * Lazily created singleton holding the one SettingInfo record that the settings buttons read and
 * edit; InitData must be called first, or GetSettingData returns null.
 */
using UnityEngine;

public class SettingDataManager {

    private static SettingDataManager instance;
    private SettingInfo data;

    public static SettingDataManager GetInstance()
    {
        if(instance==null)
        { 
            instance=new SettingDataManager();
        }
        return instance;
    }

    public void InitData(SettingInfo sdata)
    {
        data=sdata;

        // A null record falls back to a new one with all three settings on.
        if(data==null)
        {
            data=new SettingInfo();
            data.musicstate=true;
            data.soundstate=true;
			data.tipstate=true;
        }
    }

     public  SettingInfo GetSettingData()
     {
         return data;
     }
}


public class SettingInfo
{
  public bool soundstate;
  public bool musicstate;
  public bool tipstate;

}
