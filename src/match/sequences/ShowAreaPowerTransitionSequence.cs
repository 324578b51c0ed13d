/*
 * Plays power-change FX for the area named by the EntityIDAttribute, and the sequence does not
 * block. When the area's IsInNetPower attribute is true, a first FX runs with leftPowerInArea
 * true. An intro FX then always runs, with powerIncreased equal to that flag.
 */
using System.Collections;
using System.Collections.Generic;
using solnerex.core;
using solnerex.core.commands;
using solnerex.core.match;
using Canis.utils.ids;
using IronCanis.data;
using IronCanis.data.attributes;
using iron.match.animation;

namespace iron.match.sequences
{
    public class ShowAreaPowerTransitionSequence : IronSequenceCommand
    {
        /// <summary>
        /// Read from the attribute on each access, and a missing value gives EntityID.Empty.
        /// </summary>
        protected EntityID areaID { get { return GetAttribute( IronAttributes.EntityIDAttribute ).Value ?? EntityID.Empty; } }

        public ShowAreaPowerTransitionSequence(SequenceID id, string name, IList<Command> sequence) : base(id, name, sequence) { }
                
        [SequenceCommandConstructor("ShowAreaPowerTransition")]
        public static ShowAreaPowerTransitionSequence Constructor(SequenceID id, string name, IList<Command> sequence)
        {
            return new ShowAreaPowerTransitionSequence(id, name, sequence);
        }

        public override bool Blocking
        {
            get 
            {
                return false;
            }
        }

        protected override IEnumerator executeSequence()
        {
            var areaEntity = Finder.FindOrThrow<IronBaseMatch>().MatchData.AnimationEntities[areaID];
            // Comparing with true treats a null value the same as false.
            var isNetPower = areaEntity.GetAttribute( IronAttributes.IsInNetPower ).Value == true;

            // NetPower
            ///////////////////////////
            if( isNetPower )
            {
                // Inside this branch isNetPower is true, so powerIncreased is true here.
                var netPowerFx = new commands.PlayPowerChangeFXCommand( areaID, powerIncreased : isNetPower, leftPowerInArea : true );
                while (netPowerFx.MoveNext())
                {
                    yield return netPowerFx.Current;
                }
            }
            
            // Play Intro FX
            ///////////////////////////
            var introPowerFx = new commands.PlayPowerChangeFXCommand( areaID, powerIncreased : isNetPower );
            // The intro FX omits leftPowerInArea and runs whether or not the net power FX played.
            while (introPowerFx.MoveNext())
            {
                yield return introPowerFx.Current;
            }
        }
    }
}
