/*
 * A countdown measured against Unity's Time.time. startTimer or resetTimer sets its starting
 * point, and it then reports the whole seconds left out of 1300.
 */
using UnityEngine;

namespace Quixo.Model
{
    public class QuixoTimer
    {
        private float startTime;  
        private int countDownSeconds = 1300;

        public QuixoTimer()
        {
        }

        public void startTimer()
        {
            this.startTime = Time.time;
        }

        public float getRestSeconds()
        {
            float playTime = Time.time - this.startTime;
            float restTime = this.countDownSeconds - playTime;
            // Rounds up, so 2.3 seconds left reads as 3. The result is clamped to 0, which is what
            // isCollapsed checks for.
            float sec = Mathf.CeilToInt(restTime);
            
            return (sec < 0.0f) ? 0.0f : sec;
        }

        public bool isCollapsed()
        {       
            return this.getRestSeconds() <= 0.0f;
        }


        public void resetTimer()
        {
            this.startTimer();
        }
    }
}
