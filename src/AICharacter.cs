/*
 * Each Follow call moves the object at most speed times deltaTime towards the target.
 */
using UnityEngine;

public class AICharacter : MonoBehaviour
{
    public float speed = 1;

    public void Follow(Vector3 target)
    {
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }
}
