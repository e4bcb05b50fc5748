/*
 * Chooses a child AudioSource by DataAccess.battleCounter, with the index capped at 2. It then
 * sets loop points for that counter value and plays the clip. Each frame, once playback passes
 * loopThreshold, it jumps back by loopLength.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
        public float loopLength;
        public float loopThreshold;
        private AudioSource song;
        private AudioClip audioClip;

		// Use this for initialization
		void Start ()
		{
				AudioSource[] songs = GetComponentsInChildren<AudioSource> ();
				if (DataAccess.battleCounter < 3) {
						song = songs [DataAccess.battleCounter];
				}
				if (DataAccess.battleCounter > 2) {
						song = songs [2];
		}
		audioClip = song.clip;
		if(DataAccess.battleCounter == 0){
			loopLength = 33.417f;
			loopThreshold = 35.059f;
		} else if (DataAccess.battleCounter == 1){
			loopLength = 37.169f;
			loopThreshold = 40.207f;
		} else if (DataAccess.battleCounter > 1){
			loopLength = 38.396f;
			loopThreshold = 45.489f;
		}


				song.Play ();
		}
		
		// Update is called once per frame
		void Update ()
		{
			if(loopLength > 0 && loopThreshold > 0 && song.time > loopThreshold){
				// For example, in battle 0, once time passes 35.059s it rewinds by 33.417s to
				// about 1.642s.
				song.time -= loopLength;
				
			}
		}
}
