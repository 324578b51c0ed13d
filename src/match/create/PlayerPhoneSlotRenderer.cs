/*
 * Phone layout of a player slot. Instead of moving and enabling the menus, it fills them with the
 * slot's data and sets the Animator bool AddPlayer or HouseSelect to bring them on screen.
 */
using iron.match.create.components;
using UnityEngine;

namespace iron.match.create
{
    public class PlayerPhoneSlotRenderer : PlayerSlotRenderer
    {
        [SerializeField] private Animator animator = null;

        private static readonly int AddPlayer = Animator.StringToHash("AddPlayer");
        private static readonly int HouseSelect = Animator.StringToHash("HouseSelect");
        
        protected override void showContextMenu()
        {
            setContextMenuData();
            animator.SetBool(AddPlayer, true);
        }

        protected override void showHouseContextMenu()
        {
            setHouseContextMenuData();
            animator.SetBool(HouseSelect, true);
        }
    }
}
