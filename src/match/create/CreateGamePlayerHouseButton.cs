/*
 * Button for one house, set in the inspector, that gives that house to whichever slot the player
 * list currently treats as active.
 */
using IronCanis.data;
using UnityEngine;

namespace iron.match.create
{
    public class CreateGamePlayerHouseButton : MonoBehaviour
    {
        [SerializeField]
        private FamilyHouses house;

        public FamilyHouses House
        {
            get { return house; }
        }

        [SerializeField]
        private CreateGamePlayerList createGamePlayerList;

        public void Event_SetPlayerHouse()
        {
            createGamePlayerList.ChangeActivePlayerHouse(house);
        }
    }
}
