/*
 * Keeps four audio preferences as pending edits layered over persisted settings. Each value pairs
 * a nullable temporary property with a stored setting, and each getter returns the pending value
 * when one exists, otherwise the stored one. Setters clamp volumes to 0..1 and record a pending
 * value only when it differs from storage or an edit is already pending. Save writes every pending
 * value to its stored setting and then clears them all through Revert. Version adds the model's
 * own version to each stored setting's version, so a change to either kind of value changes the
 * total.
 */
using Canis.utils;
using solnerex.core.settings;
using iron.prefs;
using UnityEngine;

public class AudioPreferencesModel : VersionedModel
{
  private readonly VersionedProperty<float?> musicVolumeTemp;
  private readonly IWritableSetting<float> musicVolumeStored;

  private readonly VersionedProperty<bool?> musicMutedTemp;
  private readonly IWritableSetting<bool> musicMutedStored;

  private readonly VersionedProperty<float?> sfxVolumeTemp;
  private readonly IWritableSetting<float> sfxVolumeStored;

  private readonly VersionedProperty<bool?> sfxMutedTemp;
  private readonly IWritableSetting<bool> sfxMutedStored;

  public AudioPreferencesModel()
  {
    musicVolumeStored = Prefs.MusicVolume.Get();
    musicVolumeTemp = new VersionedProperty<float?>(markDirty);

    musicMutedStored = Prefs.MusicMuted.Get();
    musicMutedTemp = new VersionedProperty<bool?>(markDirty);

    sfxVolumeStored = Prefs.SFXVolume.Get();
    sfxVolumeTemp = new VersionedProperty<float?>(markDirty);

    sfxMutedStored = Prefs.SFXMuted.Get();
    sfxMutedTemp = new VersionedProperty<bool?>(markDirty);
  }

  public float MusicVolume
  {
    get { return musicVolumeTemp.Value ?? musicVolumeStored.Get(); }
    set
    {
      value = Mathf.Clamp01(value);
      // The HasValue check keeps a pending edit updatable even back to the stored value: with
      // stored 0.5 and pending 0.8, setting 0.5 stores a pending 0.5 rather than leaving 0.8, and
      // UnsavedChanges stays true until Save or Revert.
      if (musicVolumeStored.Get() != value || musicVolumeTemp.Value.HasValue)
      {
        musicVolumeTemp.Value = value;
      }
    }
  }

  public bool MusicMuted
  {
    get { return musicMutedTemp.Value ?? musicMutedStored.Get(); }
    set
    {
      if (musicMutedStored.Get() != value || musicMutedTemp.Value.HasValue)
      {
        musicMutedTemp.Value = value;
      }
    }
  }

  public float SFXVolume
  {
    get { return sfxVolumeTemp.Value ?? sfxVolumeStored.Get(); }
    set
    {
      value = Mathf.Clamp01(value);
      if (sfxVolumeStored.Get() != value || sfxVolumeTemp.Value.HasValue)
      {
        sfxVolumeTemp.Value = value;
      }
    }
  }

  public bool SFXMuted
  {
    get { return sfxMutedTemp.Value ?? sfxMutedStored.Get(); }
    set
    {
      if (sfxMutedStored.Get() != value || sfxMutedTemp.Value.HasValue)
      {
        sfxMutedTemp.Value = value;
      }
    }
  }

  public void Save()
  {
    if (musicVolumeTemp.Value.HasValue)
    {
      musicVolumeStored.Set(musicVolumeTemp.Value.Value);
    }

    if (musicMutedTemp.Value.HasValue)
    {
      musicMutedStored.Set(musicMutedTemp.Value.Value);
    }

    if (sfxVolumeTemp.Value.HasValue)
    {
      sfxVolumeStored.Set(sfxVolumeTemp.Value.Value);
    }

    if (sfxMutedTemp.Value.HasValue)
    {
      sfxMutedStored.Set(sfxMutedTemp.Value.Value);
    }

    // Clearing after the writes makes the getters fall back to the values just saved and turns
    // UnsavedChanges false.
    Revert();
  }

  public void Revert()
  {
    musicVolumeTemp.Value = null;
    musicMutedTemp.Value = null;
    sfxVolumeTemp.Value = null;
    sfxMutedTemp.Value = null;
  }

  public bool UnsavedChanges => musicVolumeTemp.Value.HasValue
      || musicMutedTemp.Value.HasValue
      || sfxVolumeTemp.Value.HasValue
      || sfxMutedTemp.Value.HasValue;

  /// <summary>
  /// The versions are summed, so an increase in any one of them changes the result.
  /// </summary>
  public override ulong Version
  {
    get
    {
      return base.Version
          + musicVolumeStored.Version
          + musicMutedStored.Version
          + sfxVolumeStored.Version
          + sfxMutedStored.Version;
    }
  }
}
