/*
 * Sets each house backer image from the King's Court star counts stored on the playmat, once the
 * match reports it is initialized.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using IronCanis.data.attributes;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers.tracks
{
  public class KingsCourtStarCountRenderer : MonoBehaviour
  {
    [SerializeField] private List<Image> backerImages;
    [SerializeField] private Sprite threeStarBacker;
    [SerializeField] private Sprite twoStarBacker;
    [SerializeField] private Sprite oneStarBacker;
    [SerializeField] private Sprite noStarBacker;

    private IEnumerator Start()
    {
      IronBaseMatch ironMatch = Finder.FindOrThrow<IronBaseMatch>();

      while (!ironMatch.Initialized())
        yield return null;

      List<int> starCounts = ironMatch.MatchData.AnimationEntities.Playmat
        .GetAttribute<List<int>>(IronAttributes.KingsCourtData).Value;

      // Images and counts are paired by position: image i takes starCounts[i]. The image list
      // drives the loop length.
      for (int starIndex = 0; starIndex < this.backerImages.Count; starIndex++)
      {
        Image backerImage = this.backerImages[starIndex];
        int starCount = starCounts[starIndex];
        backerImage.sprite = this.getHouseBackerImage(starCount);
      }
    }

    /// <summary>
    /// Star counts 0 to 3 map to their sprites. Any other count returns null, which leaves the
    /// image with no sprite.
    /// </summary>
    private Sprite getHouseBackerImage(int starCount)
    {
      switch (starCount)
      {
        case 0: return this.noStarBacker;
        case 1: return this.oneStarBacker;
        case 2: return this.twoStarBacker;
        case 3: return this.threeStarBacker;
        default: return null;
      }
    }
  }
}
