/*
 * Applies an attribute change to the animation entities and, for some attributes, moves the
 * camera. Setting IsSelecting on an entity owned by the local player turns on camera auto-pan.
 * Activating a location owned by another player pans the camera to that location's area and waits
 * for the pan to finish, unless pannable selection filters exist or the phase is 1.
 */
namespace iron.match.commands
{
    using System.Collections;

    using Canis.attributes;
    using Canis.messages;
    using Canis.utils.ids;

    using solnerex.core.match.commands;
    using solnerex.core.match.selection.filtering;

    using IronCanis.data;
    using IronCanis.data.attributes;

    using iron.camera;
    using iron.match.animation;
    using iron.match.entities;
    using iron.match.factory;

    using UnityEngine;

    using Finder = solnerex.core.Finder;

    public class AttributeModifiedCommand : IronMatchCommand
    {
        public readonly EntityID EntityID;

        public readonly IAttribute Attribute;

        /// <summary>
        /// Set at the start of execute and cleared at its end, so Blocking is false before the
        /// command starts and after it finishes.
        /// </summary>
        private bool blocking;

        [MessageCommandConstructor(IsOverride = true)]
        public AttributeModifiedCommand(AttributeModified message)
        {
            this.EntityID = message.EntityID;
            this.Attribute = message.Attribute;
        }

        public override bool Blocking => this.blocking;

        protected override IEnumerator execute()
        {
            this.blocking = true;

            var match = Finder.FindOrThrow<IronBaseMatch>();
            var matchData = match.MatchData;
            // The change is written before the checks below, so animEntity already carries the new
            // value.
            matchData.AnimationEntities.ModifyAttribute(this.EntityID, this.Attribute);

            var syncFilter = Finder.FindOrThrow<IronSelectionFilter>().HasPannableFilters;
            var animEntity = matchData.AnimationEntities[this.EntityID];
            var isLocalPlayer = (TypedID)animEntity.OwningPlayerID
                                == (TypedID)match.GetLocalPlayerEntity().OwningPlayerID;

            if (this.Attribute.Name == IronAttributes.IsSelecting.Key && isLocalPlayer)
            {
                Finder.FindOrThrow<CameraControlProvider>().AutoPan = true;
            }

            // The value test uses "is true", so a null or false value never pans the camera.
            if (this.Attribute.Name == IronAttributes.IsActive.Key
                && !syncFilter
                && !isLocalPlayer
                && animEntity.GetAttribute<IronTypes?>(IronAttributes.IronType).Value == IronTypes.Locations
                && this.Attribute.Value is true)
            {
                // The area index is read from the location's parent entity; with no parent or no
                // index, nothing pans.
                var index = animEntity.Parent?.GetAttribute<IronNodeIndex?>(
                            IronAttributes.Index).Value;

                if (index != null)
                {
                    var phase = matchData.AnimationEntities.Playmat.GetAttribute(IronAttributes.Phase).Value;

                    if (phase != 1)
                    {
                        var areaEntities = Finder.FindOrThrow<AreaEntities>();
                        var cameraControl = Finder.FindOrThrow<CameraControlProvider>();

                        cameraControl.PanToLocation(areaEntities.GetAreaTransform(index.Value).position, false);

                        while (cameraControl.Panning)
                        {
                            yield return null;
                        }
                    }
                }
            }

            this.blocking = false;
        }
    }
}
