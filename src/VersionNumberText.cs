/*
 * At Start, writes the localized prefix followed by a fixed client version string into the
 * TMP_Text on this object.
 */
using UnityEngine;
using TMPro;

using Canis.utils.localization;

public class VersionNumberText : MonoBehaviour
{
  public string prefixLocaleKey = "generic.clientVersionPrefix";

  public TMP_Text textField
  {
    get
    {
      return GameObjectUtil.GetComponentOrThrow<TMP_Text>(transform);
    }
  }

  // Use this for initialization
  void Start()
  {
    textField.text = L.LT(prefixLocaleKey) + " 1.0.0.1290";
  }
}
