using System.Collections;
using solnerex.core;
using solnerex.core.match.commands;
using iron.match.animation;
using IronCanis.networking.messages.effect;

namespace iron.match.commands
{

    /// <summary>
    /// Non-blocking step that shows the generic card effect for the message's entity.
    /// </summary>
    public class GenericCombatCardEffectCommand : IronMatchCommand
    {
        private readonly GenericCombatCardEffect message;

        //Before playing a flow of generic combat card effects (CardEnteredZone, CardMoved...), play the command that will show the tray going down
        [MessageCommandConstructor(IsOverride = true)]
        public GenericCombatCardEffectCommand(GenericCombatCardEffect message) {
            this.message = message;
        }

        protected override IEnumerator execute() {
            var combatPresentation = Finder.FindOrThrow<CombatPresentation>();
            combatPresentation.ShowGenericCardEffect(message.entityID);
            yield break;
        }
        
        public override bool Blocking => false;
    }
}
