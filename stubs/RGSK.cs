// Stand-ins for the racing kit (namespace RGSK) that the HUD talks to: no car physics or audio.
using System;
using UnityEngine;

namespace RGSK
{
    public class SteeringWheel : MonoBehaviour
    {
        /// <summary>The wheel's angle in degrees; the host sets it in place of a touch drag.</summary>
        public float angle;
        public float maximumAngle = 200;

        /// <summary>The angle as steering input from -1 (full left) to 1 (full right).</summary>
        public float GetClampedValue()
        {
            return Math.Clamp(angle / maximumAngle, -1, 1);
        }
    }

    public class SoundManager : MonoBehaviour
    {
        public AudioSource bgmAudio;
        public AudioClip[] backgroundMusic;
    }

    public class PlayerControl : MonoBehaviour
    {
        /// <summary>Sets the truck upright again where it stands, keeping its heading.</summary>
        public void Respawn()
        {
            transform.eulerAngles = new Vector3(0, transform.eulerAngles.y, 0);
        }
    }
}
