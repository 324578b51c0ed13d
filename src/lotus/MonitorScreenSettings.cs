/*
 * Watches the screen resolution and asks the player to confirm or revert whenever it differs from
 * the last accepted one. Update starts the prompt as a command unless that prompt or a
 * SetResolutionCommand is already running, which prevents duplicate prompts while a change is in
 * progress. Yes makes the current resolution and fullscreen state the new baseline and writes them
 * to the screen preferences. No issues a SetResolutionCommand back to the accepted size. The
 * prompt coroutine ends once the prompt is resolved.
 */
using AsmodeeNet.Foundation;
using solnerex.core.commands;
using solnerex.core.data.composition;
using solnerex.core.video.settings;
using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using iron.prefs;
using iron.prompt.data;
using iron.scenes;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace lotus
{
  public class MonitorScreenSettings : MonoBehaviour, IScreenResizeHandler
  {
    private ScreenResolution lastAcceptedResolution;
    private Command confirmOrRevertCommand;

    private bool lastAcceptedFullscreen;

    private void Start()
    {
      lastAcceptedResolution = ScreenResolution.Current;
    }

    private void Update()
    {
      // After Yes the baseline matches the current resolution; after No the resolution returns to
      // the baseline; either way this check then stays false.
      if (ScreenResolution.Current != lastAcceptedResolution
          && !CommandRegistry.GetRunningCommands().Any(cmd => cmd == confirmOrRevertCommand || cmd is SetResolutionCommand))
      {
        confirmOrRevertCommand = confirmOrRevert().AsCommand();
        CommandUtil.Execute(confirmOrRevertCommand);
      }
    }

    IEnumerator IScreenResizeHandler.PreScreenResize()
    {
      yield break;
    }

    void IScreenResizeHandler.PostScreenResize()
    {
    }

    private IEnumerator confirmOrRevert(bool autoRevert = false)
    {
      PromptButton noButton = new PromptButton("generic.no", revertToPreviousScreenSettings);
      PromptButton yesButton = new PromptButton("generic.yes", confirmCurrentScreenSettings);
      GenericPromptData promptData = new GenericPromptData("settings.video.confirmOrRevert", noButton, yesButton);
      GenericPrompt revertPrompt = new GenericPrompt(subSection: new string[] { "ResolutionPrompt" }, data: new DataComposition(promptData));
      // On the Playmat scene the prompt is shown with application scope, elsewhere with dialog
      // scope.
      if (CoreApplication.Instance.SceneTransitionManager.IsCurrentScene(SceneNames.Playmat))
      {
        CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Application, revertPrompt));
      }
      else
      {
        CommandUtil.Execute(new DisplayIronPrompt(IronModalScope.Dialog, revertPrompt));
      }


      // The do-while yields at least one frame before it checks Resolved.
      do
      {
        yield return null;
      } while (!revertPrompt.Resolved);
    }


    /// <summary>
    /// Walks FullScreens in reverse order and returns the first entry that fits within both
    /// dimensions; for 1500x900 with 1280x720 reached first, it returns 1280x720, and if nothing
    /// fits, the desired resolution is returned.
    /// </summary>
    private ScreenResolution getClosestSupportedResolution(ScreenResolution desiredResolution)
    {
      foreach (var currentResolution in ScreenResolution.FullScreens.Reverse())
      {

        if (currentResolution.Width <= desiredResolution.Width
            && currentResolution.Height <= desiredResolution.Height)
        {
          return currentResolution;
        }
      }
      return desiredResolution;
    }

    private void revertToPreviousScreenSettings()
    {
      // The fullscreen mode passed is the current one, not lastAcceptedFullscreen.
      CommandUtil.Execute(new SetResolutionCommand(lastAcceptedResolution.Width, lastAcceptedResolution.Height, Screen.fullScreen));
    }

    private void confirmCurrentScreenSettings()
    {
      lastAcceptedResolution = ScreenResolution.Current;
      lastAcceptedFullscreen = Screen.fullScreen;
      ScreenSettings settings = Prefs.Screen.Get().Get();
      settings.Resolution = lastAcceptedResolution;
      settings.IsWindowed = !Screen.fullScreen;
      Prefs.Screen.Set(settings);
    }
  }
}
