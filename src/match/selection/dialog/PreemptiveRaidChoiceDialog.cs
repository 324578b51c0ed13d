/*
 * Shows only the button for the track on which the local player holds the lowest position number
 * among Iron Throne, Fiefdoms and King's Court. All three buttons are hidden first. The three
 * positions are then paired with their tracks, sorted, and the first entry picks which button to
 * show.
 */
using System;
using solnerex.core;
using solnerex.core.match;
using solnerex.core.match.selection.dialogs;
using IronCanis.data;
using IronCanis.data.attributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.selection.dialog
{
    public class PreemptiveRaidChoiceDialog : SlideOutSelectionDialog
    {
        [SerializeField] Button IronThrone;
        [SerializeField] Button Fiefdom;
        [SerializeField] Button KingsCourt;
        
        protected override void populateDialog()
        {
            // Hiding all three first leaves exactly one visible after the switch.
            IronThrone.gameObject.SetActive(false);
            Fiefdom.gameObject.SetActive(false);
            KingsCourt.gameObject.SetActive(false);
            EntityComponent localEntity = Finder.FindOrThrow<IronBaseMatch>().GetLocalPlayerEntity();
            
            TrackPosition[] trackPositions = new TrackPosition[]
            {
                new TrackPosition(Tracks.IronThrone, localEntity.GetAttribute(IronAttributes.IronThroneSpot).Value.Value),
                new TrackPosition(Tracks.Fiefdoms, localEntity.GetAttribute(IronAttributes.FiefdomSpot).Value.Value),
                new TrackPosition(Tracks.KingsCourt, localEntity.GetAttribute(IronAttributes.KingsCourtSpot).Value.Value)
            };

            // Sorts ascending by position: throne 3, fiefdom 1, court 2 puts Fiefdoms first;
            // Array.Sort is not stable, so with tied positions either tied track may come first.
            Array.Sort(trackPositions);
            
            switch (trackPositions[0].track)
            {
                case Tracks.IronThrone:
                    IronThrone.gameObject.SetActive(true);
                    break;
                case Tracks.Fiefdoms:
                    Fiefdom.gameObject.SetActive(true);
                    break;
                case Tracks.KingsCourt:
                    KingsCourt.gameObject.SetActive(true);
                    break;
            }
        }
    }

    /// <summary>
    /// Pairs a track with the player's position on it and orders only by position.
    /// </summary>
    struct TrackPosition : IComparable<TrackPosition>
    {
        public Tracks track;
        public int position;

        public TrackPosition(Tracks pTrack, int pPosition)
        {
            track = pTrack;
            position = pPosition;
        }

        public int CompareTo(TrackPosition other)
        {
            return position.CompareTo(other.position);
        }
    }
}
