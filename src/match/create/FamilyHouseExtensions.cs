/*
 * Packs the given house and the authenticated player's WWWId into an IronHumanPlayer protobuf
 * message and returns its serialized bytes, for use as that player's user data when creating a
 * match.
 */
using IronCanis.data;
using IronCanis.networking.protobuf;
using AsmodeeNet.Foundation;
using com.daysofwonder;
using Google.Protobuf;
using iron.util;

namespace iron.match.create
{
    public static class FamilyHouseExtensions
    {
        public static byte[] AsUserData(this FamilyHouses familyHouse)
        {
            var playerId = CoreApplication.Instance.ScalableServerManager.AuthenticationWorkflow.AuthenticatedPlayer.WWWId;
            return new IronHumanPlayer()
            {
                PlayerId = playerId,
                House = FamilyHouseUtil.GetProtobufHouseForFamilyHouse(familyHouse),
            }.ToByteArray();
        }
    }
}
