using System;
using System.Linq;
using IronCanis.data;
using iron.match.waypoints;
using UnityEngine;
using Xunit;

namespace Iron.Tests
{
    public class MatchAnimationTests : IDisposable
    {
        public MatchAnimationTests()
        {
            Engine.Reset();
        }

        public void Dispose()
        {
            Engine.Reset();
        }

        [Fact]
        public void ShipMarchingRegistryFindsAStoredRouteInEitherDirection()
        {
            var registry = Resources.Load<ShipMarchingPathRegistry>("Tests/ShipMarchingPathRegistry");

            ShipMarchingPathData forward = registry.GetPathData((IronNodeIndex)3, (IronNodeIndex)7);
            Assert.Same(forward, registry.GetPathData((IronNodeIndex)7, (IronNodeIndex)3));
            Assert.Equal(new[] { (IronNodeIndex)3, (IronNodeIndex)7 }, forward.Flatten().Select(w => w.Area));
            Assert.Equal(new[] { 0, 2 }, forward.Flatten()[0].Waypoints);
            Assert.Null(registry.GetPathData((IronNodeIndex)3, (IronNodeIndex)8));
            // The game's own registry ships with no stored routes: ships then take the nearest waypoints.
            Assert.Null(Resources.Load<ShipMarchingPathRegistry>("Match/ShipMarchingPathRegistry").GetPathData((IronNodeIndex)3, (IronNodeIndex)7));
        }
    }
}
