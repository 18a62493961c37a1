/*
 * Drives the computer opponent's shots, the aiming math, match start and chat. COMPUTERTURN writes
 * Target, BONUSTIME, OUT and gonnaToCollideWithNet from random rolls weighted by the opponent's
 * goal and strength stats. The two BallisticVelocity methods turn a target into a launch velocity
 * from the ball's current position. showmessagebutton fills the chat panel and stores phrase
 * indices in m1..m5, which messagepress later sends, so the panel must be filled first.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.Advertisements;

public partial class SceneControllerOnlineFinal : MonoBehaviour {

	void COMPUTERTURN() {

		bool closenet = false;

		BALL.GetComponent<TrailRenderer>().materials[0].color = Color.blue;

		// Tutorial phases 3, 6 and 9 each advance the phase and schedule the next step through
		// thowtoplay. Each returns a fixed in-bounds shot, skipping all randomness below.
		if (howtoplay) {
			if (phasehowtoplay == 3) {
				phasehowtoplay = 4;
				thowtoplay = Time.time + 0.6f;

				Target = new Vector3(-1.4f, 0.07f, -10.8f);
				BONUSTIME = 0.2f;
				OUT = false;
				gonnaToCollideWithNet = false;
				return;
			} else if (phasehowtoplay == 6) {
				phasehowtoplay = 7;
				thowtoplay = Time.time + 0.85f;

				Target = new Vector3(-1.4f, 0.07f, -10.8f);
				BONUSTIME = 0.2f;
				OUT = false;
				gonnaToCollideWithNet = false;
				return;
			} else if (phasehowtoplay == 9) {
				phasehowtoplay = 10;
				thowtoplay = Time.time + 0.3f;
				Target = new Vector3(-3.4f, 0.07f, -8.8f);
				BONUSTIME = 1f;
				OUT = false;
				gonnaToCollideWithNet = false;
				return;
			}
		}

		BONUSTIME = 0f;

		Vector3 origin;
	
		// Range(0,10) yields 0..9, so each branch has even odds. Each aims deep (z -8.35) to one
		// side, or takes a shorter sharp angle when the ball is far wide.
		if (UnityEngine.Random.Range(0, 10) >= 5) {
			if (BALL.transform.position.x > 0) {
				if (BALL.transform.position.x <= 3.74f) {
					Target.z = -8.35f;
					Target.y = 0.07f;
					Target.x = UnityEngine.Random.Range(-1, 2);
				} else {
					Target.z = -8.35f;
					Target.y = 0.07f;
					Target.x = UnityEngine.Random.Range(2, 3.74f);
				}
				origin = new Vector3(2f, 0.07f, -5.4f);
			} else {
				if (BALL.transform.position.x < -3.6f) {
					Target.z = UnityEngine.Random.Range(-8.35f, -3f);
					// Keeps the angled target at z -6.4 or deeper. For example, a roll of -4
					// becomes -6.4, while -7.9 is kept.
					if (Target.z >= -6.4f) {
						Target.z = -6.4f;
					}
					Target.y = 0.07f;
					Target.x = 3.74f;
				} else {
					Target.z = -8.35f;
					Target.y = 0.07f;
					Target.x = UnityEngine.Random.Range(2, 3.74f);
				}
				origin = new Vector3(-2f, 0.07f, -5.4f);
			}
			
			if (UnityEngine.Random.Range(0, 10) > 9) {
				Target.z = -3f;
				closenet = true;
				Player1NetRushing.isOn = true;
			}
		} else {
			if (BALL.transform.position.x < 0) {
				if (BALL.transform.position.x <= -3.6f) {
					Target.z = -8.35f;
					Target.y = 0.07f;
					Target.x = UnityEngine.Random.Range(-2, 1);
				} else {
					Target.z = -8.35f;
					Target.y = 0.07f;
					Target.x = UnityEngine.Random.Range(-2f, -3.6f);
				}
				origin = new Vector3(-2f, 0.07f, -5.4f);
			} else {
				if (BALL.transform.position.x > 3.74f) {
					Target.z = UnityEngine.Random.Range(-8.35f, -3f);
					if (Target.z >= -6.4f) {
						Target.z = -6.4f;
					}
					Target.y = 0.07f;
					Target.x = -3.6f;
				} else {
					Target.z = -8.35f;
					Target.y = 0.07f;
					Target.x = UnityEngine.Random.Range(-3.6f, -2);
				}
				origin = new Vector3(2f, 0.07f, -5.4f);
			}

			if (UnityEngine.Random.Range(0, 10) > 9) {
				Target.z = -3f;
				closenet = true;
				Player1NetRushing.isOn = true;
			}
		}

		Vector3 dir = Target - origin;
		
		dir = dir.normalized;
		// Pulls the target back toward origin by a random amount that shrinks with skill. For
		// example, Player2_Goal 60 gives 0..0.8 units, and a Goal of 100 or more gives none.
		Vector3 step2 = dir * UnityEngine.Random.Range(0f, 1f - Mathf.Min(1f, GAMEMANAGER.Player2_Goal / 100f)) * 2f;
		Target -= step2;
		// BAD is negative only on a low roll. With Goal 60 the range is -1.6..70, so a planned
		// miss happens about 2% of the time.
		float BAD = UnityEngine.Random.Range(-4f * (100f - GAMEMANAGER.Player2_Goal) / 100f, GAMEMANAGER.Player2_Goal + 10f);

		// Later rules overwrite earlier ones: the strength-based value, then the online chance
		// roll, then the net approach, then the goal roll. A result of 0.5 or more turns the trail
		// red.
		BONUSTIME = GAMEMANAGER.Player2_Strong / 150f;
		if (GAMEMANAGER.isOnline) {
			if (Random.Range(0, 100) <= chance)
				BONUSTIME = 0.5666f;
		}
		if (closenet) {
			BONUSTIME = -0.5f + GAMEMANAGER.Player2_Strong / 150f;
		}
		if (UnityEngine.Random.Range(0, 100) <= GAMEMANAGER.Player2_Goal / 2f) {
			BONUSTIME = 0.5666f;
		}
		if (BONUSTIME >= 0.5) {
			BALL.GetComponent<TrailRenderer>().materials[0].color = Color.red;
		}
		

		// On a planned miss, steps along dir double from at least 0.2 until the target leaves x
		// -3.8..3.95 or passes z -12.5. For example, steps of 0.4, 0.8 and 1.6 add 2.8 units. OUT
		// is then set and persionisgonnatowin becomes 1.
		if (BAD < 0) {
			if (step2.magnitude < 0.2) {
				step2 = dir * 0.2f;
			}
			while (!OUT) {
				step2 *= 2f;
				Target += step2;
				if (Target.x < -3.8f ||  Target.x > 3.95f || Target.z < -12.5f) {
					OUT = true;
					persionisgonnatowin = 1;
				}
			}
		}
		Debug.Log(BONUSTIME + " the bonus 2");
		Target.y = 0.07f;

		if (UnityEngine.Random.Range(0, 5) > 4 && BAD <= 0) {
			gonnaToCollideWithNet = true;
		} else {
			gonnaToCollideWithNet = false;
		}

	}

	/// <summary>
	/// Computes the speed needed to reach target at a fixed elevation angle in degrees, using v =
	/// sqrt(d·g / sin 2a) with the distance corrected for height. At 0 degrees both tangent and
	/// sine are zero. A negative corrected distance gives NaN.
	/// </summary>
	public Vector3 BallisticVelocity_angle(Vector3 target, float angle)
	{
		Vector3 dir = target - BALL.transform.position;  // get target direction
		float h = dir.y;  // get height difference
		dir.y = 0;  // retain only the horizontal direction
		float dist = dir.magnitude ;  // get horizontal distance
		float a = angle * Mathf.Deg2Rad;  // convert angle to radians
		dir.y = dist * Mathf.Tan(a);  // set dir to the elevation angle
		dist += h / Mathf.Tan(a);  // correct for small height differences
		// calculate the velocity magnitude
		float vel = Mathf.Sqrt(dist * Physics.gravity.magnitude / Mathf.Sin(2 * a));
		return vel * dir.normalized;
	}

	/// <summary>
	/// Maps a timing value to shot strength. For example, 0.15 gives 0.4, 0.45 gives 0.0, and 0.7
	/// or more gives -0.17.
	/// </summary>
	void UPDATEBONUS(float tmp) {
		if (tmp < 0.1) {
			BONUSTIME = 0.5f;
		} else if (tmp < 0.2) {
			BONUSTIME = 0.4f;
		} else if (tmp < 0.3) {
			BONUSTIME = 0.3f;
		} else if (tmp < 0.4) {
			BONUSTIME = 0.4f;
		} else if (tmp < 0.5) {
			BONUSTIME = 0.0f;
		} else if (tmp < 0.7) {
			BONUSTIME = -0.2f;
		} else {
			BONUSTIME = -0.17f;
		}
	}
	
	/// <summary>
	/// Returns the velocity that carries the ball to target's x and z in exactly time seconds, with
	/// g = 9.81 and the floor at y 0.07.
	/// </summary>
	public Vector3 BallisticVelocity_time(Vector3 target, float time) {
		float B;
		float h = BALL.transform.position.y - 0.07f;
		// When free fall alone would drop more than h, the vertical speed is negative. For h 2 and
		// time 0.5, the drop is 1.226, so B = -(2-1.226)/0.5 ≈ -1.55. Otherwise B simplifies to
		// g·t/2 - h/t.
		if (time * time * 0.5f * 9.81f <= h) {
			B = - ((h - time * time * 0.5f * 9.81f) / time);
		} else {
			B = (time * time * 9.81f - 2f * h) / (2f * 9.81f * time);
			B *= 9.81f;
		}
		
		// Horizontal motion is constant, so each component is distance over time. A time of 0
		// divides by zero.
		float F = (target.x - BALL.transform.position.x) / time;
		float G = (target.z - BALL.transform.position.z) / time;

		return new Vector3(F, B, G);
	}

	void LateUpdate () {
	}

	/// <summary>
	/// Offline only. Spends PlayerPrefs energy to max one stat: t 1 is speed for 20, t 2 is goal
	/// for 50, t 3 is strength for 50. A stat already at 100, or too little energy, buys nothing,
	/// but the balance is saved anyway.
	/// </summary>
	public void Increase(int t) {
		if (GAMEMANAGER.isOnline)
			return;
		int x = PlayerPrefs.GetInt("myenergy",0);
		AudioManager.instance.SFX.PlayOneShot (AudioManager.instance.positivetap);
		if (t == 1) {
			if (GAMEMANAGER.Player1_Speed_TMP < 100 && x >= 20) {
				GAMEMANAGER.Player1_Speed_TMP = 100;
				x -= 20;
				Player1_Speed = 5f + Mathf.Min(1f, GAMEMANAGER.Player1_Speed_TMP / 100f) * 10f;
				AudioManager.instance.SFX.PlayOneShot (AudioManager.instance.positivetap);
			}
		} else if (t == 2) {
			if (GAMEMANAGER.Player1_Goal_TMP < 100 && x >= 50) {
				GAMEMANAGER.Player1_Goal_TMP = 100;
				x -= 50;
				AudioManager.instance.SFX.PlayOneShot (AudioManager.instance.positivetap);
			}
		} else if (t == 3) {
			if (GAMEMANAGER.Player1_Strong_TMP < 100 && x >= 50) {
				GAMEMANAGER.Player1_Strong_TMP = 100;
				AudioManager.instance.SFX.PlayOneShot (AudioManager.instance.positivetap);
				x -= 50;
			}
		}
		PlayerPrefs.SetInt ("myenergy", x);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Started by name from startCo. After 0.05 s it shows the INFO panel with the server's name
	/// for 2 s, keeping displayscore true meanwhile.
	/// </summary>
	IEnumerator display()
	{
		yield return new WaitForSeconds(0.05f);
		GameManager GM = GameObject.Find("GameManager").GetComponent<GameManager>();
		GM.displayscore = true;

		GameObject t = GameObject.Find("Canvas");
		foreach (Transform ta in t.transform)
		{
			if (ta.name == "INFO")
			{
				if (GM.Player1Turn) {
					ta.GetChild(0).GetComponent<Text>().text = "Serve " + GM.Player1_Name;
				} else {
					ta.GetChild(0).GetComponent<Text>().text = "Serve " + GM.Player2_Name;
				}
				ta.gameObject.SetActive(true);
			}
		}

		yield return new WaitForSeconds(2f);
		GM.displayscore = false;

		foreach (Transform ta in t.transform)
		{
			if (ta.name == "INFO")
			{
				ta.gameObject.SetActive(false);
			}
		}
	}
	public void startCo() {
		StartCoroutine("display");
	}

	/// <summary>
	/// Shows option c as a bubble near this client's player and sends m1 with the stored index for
	/// slot c. The bubble is shifted 140 px left when the player's x is positive, otherwise right.
	/// Any c outside 0..3 sends phrase 0.
	/// </summary>
	public void messagepress(int c) {
		Image bubble = Instantiate(message, Vector3.zero, Quaternion.identity);
		bubble.gameObject.transform.SetParent(canvas1.transform);
		bubble.gameObject.transform.GetChild(0).GetComponent<Text>().text = messagepanel.transform.GetChild(c).transform.GetChild(0).GetComponent<Text>().text;
		if (GAMEMANAGER.WhoIAm == 1) {
			Vector2 pos = Camera.main.WorldToScreenPoint(PLAYER1.transform.position);
			if (PLAYER1.transform.position.x > 0) {
				bubble.transform.position = new Vector3(pos.x - 140, pos.y + 100);
			} else {
				bubble.transform.position = new Vector3(pos.x + 140, pos.y + 100);
			}

			int phrase = 0;
			if (c == 0) {
				phrase = m2;
			} else if (c == 1) {
				phrase = m3;
			} else if (c == 2) {
				phrase = m4;
			} else if (c == 3) {
				phrase = m5;
			}
			interf.CallCmdmessage(m1,phrase);
		} else {
			Vector2 pos = Camera.main.WorldToScreenPoint(PLAYER2.transform.position);
			if (PLAYER2.transform.position.x > 0) {
				bubble.transform.position = new Vector3(pos.x - 140, pos.y + 100);
			} else {
				bubble.transform.position = new Vector3(pos.x + 140, pos.y + 100);
			}

			int phrase = 0;
			if (c == 0) {
				phrase = m2;
			} else if (c == 1) {
				phrase = m3;
			} else if (c == 2) {
				phrase = m4;
			} else if (c == 3) {
				phrase = m5;
			}

			interf.CallCmdmessage2(m1, phrase);
		}
		Destroy (bubble.gameObject, 3.5f);
	}

	public void showmessagebutton() {
		// Picks one phrase from each block of five indices: 0-4, 5-9, 10-14 and 15-19. Casting a
		// float Range ending in .99 to int keeps each block's top index reachable, since 4.99
		// floors to 4.
		string[] winmessage = { "Ohhhhh", "It was Perfect!XD", "I am so good! :)", "My real skill is here", "You are unlucky!", "Better next time:)", 
			"I am sorry for this.", "am I insance?", "You should play more", "You are so good, But I am better :)", "My shot is unbelieveable real", "My Shot is simple unreturnable :)",
			"You need more level, i think", "I am simple the Champion", "I am the best kkk", "It is your fault", "Not my fault :)", "Never give up :)","Not you i think", "You are easy for me :p"};
		string[] losemessage = { "Hmnmmmmmmmmmm", "It was a nice shot", "It was close", "I am unlucky :(", "I will try next time !! ",
			"This is your real identity?", "are u a machine?", "I should play more", "You are good :(", "Your shot is unreal", "My bad :(","I need more level, i think",
			"I am never the loser", "This is unbelieveable my skill kkk", "It is my fault", "Not my fault :)", "I Never give up :)", "Not me this point", "You are too hard for me :(", "Not think is impossible"};

		messagepanel.gameObject.SetActive(true);
		if (persionisgonnatowin == 1) {
			m1 = 1;
			m2 = (int)UnityEngine.Random.Range(0f, 4.99f);
			messagepanel.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = winmessage[m2];
			m3 = (int)UnityEngine.Random.Range(5f, 9.99f);
			messagepanel.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = winmessage[m3];
			m4 = (int)UnityEngine.Random.Range(10f, 14.99f);
			messagepanel.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = winmessage[m4];
			m5 = (int)UnityEngine.Random.Range(15f, 19.99f);
			messagepanel.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text = winmessage[m5];
		} else {
			m1 = 2;
			m2 = (int)UnityEngine.Random.Range(0f, 4.99f);
			messagepanel.transform.GetChild(0).transform.GetChild(0).GetComponent<Text>().text = losemessage[m2];
			m3 = (int)UnityEngine.Random.Range(5f, 9.99f);
			messagepanel.transform.GetChild(1).transform.GetChild(0).GetComponent<Text>().text = losemessage[m3];
			m4 = (int)UnityEngine.Random.Range(10f, 14.99f);
			messagepanel.transform.GetChild(2).transform.GetChild(0).GetComponent<Text>().text = losemessage[m4];
			m5 = (int)UnityEngine.Random.Range(15f, 19.99f);
			messagepanel.transform.GetChild(3).transform.GetChild(0).GetComponent<Text>().text = losemessage[m5];
		}
	}

	/// <summary>
	/// Clears the audience, stops crowd noise, and shows the serve banner or starts tutorial phase
	/// 1. It then fixes the camera at the near end. Player 2 gets the mirrored camera, and c and
	/// the audience are turned 180 degrees.
	/// </summary>
	public void ready() {

		GameObject.Find("AudienceController").GetComponent<audiencecontroller>().delete();
		mainmenu.gameObject.SetActive(true);
		isDemo = true;

		timelastclick = Time.time;
		AudioManager.instance.CROWD.Stop();
		canvas2.SetActive (false);
		if (howtoplay == false) {
			startCo ();
		} else {
			phasehowtoplay = 1;
			howtoplaytext.gameObject.SetActive(true);
			howtoplayimage.gameObject.SetActive(true);
		}
		isDemo = false;
		GAMEMANAGER.NewPoint = true;
		cm.transform.position = new Vector3(0f, 17.14f, -44.34f);
		cm.GetComponent<CameraMotor> ().enabled = false;
		cm.transform.rotation = Quaternion.Euler (new Vector3(23.31f, 0f, 0f));
		if (GAMEMANAGER.WhoIAm == 2) {
			cm.transform.position = new Vector3 (cm.transform.position.x, cm.transform.position.y, (cm.transform.position.z * -1));
			cm.transform.rotation = Quaternion.Euler (new Vector3 (157f, -0.5f, 180f));
			c.gameObject.transform.rotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));
			GameObject.Find ("AudienceController").gameObject.transform.rotation = Quaternion.Euler (new Vector3 (0f, 180f, 0f));
			GameObject g = GameObject.Find ("AudienceController");
			g.gameObject.transform.position = new Vector3 (g.gameObject.transform.position.x * -1, g.gameObject.transform.position.y, g.gameObject.transform.position.z * -1);

		}
	}

	public void matchready() {
		Datas dts = GameObject.Find ("Datas").GetComponent<Datas> ();
		// The server sets the ready flag on Datas directly, while a client must request it through
		// a command.
		if (interf.isServer) {
			dts.Networkmatchreadyserver = true;
		} else {
			interf.CallCmdmatchreadyclient ();
		}

	}

	/// <summary>
	/// Offsets target by about 0.85 units in x and z, depending on the player and which side of
	/// target pos lies. For example, player 1 at x 0 aiming at x 2 gets target minus (0.85,0,0.85).
	/// </summary>
	Vector3 realtarget(Vector3 pos, Vector3 target, int whichplayer) {
		if (whichplayer == 1) {
			if (pos.x < target.x) {
				return target - new Vector3 (0.85f, 0, 0.85f);
			} else {
				return target + new Vector3 (0.9f, 0, -0.8f);
			}
		} else {
			if (pos.x < target.x) {
				return target + new Vector3 (-0.9f, 0, 0.8f);
			} else {
				return target + new Vector3 (0.85f, 0, 0.85f);
			}
		}
	}
}
