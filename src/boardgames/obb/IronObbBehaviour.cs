/*
 * Extends ObbBehaviour with Inspector-set references to an error dialog, a license-error dialog,
 * status text, a progress bar and per-locale text lists. The event handlers hide both dialogs on
 * retry and quit the application on exit. The retry-request handler first stops every coroutine on
 * this behaviour before hiding them. LocPair pairs a locale with its text, so each serialized list
 * can hold one entry per locale.
 */
using solnerex.core.commands;
using iron.obb;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace boardgames.obb
{
  public sealed class IronObbBehaviour : ObbBehaviour
  {
    [SerializeField]
    private GameObject errorDialog;

    [SerializeField]
    private Text errorTitleText;

    [SerializeField]
    private Text errorBodyText;

    [SerializeField]
    private Text errorButtonText;

    [SerializeField]
    private GameObject licenseErrorDialog;

    [SerializeField]
    private Text licenseErrorTitleText;

    [SerializeField]
    private Text licenseErrorBodyText;

    [SerializeField]
    private Text licenseErrorRetryText;

    [SerializeField]
    private Text licenseErrorExitText;

    [SerializeField]
    private Text stateText;

    [SerializeField]
    private Image progressBar;

    [SerializeField]
    private GameObject showIfShouldDownload;

    [SerializeField]
    private List<LocPair> initializingTitle;

    [SerializeField]
    private List<LocPair> downloadingTitle;

    [SerializeField]
    private List<LocPair> verifyingTitle;

    [SerializeField]
    private List<LocPair> errorTitle;

    [SerializeField]
    private List<LocPair> networkError;

    [SerializeField]
    private List<LocPair> diskError;

    [SerializeField]
    private List<LocPair> generalError;

    [SerializeField]
    private List<LocPair> licenseErrorTitle;

    [SerializeField]
    private List<LocPair> licenseError;

    [SerializeField]
    private List<LocPair> licenseErrorRetry;

    [SerializeField]
    private List<LocPair> licenseErrorExit;

    public void Event_HandleRetryRequest()
    {
      // Stopping coroutines first halts anything still running on this behaviour before the
      // dialogs close.
      StopAllCoroutines();
      Event_Retry();
    }

    public void Event_Retry()
    {
      errorDialog.SetActive(false);
      licenseErrorDialog.SetActive(false);
    }

    public void Event_Exit()
    {
      // Application.Quit has no effect when running inside the Unity editor.
      Application.Quit();
    }

    /// <summary>
    /// Serializable so that Unity can save these pairs in the lists and show them in the Inspector.
    /// </summary>
    [System.Serializable]
    private struct LocPair
    {
      public global::localization.TextLocalization.Locale Locale;
      public string LocaleText;
    }
  }
}
