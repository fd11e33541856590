/*
 * While enabled, this player counts down from ten seconds and prints each whole second as it
 * changes, then disables itself. Enabling it again restarts the countdown from ten.
 */
using System;
using UnityEngine;
using Facebook;
using Facebook.MiniJSON;

public class DummyUser : ChokerPlayer
{
	private float mytime = 10;
	private string RoomId = string.Empty;
	private bool startTimer;
	private int  currentTime,previousTime;
	private bool isOnline;
	private bool isPlaying;

	void Update()
	{
		RunTimeManager();
	}

	private void RunTimeManager()
	{
		if(startTimer)
		{
			if(mytime > 0)
			{
				mytime -= Time.deltaTime;
				// Rounds through an "F0" string, so a remaining time of 9.6 becomes 10, and the
				// printed values start at 10.
				currentTime = Convert.ToInt32(mytime.ToString("F0"));
				if(currentTime != previousTime)
				{
					print(currentTime);
			         previousTime = currentTime;	
				}
			}
			else
			{
				SleepDummy();
			}	
		}
	}

	private void SleepDummy()
	{
		print("sleeping");
		startTimer = false;
		// Turning the component off stops Update and fires OnDisable.
		enabled=false;
	}

	private void WakeDummy()
	{
		startTimer = true;
		mytime = 10;
		currentTime = 0;
		previousTime = 0;
	}

	#region DummyManagement
	private void OnEnable()
	{
		WakeDummy();
	}

	private void OnDisable()
	{
		print("disabled");
	}

	private void JoinLobby()
	{

	}

	private void JoinRoom()
	{

	}
	#endregion

}
