/*
 * Replaces the invalid-Steam handler with a localized OK prompt whose callback is
 * Application.Quit.
 */
using System;
using AsmodeeNet.Foundation;
using solnerex.core.commands;
using gamelib.match.commands;
using UnityEngine;

namespace iron.asmodee
{
	public class SOLNEREXCoreApplication : CoreApplication
	{
		protected override Action onInvalidSteam => () =>
		{
			CommandUtil.Execute(new ShowOkPrompt("prompts.steam.notLoggedIn", false, Application.Quit));
		};
	}
}
