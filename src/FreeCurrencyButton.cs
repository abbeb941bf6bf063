/*
 * Bank button that grants a free currency reward and then enforces a cooldown. Init chooses the
 * labels and last-claim timestamp from the currency and task type, and either enables the button
 * or disables it and shows the remaining time. While a cooldown runs, a coroutine calls Init again
 * every second, which redraws the countdown and re-enables the button once it ends. Click grants
 * the reward, stamps the claim time and calls Init to start the cooldown.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Xml.Schema;

class FreeCurrencyButton : BaseBankButton {
	public FreeCurrencyTypes type;
	public CurrencyTypes currencyType;
	
	public int resCount;
	public float deltaHours;
	public tk2dTextMesh resLabel;
	public tk2dTextMesh taskLabel;
	public tk2dTextMesh timeLabel;
	public BoxCollider button;

	public override void Init() {
		long lastTime = 0;
		// Init restarts itself each second, so stopping coroutines here keeps only one tick chain
		// running.
		StopAllCoroutines();
		
		switch(currencyType) {
			case CurrencyTypes.Gold:
				resLabel.text = '©' + resCount.ToString();
				lastTime = ProfileService.instance.freeStarsData.lastGoldVideoTime;
				// Task labels are set to tag strings, not localized text.
				taskLabel.text = "see_video";
				break;
			case CurrencyTypes.Silver:
				resLabel.text = '®' + resCount.ToString();
				switch(type) {
					// Facebook login sets no timestamp, so lastTime stays 0 and this button is
					// never put on cooldown here.
					case FreeCurrencyTypes.FacebookLogin:
						taskLabel.text = "facebook_login";
						break;
					case FreeCurrencyTypes.Invite:
						taskLabel.text = "invite_friend";
						lastTime = ProfileService.instance.freeStarsData.lastInviteFriendTime;
						break;
					case FreeCurrencyTypes.Video:
						taskLabel.text = "see_video";
						lastTime = ProfileService.instance.freeStarsData.lastSilverVideoTime;
						break;
				}
				break;
			case CurrencyTypes.Lives:
				resLabel.text = resCount.ToString();
				lastTime = ProfileService.instance.freeStarsData.lastLivesVideoTime;
				taskLabel.text = "see_video";
				break;
		}
		
		// A timestamp of 0 or below means "never claimed", so the button is available.
		if(lastTime <= 0) {
			timeLabel.gameObject.SetActive(false);
			button.enabled = true;	
		} else {
			// 36.0e9 ticks is one hour (3600 s × 10^7 ticks per second). For example, with
			// deltaHours = 2 and 30 minutes since the claim, ts is 1.5 hours and the label reads
			// "01:30:00".
			TimeSpan ts = new TimeSpan(lastTime + (long)(deltaHours * 36.0e9f) - DateTime.Now.Ticks);
			if(ts.TotalSeconds > 0) {
				timeLabel.gameObject.SetActive(true);	
				button.enabled = false;
				// Only the Hours component of the TimeSpan is shown, so whole days are not
				// displayed.
				timeLabel.text = (ts.Hours > 9 ? string.Empty : "0") + ts.Hours.ToString() + ":" +
					(ts.Minutes > 9 ? string.Empty : "0") + ts.Minutes.ToString() + ":" +
					(ts.Seconds > 9 ? string.Empty : "0") + ts.Seconds.ToString();
				StartCoroutine(TickCoroutine());
			} else {
				timeLabel.gameObject.SetActive(false);
				button.enabled = true;
			}
		}
	}

	/// <summary>
	/// Re-running the whole Init refreshes the countdown and ends the ticking once the time has
	/// passed.
	/// </summary>
	private IEnumerator TickCoroutine() {
		yield return new WaitForSeconds(1.0f);
		Init();
	}
	
	public void Click() {
		Debug.Log(currencyType.ToString());
		switch(currencyType) {
			case CurrencyTypes.Gold:
				ProfileService.instance.freeStarsData.lastGoldVideoTime = DateTime.Now.Ticks;
				ProfileService.instance.commonData.stars += resCount;
				EventsService.Instance.LogEvent(FlurryLogs.ReceiveStars, new Dictionary<string, object>{{"summ", resCount.ToString()}, {"target", "free_" +  currencyType.ToString()}});
				break;
			case CurrencyTypes.Silver:
				// Silver goes to the current level's money, so this needs currentLevelData to be
				// non-null.
				ProfileService.instance.currentLevelData.money += resCount;
				switch(type) {
					case FreeCurrencyTypes.FacebookLogin:
						ProfileService.instance.freeStarsData.byFacebook = true;
						break;
					case FreeCurrencyTypes.Invite:
						ProfileService.instance.freeStarsData.lastInviteFriendTime = DateTime.Now.Ticks;
						break;
					case FreeCurrencyTypes.Video:
						EventsService.Instance.LogEvent(FlurryLogs.TapViewAdsForStars, null);
						ProfileService.instance.freeStarsData.lastSilverVideoTime = DateTime.Now.Ticks;
						break;
				}
				break;
			case CurrencyTypes.Lives:
				ProfileService.instance.currentLevelData.lives += resCount;
				ProfileService.instance.freeStarsData.lastLivesVideoTime = DateTime.Now.Ticks;
				break;
		}
		// Calling Init right after stamping the claim time disables the button and starts the
		// countdown.
		Init();
	}	
}
