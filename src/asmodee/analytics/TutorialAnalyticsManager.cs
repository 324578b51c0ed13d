/*
 * Tracks one open tutorial step (its ID, sequence number and start time) and reports it through
 * Asmodee analytics. StartStep closes any open step as DONE with its elapsed whole seconds, then
 * opens the new step. CompleteCurrentStep closes the open step and also logs the given step as
 * DONE with zero duration. QuitTutorial closes the open step as ABORTED. Before each close, the
 * authenticated player's karma, rating and owned-DLC properties are sent to the analytics manager.
 * Each method catches any exception and only logs a warning.
 */
using AsmodeeNet.Analytics;
using AsmodeeNet.Foundation;
using com.daysofwonder;
using solnerex.tyrion.datamodels;
using solnerex.tyrion.gameservices;
using solnerex.tyrion.gameservices.query;
using solnerex.tyrion.gameservices.request;
using solnerex.tyrion.gameservices.response;
using solnerex.tyrion.rest;
using solnerex.tyrion.rest.response;
using solnerex.tyrion.tools;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace iron.asmodee.analytics
{
	public class TutorialAnalyticsManager : MonoBehaviour
	{
		/// <summary>
		/// A value of -1 marks that no step is open; every method checks for this sentinel before
		/// reporting a step.
		/// </summary>
		float currentSequenceNumber = -1f;
		string currentStepID = null;
		/// <summary>
		/// Time.time at which the open step began; the elapsed time is derived from it.
		/// </summary>
		float currentStartTime = 0f;

		public void StartStep(string stepID, float sequenceNumber)
		{
			try
			{
				Debug.Log(string.Format("TutorialAnalyticsManager.StartStep({0},{1})", stepID, sequenceNumber));

				// If there was another in-progress step, we need to complete it before starting this new one
				if (currentSequenceNumber != -1f)
				{
					// Elapsed time is truncated to whole seconds; for example, a step started at
					// 12.8s and closed at 47.3s gives (int)34.5 = 34.
					var elapsedTime = (int) (Time.time - currentStartTime);
					Debug.Log(string.Format("[LogTutorialStepEvent.StartStep] {0}, {1}, {2}, {3}, {4}", currentStepID, currentSequenceNumber, TUTORIAL_STEP.step_status.DONE, elapsedTime, iron.prefs.Prefs.TutorialCompleted));

					// Player properties are refreshed only when a player is authenticated; the
					// step event is logged either way.
					Player Player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
					if (Player != null)
					{
						CoreApplication.Instance.AnalyticsManager.SetKarma (Player.Karma);
						CoreApplication.Instance.AnalyticsManager.SetEloRating ((int)Player.RankScore);

						CoreApplication.Instance.AnalyticsManager.SetUserProperties (iron.iap.IronProducts.GetAnalyticsDlcOwned());
					}

					// Only the events that close an open step carry the tutorial_version
					// parameter.
					var additionalParameter = new Dictionary <string, object>()
					{
						{"tutorial_version", 1}
					};
					AnalyticsEvents.LogTutorialStepEvent(currentStepID, currentSequenceNumber, TUTORIAL_STEP.step_status.DONE, elapsedTime, iron.prefs.Prefs.TutorialCompleted, additionalParameter);
				}
				// The new step's state is recorded only after the previous step has been reported.
				currentStartTime = Time.time;
				currentStepID = stepID;
				currentSequenceNumber = sequenceNumber;

			}
			catch (Exception e)
			{
				Debug.LogWarning (string.Format ("Caught error trying to log TutorialStep (StartStep) Analytics: {0}", e));
			}
		}

		public void CompleteCurrentStep(string stepID, float sequenceNumber)
		{
			try
			{
				// If there was another in-progress step, we need to complete it before starting this new one
				if (currentSequenceNumber != -1f)
				{
					var elapsedTime = (int) (Time.time - currentStartTime);
					Debug.Log(string.Format("[LogTutorialStepEvent.CompleteCurrentStep] {0}, {1}, {2}, {3}, {4}", currentStepID, currentSequenceNumber, TUTORIAL_STEP.step_status.DONE, elapsedTime, iron.prefs.Prefs.TutorialCompleted));

					Player Player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
					if (Player != null)
					{
						CoreApplication.Instance.AnalyticsManager.SetKarma (Player.Karma);
						CoreApplication.Instance.AnalyticsManager.SetEloRating ((int)Player.RankScore);

						CoreApplication.Instance.AnalyticsManager.SetUserProperties (iron.iap.IronProducts.GetAnalyticsDlcOwned());
					}

					var additionalParameter = new Dictionary <string, object>()
					{
						{"tutorial_version", 1}
					};
					AnalyticsEvents.LogTutorialStepEvent(currentStepID, currentSequenceNumber, TUTORIAL_STEP.step_status.DONE, elapsedTime, iron.prefs.Prefs.TutorialCompleted, additionalParameter);
				}
				// The given step is logged even when no step was open, and this event carries no
				// additional parameters.
				AnalyticsEvents.LogTutorialStepEvent(stepID, sequenceNumber, TUTORIAL_STEP.step_status.DONE, 0, iron.prefs.Prefs.TutorialCompleted);
				// Clearing the open step stops a later call from reporting it again.
				currentSequenceNumber = -1f;

			}
			catch (Exception e)
			{
				Debug.LogWarning (string.Format ("Caught error trying to log TutorialStep (CompleteCurrentStep) Analytics: {0}", e));
			}
		}
		public void QuitTutorial()
		{
			try
			{
				if (currentSequenceNumber != -1f)
				{
					var elapsedTime = (int) (Time.time - currentStartTime);
					Debug.Log(string.Format("[LogTutorialStepEvent.QuitTutorial] {0}, {1}, {2}, {3}, {4}", currentStepID, currentSequenceNumber, TUTORIAL_STEP.step_status.ABORTED, elapsedTime, iron.prefs.Prefs.TutorialCompleted));

					Player Player = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer;
					if (Player != null)
					{
						CoreApplication.Instance.AnalyticsManager.SetKarma (Player.Karma);
						CoreApplication.Instance.AnalyticsManager.SetEloRating ((int)Player.RankScore);

						CoreApplication.Instance.AnalyticsManager.SetUserProperties (iron.iap.IronProducts.GetAnalyticsDlcOwned());
					}

					var additionalParameter = new Dictionary <string, object>()
					{
						{"tutorial_version", 1}
					};
					AnalyticsEvents.LogTutorialStepEvent(currentStepID, currentSequenceNumber, TUTORIAL_STEP.step_status.ABORTED, elapsedTime, iron.prefs.Prefs.TutorialCompleted, additionalParameter);
				}
				// The open step is cleared whether or not one was open.
				currentSequenceNumber = -1f;

			}
			catch (Exception e)
			{
				Debug.LogWarning (string.Format ("Caught error trying to log TutorialStep (QuitTutorial) Analytics: {0}", e));
			}
		}
	}
}
