/*
 * Chooses an image sprite by the match's player count, waiting a frame at a time until match data
 * is initialized before counting. If no match is found, the image keeps its existing sprite.
 */
using System.Collections;
using solnerex.core;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers
{
  public class PlayerCountSprite : MonoBehaviour
  {
    [SerializeField] private Sprite defaultSprite;
    [SerializeField] private Sprite threePlayerOverride;
    [SerializeField] private Sprite fourPlayerOverride;
    [SerializeField] private Sprite fivePlayerOverride;
    [SerializeField] private Sprite sixPlayerOverride;
    [SerializeField] private Image spriteImage;

    private IEnumerator Start()
    {
      if (Finder.TryFind<IronBaseMatch>(out IronBaseMatch match))
      {
        IronMatchData matchData = match.MatchData;

        while (!matchData.Initialized)
          yield return null;

        int count = matchData.AnimationEntities.AllPlayers().Count;
        this.spriteImage.sprite = this.getSprite(count);
      }
    }

    /// <summary>
    /// Counts 3 to 6 use their override when one is assigned. An unassigned override breaks out of
    /// the switch to the default sprite, as does any other count: for example 2 players, or 4
    /// players with no four-player sprite. The check uses Unity's null comparison.
    /// </summary>
    private Sprite getSprite(int playerCount)
    {
      switch (playerCount)
      {
        case 6:
          if (!(this.sixPlayerOverride != null))
            break;
          
          return this.sixPlayerOverride;
        case 5:
          if (!(this.fivePlayerOverride != null))
            break;
          
          return this.fivePlayerOverride;
        case 4:
          if (!(this.fourPlayerOverride != null))
            break;
          
          return this.fourPlayerOverride;
        case 3:
          if (!(this.threePlayerOverride != null))
            break;
          
          return this.threePlayerOverride;
      }

      return this.defaultSprite;
    }
  }
}
