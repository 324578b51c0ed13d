/*
 * Binds the data for the vassal-assignment effect. The commander provider gets the commander's
 * Clone() result plus localized text, and the vassal provider gets the vassal's Clone() result.
 */
using Canis.attributes;
using Canis.utils.localization;
using solnerex.core.data.composition;
using solnerex.core.match;
using iron.match.components;
using IronCanis.data.attributes;
using UnityEngine;

namespace iron.match.renderers.player
{
    public class SetAssignVassalFXData : MonoBehaviour
    {
        [SerializeField] private SubscriptionProvider commanderProvider;
        [SerializeField] private SubscriptionProvider vassalProvider;

        public void Init(EntityComponent commander, EntityComponent vassal)
        {
            // The vassal's name fills the "[vassal]" placeholder in the description.
            var vars = new TextVariables("[vassal]", vassal.GetAttribute(TCAttributes.Name).Value);
            // The title text is the commander's name, and the description uses the
            // "vassal.choice.description" key with the variable above.
            var title = new LocalizableTextKey()
            {
                Key = "title",
                Text = commander.GetAttribute(TCAttributes.Name).Value
            };
            var description = new LocalizableTextKey()
            {
                Key = "description",
                Text = new LocalizableTextVariables("vassal.choice.description", vars)
            };
            var textData = new LocalizableTextDataComponent(
                new []{title, description}
                );
            commanderProvider.Data = new DataComposition(new DataComponent[]{commander.Clone(), textData});
            vassalProvider.Data = new DataComposition(new DataComponent[]{vassal.Clone()});
        }
    }
}
