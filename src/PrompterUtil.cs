/*
 * Extension methods that wrap an enumerator in ShowSpinnerWhile, so that a spinner is shown in the
 * given modal scope while it runs. The LocalizedString overload builds a Spinner from the message
 * and forwards to the first overload. WithSessionSpinner forwards unchanged.
 */
using System.Collections;

using iron.client.prompt;
using iron.client.prompt.commands;
using iron.client.prompt.prompts;
using Canis.utils.localization;

public static class PrompterUtil
{
  public static ShowSpinnerWhile<T> WithSpinner<T>(this T toSpinDuring,
      IronModalScope scope,
      Spinner spinner = null,
      bool waitForDisplayed = false) where T : IEnumerator
  {
    // A null spinner is passed through to ShowSpinnerWhile as is.
    return new ShowSpinnerWhile<T>(toSpinDuring, scope, spinner, waitForDisplayed);
  }
  public static ShowSpinnerWhile<T> WithSpinner<T>(this T toSpinDuring,
      IronModalScope scope,
      LocalizedString message,
      bool waitForDisplayed = false) where T : IEnumerator
  {
    return toSpinDuring.WithSpinner(scope, new Spinner(message), waitForDisplayed);
  }
  /// <summary>
  /// Delegates to WithSpinner.
  /// The scope defaults to Session here.
  /// </summary>
  public static ShowSpinnerWhile<T> WithSessionSpinner<T>(this T toSpinDuring,
    IronModalScope scope = IronModalScope.Session,
    Spinner spinner = null,
    bool waitForDisplayed = false) where T : IEnumerator
  {
    return toSpinDuring.WithSpinner(scope, spinner, waitForDisplayed);
  }
}
