/*
 * Writes the display name of the region named in a warning message. It looks up the entity by the
 * message's region id. Ports are labelled through a localized template built from their parent's
 * name, and every other type shows its own name attribute.
 */
using Canis.attributes;
using Canis.utils.localization;
using solnerex.core;
using iron.chat.components;
using iron.match;
using IronCanis.data;
using IronCanis.data.attributes;
using IronCanis.match;
using TMPro;
using UnityEngine;
using static IronCanis.data.IronTypes;

namespace iron.chat.renderers
{
    /// <summary>
    /// Sets the name of a region for a chat message.
    /// </summary>
    /// <seealso cref="Subscriber{LogMessageDataComponent}" />
    public class RegionWarningRenderer : Subscriber<LogMessageDataComponent>
    {
        [SerializeField]
        private TMP_Text regionText;


        protected override void modelChanged()
        {
            base.modelChanged();
            
            var region = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[model.Region];

            string name = null;
            // A missing type attribute falls back to Empty, which takes the non-port branch.
            IronTypes localType = region.GetAttribute(IronAttributes.IronType).Value ?? Empty;

            if (localType == Port)
            {
                LocalizableText localName = region.Parent.GetAttribute(TCAttributes.Name).Value;
                name = L.LT("alliance.port", localName);
            }
            else
            {
                name = (string)region.GetAttribute(TCAttributes.Name).Value;
            }

            
            regionText.text = name;
        }
    }
}
