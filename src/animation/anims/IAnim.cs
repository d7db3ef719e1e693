/*
 * Animation control contract: play, pause, restore and stop; speed, ratio and wrap mode; callbacks
 * registered at a key time as lasting or one-time; a twinkle window between two times; and queries
 * for play state, owner and name.
 */
using UnityEngine;

namespace animation.anims{
	public interface IAnim{
		void play();
		void setSpeed(float speed);
		float getSpeed();
		float getTotalTime();
		void AddLastingEvent(float KeyTime, AnimEventHandler animEventH);
		void AddOnceEvent(float KeyTime, AnimEventHandler animEventH);
		void setWrapMode(WrapMode mode);
		void setTwinkle(float startTime, float endTime);
		void setAnimRatio(float ratio);
		void pause();
		void restore();
		void stop();
		
		bool isOnce();
		bool isPlaying();
		
		Transform getOwner();
		string getName();
		
	}
}
