/*
 * Shows the strategic view on phones in portrait and the player HUD otherwise, polling the device
 * orientation each frame and reacting only when it changes.
 */
using UnityEngine;
using solnerex.core;
using iron.match.ui;

namespace iron.match.renderers.strategicview
{
    public class StrategicViewPhoneController : StrategicView
    {
        private static readonly int Phone = Animator.StringToHash("Phone");
        [SerializeField] private Vector3 portraitRotation = Vector3.zero;
        
        private DeviceOrientation currentOrientation;
        private PlayerHudController hudControl;

        protected override void Start()
        {
            animator.SetBool(Phone, true);
            // The starting orientation is only recorded, so nothing switches until the orientation
            // first changes.
            currentOrientation = Input.deviceOrientation;
            hudControl = Finder.FindOrThrow<PlayerHudController>();
        }

        protected override void Update()
        {
            if (currentOrientation != Input.deviceOrientation)
            {
                onOrientationChanged();
            }
        }
        
        private void onOrientationChanged()
        {
            switch (Input.deviceOrientation)
            {
                case DeviceOrientation.Portrait:
                case DeviceOrientation.PortraitUpsideDown:
                    // Portrait applies portraitRotation, while upside-down portrait resets to no
                    // rotation.
                    transform.rotation = Input.deviceOrientation ==  DeviceOrientation.Portrait ? 
                        Quaternion.Euler(portraitRotation) : 
                        Quaternion.identity;
                    hudControl.SetHudVisibility(false);
                    show();
                    break;
                // Landscape, face up, face down and unknown orientations restore the HUD and hide
                // the view.
                default:
                    hudControl.SetHudVisibility(true);
                    hide();
                    break;
            }

            // Recording the new orientation stops Update from re-running this handler every frame.
            currentOrientation = Input.deviceOrientation;
        }
    }
}
