/*
 * Shows the sprite paired in the inspector with the cutscene's Image speaker.
 */
using gamelib.data;
using iron.client.prompt.commands;
using UnityEngine;
using UnityEngine.UI;

namespace iron.match.renderers
{
    [System.Serializable]
    public class CutsceneSpeakerSpritePair
    {
        public Speaker Speaker;
        public Sprite SpeakerSprite;

        /// <summary>
        /// Returns the first pair whose speaker matches, or null when none does. A null result
        /// clears the image's sprite.
        /// </summary>
        public static Sprite GetSpeakerSprite(CutsceneSpeakerSpritePair[] speakers, Speaker speaker)
        {
            foreach (CutsceneSpeakerSpritePair speakerPair in speakers)
            {
                if (speakerPair.Speaker == speaker)
                    return speakerPair.SpeakerSprite;
            }

            return null;
        }
    }

    /// <summary>
    /// Refreshes the sprite on each dirty update from the model's Image value.
    /// </summary>
    public class CutsceneImageRenderer : VersionedSubscriber<CutsceneData>
    {
        [SerializeField] CutsceneSpeakerSpritePair[] speakerImages;
        [SerializeField] Image image;

        protected override void dirtyUpdate()
        {
            image.sprite = CutsceneSpeakerSpritePair.GetSpeakerSprite(speakerImages, this.model.Image);
        }
    }
}
