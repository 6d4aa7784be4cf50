// Stand-in for the Cinemachine 3 package: each LateUpdate the CinemachineCamera puts the main
// camera on its tracking target with its lens size; an impulse source prints its impulse.
using UnityEngine;

namespace Unity.Cinemachine
{
    public struct CameraTarget
    {
        public Transform TrackingTarget;
    }

    public struct LensSettings
    {
        public float OrthographicSize;
    }

    public class CinemachineCamera : MonoBehaviour
    {
        public CameraTarget Target;
        public LensSettings Lens;

        void LateUpdate()
        {
            var camera = Camera.main;
            if (Target.TrackingTarget)
                camera.transform.position = new Vector3(Target.TrackingTarget.position.x, Target.TrackingTarget.position.y, camera.transform.position.z);
            camera.orthographicSize = Lens.OrthographicSize;
        }
    }

    public class CinemachineImpulseSource : MonoBehaviour
    {
        public void GenerateImpulse() => Engine.Print($"camera impulse from {name}");
    }
}
