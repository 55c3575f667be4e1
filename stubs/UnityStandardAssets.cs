// A stand-in for the Standard Assets' third-person character, as this project uses it.
using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
    public class ThirdPersonCharacter : MonoBehaviour
    {
        public bool isStandable = true;

        public void SetIsStandable(bool value)
        {
            isStandable = value;
        }
    }

    /// <summary>
    /// Marks the character that the player steers.
    /// </summary>
    public class ThirdPersonUserControl : MonoBehaviour
    {
    }
}
