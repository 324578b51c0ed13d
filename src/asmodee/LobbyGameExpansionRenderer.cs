/*
 * Shows on or off for one configured expansion. The result is on only when the model's expansion
 * flags equal that single value exactly, so a combination that includes it shows off.
 */
using Canis.utils.localization;
using solnerex;
using IronCanis.networking.protobuf;
using TMPro;
using UnityEngine;

namespace iron.asmodee
{
    public class LobbyGameExpansionRenderer : VersionedSubscriber<GameDetailsComponent>
    {
        [SerializeField]
        private IronGameConfiguration.Types.Expansions expansion = default;

        protected override void dirtyUpdate()
        {
            GetComponent<TMP_Text>().text = expansion == model.ExpansionFlags ? L.LT("generic.on") : L.LT("generic.off");
        }
    }
}
