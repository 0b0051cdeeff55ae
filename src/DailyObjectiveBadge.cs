/*
 * Every half second, shows a badge when either the daily objective or the login calendar has a
 * reward ready to claim. Both states come from the local player's "daily_obj" and "dc_cal"
 * properties. The calendar check also needs matching calendar tuning and the server clock.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyObjectiveBadge : MonoBehaviour
{
    public GameObject badge;
    private DateTime epoch;

    private void Awake()
    {
        // The Unix epoch, used to turn the server time in milliseconds into elapsed days or hours.
        epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
    }

    private void OnEnable()
    {
        StopCoroutine(UpdateBadge());
        StartCoroutine(UpdateBadge());
    }

    private IEnumerator UpdateBadge()
    {
        var timeDelay = new WaitForSeconds(0.5f);

        while (true)
        {
            //challenge
            bool canClaimChallenge = false;

            System.Collections.Specialized.HybridDictionary challengeData = (System.Collections.Specialized.HybridDictionary)Playground.App.Manager.LocalPlayer.Property("daily_obj");
            if (challengeData != null)
            {
                bool done = (bool)challengeData["done"];
                long prog = Convert.ToInt64(challengeData["prog"]);
                long req = Convert.ToInt64(challengeData["req"]);
                // Claimable only when not yet claimed and progress equals the requirement, for
                // example prog 3, req 3 and done false.
                canClaimChallenge = done ? false : prog == req;
            }

            //login calendar
            bool canClaimLogin = false;

            System.Collections.Specialized.HybridDictionary calendarData = (System.Collections.Specialized.HybridDictionary)Playground.App.Manager.LocalPlayer.Property("dc_cal");
            if (calendarData != null)
            {
                string activeCalendarType = (string)calendarData["id"];
                int login = Convert.ToInt32(calendarData["prog"]);
                int startTime = Convert.ToInt32(calendarData["st"]);

                //if tuning exists for this calendar
                if (TuningManager.Instance.calendarTuning.ContainsKey(activeCalendarType))
                {
                    CalendarTuning calendarTuning = TuningManager.Instance.calendarTuning[activeCalendarType];

                    DateTime t = epoch.AddMilliseconds(Playground.App.Manager.ServerNowUtc);
                    TimeSpan elapsedTime = t.Subtract(epoch);
                    // Counts whole periods since the epoch: hours when altRewardsTimer is on and
                    // days otherwise. The int cast drops partial periods, and st is compared in
                    // the same unit.
                    int daysElapsed = TuningManager.Instance.playerTuning.general.altRewardsTimer ? (int)elapsedTime.TotalHours: (int)elapsedTime.TotalDays;

                    int otherDaysElapsed = daysElapsed - startTime;      //days since last login
                    int daysRemaining = otherDaysElapsed - (login - 1);   //number of dasy since the next login
                    // Example: st 100, now period 102 and prog 2 give 2 - (2 - 1) = 1, so the
                    // login is claimable if the calendar has more than 2 items.
                    canClaimLogin = daysRemaining == 1 && login < calendarTuning.items.Count;
                }
            }

            badge.SetActive(canClaimChallenge || canClaimLogin);

            yield return timeDelay;
        }
    }
}
