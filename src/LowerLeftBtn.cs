/*
 * Drives the sound, music and tip toggle buttons, whose on/off state is read from the sprite each
 * one shows. A click compares the current sprite name with the open name, swaps to the other
 * sprite and writes the new state into the shared SettingInfo. Sound also switches the effects
 * flag, and music switches background music. Awake finds the child buttons, and InitBtn must run
 * before the switch methods because it loads the curInfo record they write.
 */
using UnityEngine;

public class LowerLeftBtn : MonoBehaviour
{
    private Transform soundbtnTr;
    private Transform musicbtnTr;
    private Transform tipbtnTr;
    private SettingInfo curInfo;

	/// <summary>
	/// Sprite names for each button's closed and open look; the switch methods tell state apart
	/// only by comparing against the open name.
	/// </summary>
	public string soundCloseName="fish_icon030";
    public string soundOpenName="fish_iconSound";
    public string musicCloseName="fish_icon031";
    public string musicOpenName="fish_iconMusic";
	public string tipCloseName="fish_icon033";
	public string tipOpenName="fish_icon032";

    void Awake ()
    {
        soundbtnTr=transform.FindChild("soundbtn");
        musicbtnTr=transform.FindChild("musicbtn");
		tipbtnTr=transform.FindChild("tipbtn");
    }

    public void InitBtn()
    {
        curInfo=SettingDataManager.GetInstance().GetSettingData();
        // Only settings that are off change a sprite here; a button whose setting is on keeps
        // whatever sprite it already shows.
        if(curInfo!=null)
        {
            if(!curInfo.soundstate)
            soundbtnTr.GetComponent<tk2dSprite>().SetSprite(soundCloseName);
			
			if(!curInfo.musicstate)
           		musicbtnTr.GetComponent<tk2dSprite>().SetSprite(musicCloseName);

			if(!curInfo.tipstate)
				tipbtnTr.GetComponent<tk2dSprite>().SetSprite(tipCloseName);
			
			
         
        }
    }

    public void switchSound()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		tk2dSprite sprite= soundbtnTr.GetComponent<tk2dSprite>();
		
		if(sprite!=null)
		{
			// Any sprite other than the open one counts as closed, so the click then turns sound
			// on.
			if(sprite.CurrentSprite.name==soundOpenName)//Open
			{
				sprite.SetSprite(soundCloseName);
				curInfo.soundstate=false;
				JMFUtils.audioScript.enableSoundFX=false;
			}
			else
			{
				sprite.SetSprite(soundOpenName);
				curInfo.soundstate=true;
				JMFUtils.audioScript.enableSoundFX=true;
			}
		}
	
    }

	 public void switchTip()
    {
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
		tk2dSprite sprite= tipbtnTr.GetComponent<tk2dSprite>();
		
		if(sprite!=null)
		{
			// The tip toggle only records the state; no audio setting follows it.
			if(sprite.CurrentSprite.name==tipOpenName)//Open
			{
				sprite.SetSprite(tipCloseName);
				curInfo.tipstate=false;
			}
			else
			{
				sprite.SetSprite(tipOpenName);
				curInfo.tipstate=true;
				
			}
		}
	
    }

    public void switchMusic()
    {
	    JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
        tk2dSprite sprite= musicbtnTr.GetComponent<tk2dSprite>();
		
		if(sprite!=null)
		{
			
			// Music goes through toggleBGM, while sound sets the enableSoundFX flag directly.
			if(sprite.CurrentSprite.name==musicOpenName)
			{
				sprite.SetSprite(musicCloseName);
				curInfo.musicstate=false;
				JMFUtils.audioScript.toggleBGM(false);
			}
			else
			{
				sprite.SetSprite(musicOpenName);
				curInfo.musicstate=true;
				JMFUtils.audioScript.toggleBGM(true);
			}
		}
    }

    public void switchHelp()
    {
        // Help only plays the click sound.
        JMFUtils.audioScript.playSound(PlayFx.BUTTONCLICK);
    }
}
