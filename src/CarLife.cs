/*
 * Holds a car's health, which starts at 100.
 */
using UnityEngine;

namespace CarControl
{
    public class CarLife : MonoBehaviour
    {
        public float CurrentHealth = 100;
    }
}
