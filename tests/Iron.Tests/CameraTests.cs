/*
 * Drives the camera rig through simulated input over engine frames: keyboard panning, zoom keys,
 * the zoom axis, panning at the screen edge, and a scripted pan to a point. Each input is set, the
 * engine is stepped, and the input is cleared again, so a held key or axis acts only on the frames
 * intended. Zoom is checked twice: once through the target percent right after the input, and
 * again by waiting until the rig settles within tolerance.
 */
using iron.camera;
using UnityEngine;
using Xunit;
using static Iron.Tests.PromptTests;

namespace Iron.Tests
{
    public class CameraTests : EngineTest
    {
        [Fact]
        public void KeysWheelAndScreenEdgePanAndZoomAStepAndPanToLocationCentresTheTarget()
        {
            var provider = MatchAnimationTests.cameraRig();
            // Zoom in and out are rebound to Z and Q, so the test knows which keys drive them.
            Set(provider, "zoomInKeys", new[] { KeyCode.Z });
            Set(provider, "zoomOutKeys", new[] { KeyCode.Q });
            // The mouse sits at the centre of a 1920-wide, 1080-high screen, away from every edge,
            // so it causes no edge pan.
            Input.mousePosition = new Vector3(960f, 540f, 0f);
            Engine.Step();

            Vector3 start = provider.CurrentPosition;
            Input.SetKey(KeyCode.D, true);
            Engine.Step();
            Engine.Step();
            Input.SetKey(KeyCode.D, false);
            Assert.True(provider.CurrentPosition.x > start.x);

            float height = provider.CurrentPosition.y;
            Input.SetKey(KeyCode.Z, true);
            Engine.Step();
            Input.SetKey(KeyCode.Z, false);
            Engine.Step();
            // A single zoom-in step sets the target to 0.2. The zoom axis at -1 later sets it to
            // 0.5.
            Assert.Equal(0.2f, provider.TargetZoomPercent);
            Assert.True(Engine.RunUntil(() => provider.WithinZoomTolerance(0.005f), 600));
            // Zooming in brings the camera lower over the playmat.
            Assert.True(provider.CurrentPosition.y < height);

            Input.SetAxis("Zoom", -1f);
            Engine.Step();
            Input.SetAxis("Zoom", null);
            Assert.Equal(0.5f, provider.TargetZoomPercent);
            Assert.True(Engine.RunUntil(() => provider.WithinZoomTolerance(0.005f), 600));

            Vector3 beforeEdge = provider.CurrentPosition;
            // The last pixel column on the right edge pans the camera right over 30 frames.
            Input.mousePosition = new Vector3(1919f, 540f, 0f);
            for (int i = 0; i < 30; i++)
            {
                Engine.Step();
            }
            Assert.True(provider.CurrentPosition.x > beforeEdge.x);
            Input.mousePosition = new Vector3(960f, 540f, 0f);

            provider.PanToLocation(new Vector3(-6f, 0f, 4f));
            Assert.True(Engine.RunUntil(() => !provider.Panning, 600));
            Vector3 centre = provider.GetCameraCenterOnPlaymat();
            // The centre must land within 0.2 of the requested point on both x and z.
            Assert.InRange(centre.x, -6.2f, -5.8f);
            Assert.InRange(centre.z, 3.8f, 4.2f);
        }
    }
}
