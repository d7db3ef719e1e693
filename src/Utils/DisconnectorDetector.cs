/*
 * Checks GameClient's IsClosed flag whenever update is called, and ConnectAgain plays the
 * non-looping button-click sound.
 */
using UnityEngine;
using model;
using CYMEZO.Client;

namespace utils
{
	public class DisconnectorDetector
	{
		
		public DisconnectorDetector()
		{
			
		}
		
		public void update() {
			if(GameClient.Instance().IsClosed) {
			}
		}
		
		public void ConnectAgain(object[] args) {
			AudioManager.getInstance().PlaySound(AudioConstants.SOUND_BUTTONCLICK,false);
		} 
	}
}
