/*
 * Plays the game's sound effects in response to PostMan messages and shapes engine and spin loops
 * each frame. Start loads every AudioClip under Resources/Audio into its own AudioSource, keyed by
 * clip name, applies per-clip volumes, and only then registers for messages. OnMessage sets
 * gameState and starts or stops sounds. Update then adjusts loop volumes from the reel or wheel
 * speed, which SetSpinSpeed reads from ReelManager or WheelCar. PlaySound and StopSound address
 * clips by name through the same dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class AudioManager : MsgReceiver {
	/// <summary>
	/// gameState values; Update acts only on SPIN, SPIN_STOP and STOP_BUTTON, and any other value
	/// leaves the loops unchanged.
	/// </summary>
	private const int NOTHING	  = 0;
	private const int SPIN_START  = 1;
	private const int SPIN  	  = 2;
	private const int SPIN_STOP   = 3;
	private const int STOP_BUTTON = 4;

	/// <summary>
	/// Seconds over which decStop fades out while engineFadeOut is set.
	/// </summary>
	float maxEngineFadeOutTime = 0.5f;

	Data gameData;
	public int gameState = NOTHING; // 1==spin_start, 2==spin, 3==spin_stop
	public bool soundFxOn = true;

	/// <summary>
	/// SetSpinSpeed refreshes speed and maxSpeed from the active speed source; lastSpeed keeps the
	/// previous frame's speed so Update can tell acceleration from deceleration.
	/// </summary>
	float maxSpeed;
	float	speed;
	float	lastSpeed;
	/// <summary>
	/// Speed captured at StopButtonDown or WheelSpeedUp, used as the reference point for volume
	/// scaling.
	/// </summary>
	float stopSpeed;
	public bool speedUp = false;

	/// <summary>
	/// Dictionary.Add throws on a duplicate key, so two clips with the same name in Resources/Audio
	/// make Start fail.
	/// </summary>
	IDictionary<string, AudioSource> soundList = new Dictionary<string, AudioSource>();
	AudioSource accSpeed;
	AudioSource decSpeed;
	AudioSource speedSound;
	AudioSource stopSound;
	AudioSource spinSound;
	AudioSource decStop;

	bool engineFadeOut = false;
	float engineFadeOutTime = 0.0f;
	float spinFadeTime;
	float maxSpinFadeTime;

	/// <summary>
	/// Flat pairs of clip name followed by its volume as text; SetSoundVolumes reads them.
	/// </summary>
	private string[] soundNames = {
		"success_light_01" ,"0.1",
		"69695__lukaso__coinsl3" ,"0.3",
		"slot_machine_spin_stop_06" ,"0.3",
		"soft_lose_01" ,"0.3", 	
		"success_elegant_12" ,"0.25",
		"short_flourish_09" ,"0.3",
		"playful_navigation_09" ,"0.3",
		"slot_machine_win_24" ,"0.3",	
		"slot_machine_jackpot_win" ,"0.3",
		"slot_machine_win_20" ,"0.3",
		"magic_flourish_05" ,"0.3",
		"69683__lukaso__coinso2" ,"0.3",
		"gamemachine18" ,"0.25"
	};
	
	/// <summary>
	/// Set by BonusWheelStart and cleared by BonusWheelFinished. While true, speeds come from
	/// WheelCar and the engine loops play even without motorSound.
	/// </summary>
	bool wheel = false;

	bool temp_soundFxOn = true;

	// Use this for initialization
	void Start () {
		gameData=FindObjectOfType<Data>();
		AudioClip[] audioClips = Resources.LoadAll<AudioClip>("Audio");

		if (Debug.isDebugBuild) {
			Debug.Log ("audioClips = "+audioClips.Length);
		}
		
		foreach(AudioClip audioClip in audioClips) {
			AudioSource audioSource = gameObject.AddComponent<AudioSource>();
			audioSource.clip  = audioClip;
			audioSource.playOnAwake = false;
			soundList.Add(audioClip.name, audioSource);
		}
		
		// The indexer throws if a clip is missing, so these five clip names must exist in
		// Resources/Audio.
		accSpeed = soundList["speedUp_full"];
		accSpeed.loop = true;
		
		decSpeed = soundList["speedDown_full"];
		decStop = soundList["speedDown_short"];
		
		spinSound = soundList["gamemachine18"];
		spinSound.loop = true;

		stopSound = soundList["Skid"];
		stopSound.loop = true;
		
		// Must follow the loop above, because volumes are set only on names already in soundList.
		SetSoundVolumes();
		
		// Registration comes last because OnMessage uses gameData and the sources assigned above.
		PostMan.Register(this);
	}

	void Update() {
		if (engineFadeOut) {
			engineFadeOutTime += Time.deltaTime;

			if (engineFadeOutTime >= maxEngineFadeOutTime) {
				decStop.Stop();
				decStop.volume = 1f;
				engineFadeOut = false;
			} else {
				// The cube gives a fast drop: at 0.25 s of 0.5 s, norm is 0.5 and volume 0.125.
				float norm = 1.0f - (engineFadeOutTime/maxEngineFadeOutTime);
				decStop.volume=norm*norm*norm;
			}
		}

		switch(gameState) {
		    case SPIN:
				// Engine mode switches between the acceleration and deceleration loops; otherwise
				// only the spin loop fades in.
				if (gameData.motorSound || wheel) {
					SetSpinSpeed();
			
					// The speedUp flag makes Play run once per change of direction instead of
					// restarting every frame; equal speed counts as speeding up.
					if (speed >= lastSpeed) {
					    if (!speedUp) {
							speedUp = true;
							accSpeed.Play();
							decSpeed.Stop();
					    }
					} else {
						if (speedUp) {
							speedUp = false;
							decSpeed.Play();
							accSpeed.Pause();
						}
					}

					if (wheel) {	
						if (speedUp) {
							if (!stopSound.isPlaying) {
								stopSound.Play();
							}
							// Skid volume grows as speed falls toward stopSpeed: with stopSpeed 2,
							// maxSpeed 10 and speed 4, volume is 1 - 2/8 = 0.75.
							float normSpeed=1.0f-(speed- stopSpeed)/(maxSpeed-stopSpeed);
							stopSound.volume=normSpeed;
						} else {
								stopSound.Stop();
						}
					}

					// lastSpeed is updated only in engine mode.
					lastSpeed = speed;
				} else {
					if (spinFadeTime < maxSpinFadeTime) {
						spinFadeTime+=Time.deltaTime;
						// Fades in from 0 to 0.25 over maxSpinFadeTime, which is 1 s after a spin
						// start; at 0.5 s the volume is 0.125.
						spinSound.volume = 0.25f*(spinFadeTime/maxSpinFadeTime);
						Mathf.Clamp(spinFadeTime, 0f, 1f);
					}
				}

				break;
			case SPIN_STOP:
				if (!gameData.motorSound) {
					if (spinFadeTime < maxSpinFadeTime) {
						spinFadeTime+=Time.deltaTime;
						// Mirror of the fade-in: drops from 0.25 to 0 over the 0.5 s set by
						// SpinStop.
						spinSound.volume = 0.25f*(1-(spinFadeTime/maxSpinFadeTime));
						Mathf.Clamp(spinFadeTime, 0f, 1f);
					}
				}
				break;
			case STOP_BUTTON:
				SetSpinSpeed();

				// Volume follows the slowdown since the stop press: with stopSpeed 8 and speed 2
				// it is 0.25.
				float normAudioLevel = speed/stopSpeed;
			
				if (gameData.motorSound) {
					stopSound.volume = normAudioLevel;
				} else {
					spinSound.volume = 0.25f*normAudioLevel;
				}
			
				break;
		}
	}
	
	/// <summary>
	/// FindObjectOfType searches the scene on each call, and this runs every frame in SPIN and
	/// STOP_BUTTON.
	/// </summary>
	void SetSpinSpeed() {
		if (wheel) {
			WheelCar wheelCarManager = FindObjectOfType<WheelCar>();
			speed = wheelCarManager.speed;
			maxSpeed = wheelCarManager.maxSpeed;
		} else {
			ReelManager reelManager = FindObjectOfType<ReelManager>();
			speed=reelManager.speed;
			maxSpeed=reelManager.maxSpeed;
		}
	}

	/// <summary>
	/// maxPlayTime -2, or a time longer than the clip, loops the clip. Any positive value also
	/// schedules an end that many seconds ahead on the DSP clock. The -1 used by OnMessage plays
	/// the clip once with no scheduled end. Example: a 1.5 s clip with maxPlayTime 4 loops and
	/// stops after 4 s.
	/// </summary>
	public void PlaySound(string clipName, float maxPlayTime) {
		if (!soundFxOn) {
			return;
		}

		// An unknown clip name throws here.
		AudioSource audioSource = soundList[clipName];
		if (Debug.isDebugBuild) {
			Debug.Log(this.name+"/"+this.GetType()+audioSource.clip.name+" length "+audioSource.clip.length+" maxPlayTime "+maxPlayTime);
		}

		if ((maxPlayTime > audioSource.clip.length) || (maxPlayTime==-2f)) {
			audioSource.loop = true;
			audioSource.Play();
		} else {
			audioSource.loop = false;
			audioSource.Play();
		}
		if (maxPlayTime > 0f) {
			audioSource.SetScheduledEndTime(AudioSettings.dspTime + maxPlayTime);
		}
	}

	public void StopSound(string clipName, float stopTime) {
		AudioSource audioSource = soundList[clipName];
		if (Debug.isDebugBuild) {
			Debug.Log(this.name+"/"+this.GetType()+"/"+audioSource.clip.name+" stopTime "+stopTime);
		}

		// Only a stopTime of zero or below stops the source; positive values leave it playing.
		if (stopTime <= 0f) {
			audioSource.Stop();
		}
	}

	void SetSoundVolumes() {
		for (int i=0;i < soundNames.Length; i++) {
			string str = soundNames[i];
			if (soundList.ContainsKey(str)) {
				// The value at i+1 is parsed with the invariant culture, so "0.3" reads the same
				// under any locale.
				soundList[str].volume=(float)Convert.ToDouble(soundNames[i+1], System.Globalization.CultureInfo.InvariantCulture);
			}
		}
	}

	/// <summary>
	/// soundFxOn is reread from Data on every message. While muted, every message stops the loops
	/// and sets gameState to NOTHING; only the wheel changes are still taken. Always returns false.
	/// </summary>
	public override bool OnMessage(Msg msg) {
		soundFxOn = gameData.soundFxOn;
		if (!soundFxOn) {
			gameState = NOTHING;
			accSpeed.Stop();
			decSpeed.Stop();
			stopSound.Stop();
			spinSound.Stop();
			// Wheel messages continue past the mute so the wheel flag stays in step with the bonus
			// wheel. Their PlaySound calls still return early while muted.
			if (msg.type != "BonusWheelStart" && msg.type != "BonusWheelFinished") {
				return false;
			}
		}

		switch (msg.type) {
		case "CoinButtonUp":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    PlaySound("success_light_01", -1f);
		    break;
		case "StartIntroLap":
		case "StartEngines":
		case "WheelSpinStart":
		case "WheelIntroStart":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}

			// Resets the acceleration tracking so the first SPIN frame, with speed at least 0,
			// starts accSpeed.
			if (gameData.motorSound || wheel) {
				decSpeed.volume = 1f;
				accSpeed.volume = 1f;
				lastSpeed = 0f;
				speedUp = false;
				stopSpeed = 0f;
			} else {
				spinSound.Play();
				spinFadeTime=0f;
				maxSpinFadeTime=1f;
			}

		     gameState = SPIN;
		     break;
		case "SpinStop":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}

			// In motor mode the short deceleration clip plays once; otherwise Update fades the
			// spin loop out over 0.5 s in SPIN_STOP.
			if (gameData.motorSound) {
				accSpeed.Stop();
			     decSpeed.Stop();
				speedUp = false;
				decStop.Play();
			} else {
				spinFadeTime=0f;
				maxSpinFadeTime=0.5f;
			}

		     gameState = SPIN_STOP;
		    break;

		case "WheelSpeedUp":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
			stopSound.volume=1f;
			stopSound.Play();
			// Current wheel speed becomes the floor that the skid-volume formula in SPIN measures
			// against.
			WheelCar wheelCarManager = FindObjectOfType<WheelCar>();
			stopSpeed= wheelCarManager.speed;
			break;
		case "WheelSpeedDown":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
			stopSound.Stop();
			break;

		case "IntroSpinFinished":
		case "AllSpinFinished":
	    case "WheelSpinStop":
	    case "BonusWheelReady":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		     // Ends all looping sounds; until the next start message, Update does nothing except
		     // run any pending fade.
		     gameState = NOTHING;

			accSpeed.Stop();
			decSpeed.Stop();
			stopSound.Stop();

			spinSound.Stop();

		     break;

		case "PayBet":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
			PlaySound("69695__lukaso__coinsl3", -1f);
			break;

		case "StopButtonDown":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
			PlaySound("slot_machine_spin_stop_06", -1f);
			// In motor mode, switches to the deceleration loop and starts the skid loop at full
			// volume.
			if (gameData.motorSound) {
				accSpeed.Stop();

				if (!decSpeed.isPlaying) {
	  				decSpeed.Play();
				}
				stopSound.volume=1;
				stopSound.Play();
			}
			
			// The reference speed is always read from ReelManager, and STOP_BUTTON then scales
			// volume down as that speed falls.
			ReelManager reelManager = FindObjectOfType<ReelManager>();
			stopSpeed=reelManager.speed;
		     gameState = STOP_BUTTON;

		     break;
		case "GameOver":
		case "Lose":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    PlaySound("soft_lose_01", -1f);
		    break;
		case "MaxButtonUp":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    PlaySound("success_elegant_12", -1f);
		    break;
	    case "BonusWheelWin":
		case "BetLinesFinishedWithWin":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		     PlaySound("short_flourish_09", -1f);
		     break;
		case "Ping":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    PlaySound("playful_navigation_09", -1f);
		    break;
		case "Win":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    PlaySound("slot_machine_win_24", -1f);
		    break;
	    case "MegaWin":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    PlaySound("slot_machine_jackpot_win", -1f);
		    break;
		case "JackPot":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    	PlaySound("slot_machine_win_20", -1f);
		    	break;

		case "FreeSpinStart":
		case "LapsBonus":
		case "BonusWheelStart":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
		    	PlaySound("magic_flourish_05", -1f);
			if (msg.type == "BonusWheelStart") {
				wheel = true;
			}
		    	break;

		case "BonusWheelFinished":
			if (Debug.isDebugBuild) {
				Debug.Log (this.name+"/"+this.GetType()+" OnMessage: "+msg.type);
			}
			wheel = false;
			break;

		default:
		    break;  
		}
		// Every message path returns false.
		return false;
	}
}
